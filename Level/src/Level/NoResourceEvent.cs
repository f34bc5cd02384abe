using Belmera.Common.Events;
using Belmera.Game.Resources;

namespace Level
{
    /// <summary>
    /// A task's cost is short of the target resource (NO_RESOURCE), or the earlier shortage no longer
    /// matters (STOP_BLINK, no target).
    /// </summary>
    public class NoResourceEvent : BaseEvent<NoResourceEventType, Resource>
    {
        public NoResourceEvent(NoResourceEventType eventType, Resource target = null)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
