namespace com.calroRix.VkUnityPlugin
{
    /// <summary>
    /// The error a WebViewRequest ended with.
    /// </summary>
    public class WebViewError
    {
    }
}
