using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Listens while started and counts the events of its subtype that fit the trigger. At the
    /// needed count it stops and sends TriggerHandlerEvent(Stop); Stop from outside only stops
    /// listening.
    /// </summary>
    public class TriggerHandler<TEvent, TSubtype, TTarget> : ITriggerHandler where TEvent : BaseEvent<TSubtype, TTarget>
    {
        private readonly int _neededCount;
        private readonly TSubtype _eventType;
        private readonly Trigger<TEvent, TSubtype, TTarget> _trigger;
        private int _count;

        public TriggerHandler(int neededCount, TSubtype eventType, Trigger<TEvent, TSubtype, TTarget> trigger)
        {
            _neededCount = neededCount;
            _eventType = eventType;
            _trigger = trigger;
        }

        public void Start()
        {
            _count = 0;
            SceneSingleton<EventManager>.Instance.AddEventListener<TEvent>(OnEvent);
        }

        public void Stop()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TEvent>(OnEvent);
        }

        private void OnEvent(TEvent triggerEvent)
        {
            if (!EqualityComparer<TSubtype>.Default.Equals(triggerEvent.EventSubtype, _eventType)
                || !_trigger.EventFitsConditions(triggerEvent, this)
                || ++_count < _neededCount)
            {
                return;
            }
            // Stopped before the event, so a listener may start this handler again.
            Stop();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.Stop, this));
        }
    }
}
