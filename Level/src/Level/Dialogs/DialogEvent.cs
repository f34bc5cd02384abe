using Belmera.Common.Events;

namespace Level.Dialogs
{
    /// <summary>
    /// A dialog set was shown or hidden; the target is its index among the sets shown on this map.
    /// </summary>
    public class DialogEvent : BaseEvent<DialogEventType, int>
    {
        public DialogEvent(DialogEventType eventType, int target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
