// Stand-in for UnityEngine.Events (not the real engine): runtime listeners only (nothing set in an editor).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners are called in the order added; adding or removing during Invoke affects the next Invoke.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

        private protected void Add(Delegate listener) => (_listeners ??= new List<Delegate>()).Add(listener);

        private protected void Remove(Delegate listener) => _listeners?.RemoveAll(l => l.Equals(listener));

        private protected Delegate[] Listeners => _listeners?.ToArray() ?? Array.Empty<Delegate>();

        public void RemoveAllListeners() => _listeners?.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction listener in Listeners)
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in Listeners)
            {
                listener(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> listener in Listeners)
            {
                listener(arg0, arg1);
            }
        }
    }
}
