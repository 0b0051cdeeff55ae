using System.Collections.Generic;

namespace Playground.Utils
{
    /// <summary>
    /// Keeps a set of listeners and calls them in the order they registered. Notify walks a copy,
    /// so a listener may register or unregister listeners while it is being notified.
    /// </summary>
    public class Notifier<T>
    {
        public delegate void NotifyDel(T listener);

        private readonly List<T> mListeners = new List<T>();

        public Notifier()
        {
        }

        /// <summary>
        /// A listener already registered is not added twice.
        /// </summary>
        public void Register(T listener)
        {
            if (!mListeners.Contains(listener))
            {
                mListeners.Add(listener);
            }
        }

        public void Unregister(T listener)
        {
            mListeners.Remove(listener);
        }

        public void ClearListeners()
        {
            mListeners.Clear();
        }

        public void Notify(NotifyDel del)
        {
            foreach (T listener in mListeners.ToArray())
            {
                del(listener);
            }
        }
    }
}
