/*
 * Pairs a resource with a count and defines the event, ValueChanged or ResourceAdded, that carries
 * such a pair as its target.
 */
using System;
using Belmera.Common.Events;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// A count of one resource.
    /// </summary>
    [Serializable]
    public class ResourceValue
    {
        public Resource Resource;
        public int Count;
    }

    public enum ResourceValueEventType
    {
        ValueChanged,
        ResourceAdded
    }

    public class ResourceValueEvent : BaseEvent<ResourceValueEventType, ResourceValue>
    {
        public ResourceValueEvent(ResourceValueEventType eventType, ResourceValue target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
