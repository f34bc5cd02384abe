/*
 * Defines the mouse-over and mouse-out subtypes and the event class that carries one of them, with
 * the originating CursorButton as its target.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine.EventSystems;

namespace GameCursor
{
    public enum CursorButtonEventType
    {
        MouseOver,
        MouseOut
    }

    public class CursorButtonEvent : BaseEvent<CursorButtonEventType, CursorButton>
    {
        public CursorButtonEvent(CursorButtonEventType subtype, CursorButton target)
        {
            Target = target;
            EventSubtype = subtype;
        }


    }
}
