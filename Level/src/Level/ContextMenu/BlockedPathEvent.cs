/*
 * An event that carries only a blocked-path subtype; the constructor sets no target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.ContextMenu
{
    public class BlockedPathEvent : BaseEvent<BlockedPathEventType, GameObject>
    {
        public BlockedPathEvent(BlockedPathEventType subtype)
        {
            EventSubtype = subtype;
        }
    }
}
