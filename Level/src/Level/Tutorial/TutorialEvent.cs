/*
 * Event carrying a tutorial event subtype and an integer target, both set once in the constructor.
 */
using Belmera.Common.Events;

namespace Level.Tutorial
{
    public class TutorialEvent: BaseEvent<TutorialEventType, int>
    {
        public TutorialEvent(TutorialEventType subtype, int target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
