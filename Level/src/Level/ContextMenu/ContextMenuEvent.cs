/*
 * An event that ties a context-menu subtype to the Task it concerns; ContextMenu sends it for each
 * unmet task cost.
 */
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;

namespace Level.ContextMenu
{
    public class ContextMenuEvent : BaseEvent<ContextMenuEventType, Task>
    {
        public ContextMenuEvent(ContextMenuEventType eventType, Task target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
