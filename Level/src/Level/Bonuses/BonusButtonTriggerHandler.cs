/*
 * A handler typed for bonus button events. It adds no behaviour and passes the needed count, the
 * event type and the owning trigger to the base TriggerHandler.
 */
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;

namespace Level.Bonuses
{
    public class BonusButtonTriggerHandler : TriggerHandler<BonusButtonEvent, BonusButtonEventType, Bonus>
    {
        public BonusButtonTriggerHandler(int neededCount, BonusButtonEventType eventType, Trigger<BonusButtonEvent, BonusButtonEventType, Bonus> trigger) : base(neededCount, eventType, trigger)
        {

        }
    }
}
