/*
 * Runs a one-at-a-time queue stored as a linked chain of Conctenated nodes, with _current at its
 * head. Adding to an empty queue starts processing at once; a later Add appends at the tail.
 * Subclasses show _current in StartProcessing and call ProccessNext when done; a null _current
 * means idle.
 */
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
    public class QueueWorker<T> : MonoBehaviour
    {
        protected Conctenated<T> _current;

        /// <summary>
        /// Walks the chain recursively to the tail, so each Add costs the length of the queue.
        /// </summary>
        protected void AddNextElement(Conctenated<T> target, Conctenated<T> member)
        {
            if (target.NextElement == null)
                target.NextElement = member;
            else
                AddNextElement(target.NextElement, member);
        }

        public void Add(T element)
        {
            if (_current == null)
            {
                _current = new Conctenated<T>(element);

                StartProcessing();
            }
            else
                AddNextElement(_current, new Conctenated<T>(element));
        }

        protected virtual void StartProcessing()
        {
        }

        protected void ProccessNext()
        {
            _current = _current.NextElement;

            if (_current == null)
                return;

            // Runs only when another element is waiting; otherwise the next Add restarts
            // processing.
            StartProcessing();
        }
    }
}
