using System.Collections.Generic;

namespace com.calroRix.VkUnityPlugin
{
    /// <summary>
    /// Class with post parameters
    /// </summary>
    public class VKPostSource
    {
        /// <summary>
        /// Name of platform, use pg.Constants.Apple and pg.Constants.Android
        /// </summary>
        public string platform { get; set; }
        /// <summary>
        /// Type of post
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// Data (local source)
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// Deserialization from data structure.
        /// </summary>
        /// <param name="in_data">Data for desrialization.</param>
        /// <returns>VKPostSource instance restored from in_data.</returns>
        public static VKPostSource Deserialize(object in_data)
        {
            var result = new VKPostSource();

            // The cast throws InvalidCastException if in_data is not a Dictionary<string, object>,
            // and a null in_data makes TryGetValue throw NullReferenceException.
            var data = (Dictionary<string, object>)in_data;

            // Keys that are missing leave their property null. A value that is present but not a
            // string makes its cast throw.
            object tmp;

            if (data.TryGetValue("platform", out tmp))
            {
                result.platform = (string)tmp;
            }
            if (data.TryGetValue("type", out tmp))
            {
                result.type = (string)tmp;
            }
            if (data.TryGetValue("data", out tmp))
            {
                result.data = (string)tmp;
            }
            return result;
        }

        public VKPostSource()
        { }
    }

    public class WebViewRequest
    {
        public string NavigateToUrl { get; set; }
        public string CloseWhenNavigatedToUrl { get; set; }
        public System.Action<WebViewRequest> CallbackAction { get; set; }

        public WebViewError Error { get; set; }
        public string LastUrlWithParams { get; set; }
    }

}
