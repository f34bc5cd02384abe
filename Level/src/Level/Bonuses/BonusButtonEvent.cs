/*
 * An event carrying a bonus-button subtype, with the Bonus it concerns as its target;
 * BonusButtonTrigger filters these events.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;

namespace Level.Bonuses
{
    public class BonusButtonEvent : BaseEvent<BonusButtonEventType, Bonus>
    {
        public BonusButtonEvent(BonusButtonEventType eventType, Bonus target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
