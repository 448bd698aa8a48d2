namespace com.calroRix.VkUnityPlugin
{
    /// <summary>
    /// A question for VKYesNoMessageBox and what each of its buttons does.
    /// </summary>
    public class YesNoTaskData
    {
        public string Message;
        public System.Action OnYesButton;
        public System.Action OnNoButton;
    }
}
