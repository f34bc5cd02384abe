/*
 * A trigger asset that accepts context-menu events only when their task target equals the task
 * configured in _task, so each asset tracks a single task.
 */
using Belmera.Common.Triggers;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Level.ContextMenu
{
    [CreateAssetMenu(menuName = "CountryHeroes/Triggers/ContextMenu", fileName = "ContextMenuTrigger")]
    public class ContextMenuTrigger : Trigger<ContextMenuEvent, ContextMenuEventType, Task>
    {
        [SerializeField] private Task _task;

        public override bool EventFitsConditions(ContextMenuEvent triggerEvent, TriggerHandler<ContextMenuEvent, ContextMenuEventType, Task> triggerHandler)
        {
            return triggerEvent.Target == _task;
        }
    }
}
