using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Game.Level
{
    public enum LevelMouseEventType
    {
        HoverEnterLevelObject,
        HoverExitLevelObject,
        RightButton
    }

    /// <summary>
    /// The mouse over a level object; the object is the target.
    /// </summary>
    public class LevelMouseEvent : BaseEvent<LevelMouseEventType, MonoBehaviour>
    {
        public LevelMouseEvent(LevelMouseEventType eventType, MonoBehaviour target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
