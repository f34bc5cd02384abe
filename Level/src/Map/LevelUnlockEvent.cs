using Belmera.Common.Events;

namespace Map
{
    /// <summary>
    /// A level was completed since the map last showed; the target is its scene name.
    /// </summary>
    public class LevelUnlockEvent : BaseEvent<LevelUnlockEventType, string>
    {
        public LevelUnlockEvent(LevelUnlockEventType eventType, string target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
