using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Events
{
    /// <summary>
    /// Sends each event to the listeners of the type it is dispatched as. A listener removed during
    /// a dispatch is not called afterwards; one added during a dispatch gets the next event.
    /// </summary>
    public class EventManager : ApplicationSingleton<EventManager>
    {
        private readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

        public void AddEventListener<T>(Action<T> listener)
        {
            if (!_listeners.TryGetValue(typeof(T), out var list))
            {
                _listeners[typeof(T)] = list = new List<Delegate>();
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public void RemoveEventListener<T>(Action<T> listener)
        {
            if (_listeners.TryGetValue(typeof(T), out var list))
            {
                list.Remove(listener);
            }
        }

        public void DispatchEvent<T>(T evt)
        {
            if (!_listeners.TryGetValue(typeof(T), out var list))
            {
                return;
            }
            foreach (var listener in list.ToArray())
            {
                if (list.Contains(listener))
                {
                    ((Action<T>)listener)(evt);
                }
            }
        }
    }
}
