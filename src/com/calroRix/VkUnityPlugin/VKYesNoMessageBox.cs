/*
 * Shows queued yes/no prompts one at a time, each holding a message and two callbacks. A button
 * press runs the matching callback, hides the box after the last prompt and moves on to the next
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.calroRix.VkUnityPlugin
{
    public class VKYesNoMessageBox : QueueWorker<YesNoTaskData>
    {
        public Text Message;

        void Start()
        {
            Message = GetComponentInChildren<Text>();
        }

        protected override void StartProcessing()
        {
            gameObject.SetActive(true);
            Message.text = _current.Element.Message;
        }

        public void OkButtonClicked()
        {
            // The callback runs before the queue advances, so a prompt it adds is queued after
            // this one and keeps the box visible.
            _current.Element.OnYesButton.Invoke();
            if (_current.NextElement == null)
                gameObject.SetActive(false);
            ProccessNext();
        }

        public void CancelButtonClicked()
        {
            _current.Element.OnNoButton.Invoke();
            // Same closing rule as OkButtonClicked, but it runs the no callback.
            if (_current.NextElement == null)
                gameObject.SetActive(false);
            ProccessNext();
        }
    }
}
