using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Fires after NeededCount events of type TEvent with subtype EventType that fit the
    /// trigger's own conditions.
    /// </summary>
    public abstract class Trigger<TEvent, TSubtype, TTarget> : BaseTrigger where TEvent : BaseEvent<TSubtype, TTarget>
    {
        [SerializeField] private int _neededCount = 1;
        [SerializeField] private TSubtype _eventType;

        public int NeededCount => _neededCount;

        public TSubtype EventType => _eventType;

        public override ITriggerHandler GetHandler()
        {
            return new TriggerHandler<TEvent, TSubtype, TTarget>(NeededCount, EventType, this);
        }

        public abstract bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TSubtype, TTarget> triggerHandler);
    }
}
