using Belmera.Common.Events;

namespace Belmera.Common.Triggers
{
    public enum TriggerHandlerEventType
    {
        Stop
    }

    /// <summary>
    /// Sent by a trigger handler that has counted its needed events; the handler is the target.
    /// </summary>
    public class TriggerHandlerEvent : BaseEvent<TriggerHandlerEventType, ITriggerHandler>
    {
        public TriggerHandlerEvent(TriggerHandlerEventType subtype, ITriggerHandler target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }
}
