using Belmera.Common.Events;

namespace Belmera.Game.LevelObject
{
    public enum LevelObjectEventType
    {
        /// <summary>The object starts in the level in its first state.</summary>
        EnterState,
        CurrentStateChanged,
        /// <summary>A task on the object is done; sent while it is still in the state the task leaves.</summary>
        CurrentStateCompleted,
        /// <summary>After a task on the object is done and it is in the task's state.</summary>
        Triggered,
        Destroy
    }

    public class LevelObjectEvent : BaseEvent<LevelObjectEventType, LevelObject>
    {
        public LevelObjectEvent(LevelObjectEventType eventType, LevelObject target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
