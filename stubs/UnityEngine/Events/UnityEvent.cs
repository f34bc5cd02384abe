// Stand-in for UnityEngine.Events (not the real engine): runtime listeners and the persistent calls a scene file sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// The persistent calls (a target and a public method, set by Host.AddPersistentCall and copied by Instantiate), then
    /// the runtime listeners in the order added; adding or removing during Invoke affects the next Invoke.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private class PersistentCall
        {
            public Object Target;
            public string MethodName;
        }

        private List<PersistentCall> _persistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

        internal void AddPersistentCall(Object target, string methodName) => _persistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });

        private protected void Add(Delegate listener) => (_listeners ??= new List<Delegate>()).Add(listener);

        private protected void Remove(Delegate listener) => _listeners?.RemoveAll(l => l.Equals(listener));

        private protected Delegate[] Listeners(Type type) => _persistentCalls.Where(c => c.Target).Select(c => Delegate.CreateDelegate(type, c.Target, c.MethodName))
            .Concat(_listeners ?? new List<Delegate>()).ToArray();

        public void RemoveAllListeners() => _listeners?.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction listener in Listeners(typeof(UnityAction)))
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
            foreach (UnityAction<T0> listener in Listeners(typeof(UnityAction<T0>)))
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
            foreach (UnityAction<T0, T1> listener in Listeners(typeof(UnityAction<T0, T1>)))
            {
                listener(arg0, arg1);
            }
        }
    }
}
