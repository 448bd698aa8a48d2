/*
 * Shows queued text messages one at a time in a child Text. Each OK press clears the text, hides
 * the panel after the last message and shows the next one. Notify with a VKRequest queues only
 * non-empty VK error messages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.calroRix.VkUnityPlugin
{
    public class VKNotificationUI : QueueWorker<string>
    {
        public Text message;
        // Use this for initialization

        void Start ()
        {
            // Replaces any Text set in the inspector with the first Text among its children.
            message = gameObject.GetComponentInChildren<Text>();
        }

        public void Notity(string message)
        {
            Add(message);
        }

        protected override void StartProcessing()
        {
            gameObject.SetActive(true); 
            // Moves the panel to the end of its siblings so it draws on top.
            transform.SetAsLastSibling();
            message.text = _current.Element;
        }

        public void Notify(VKRequest r)
        {
            if (!string.IsNullOrEmpty(r.error.error_msg))
                Add(r.error.error_msg);
        }
        public void onOkButton()
        {
            message.text = string.Empty;
            // Hides the panel only when no message waits; otherwise ProccessNext shows the next
            // one.
            if (_current.NextElement == null)
                gameObject.SetActive(false);
            ProccessNext();
        }
    }
}
