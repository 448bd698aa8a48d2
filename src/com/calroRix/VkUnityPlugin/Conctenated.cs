namespace com.calroRix.VkUnityPlugin
{
    /// <summary>
    /// One link of QueueWorker's queue: the element and the link queued after it.
    /// </summary>
    public class Conctenated<T>
    {
        public T Element;
        public Conctenated<T> NextElement;

        public Conctenated(T element)
        {
            Element = element;
        }
    }
}
