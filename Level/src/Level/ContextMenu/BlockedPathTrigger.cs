/*
 * A trigger asset for blocked-path events that adds no condition of its own, so any blocked-path
 * event that reaches it counts.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.ContextMenu
{
    [CreateAssetMenu(menuName = "CountryHeroes/Triggers/BlockedPath", fileName = "BlockedPathTrigger")]
    public class BlockedPathTrigger : Trigger<BlockedPathEvent, BlockedPathEventType, GameObject>
    {
        public override bool EventFitsConditions(BlockedPathEvent triggerEvent, TriggerHandler<BlockedPathEvent, BlockedPathEventType, GameObject> triggerHandler)
        {
            // The constructor never sets a target on these events, so there is nothing to filter
            // by.
            return true;
        }
    }
}
