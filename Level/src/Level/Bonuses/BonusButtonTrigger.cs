/*
 * A trigger asset, creatable from the asset menu, that counts bonus button events whose bonus
 * appears in a configured list. It hands out BonusButtonTriggerHandler instances built from its
 * needed count, its event type and itself.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/Trigger/Bonus trigger", fileName = "BonusTrigger")]
    public class BonusButtonTrigger : Trigger<BonusButtonEvent, BonusButtonEventType, Bonus>
    {
        [SerializeField] private List<Bonus> _possibleBonuses = null;

        public override ITriggerHandler GetHandler()
        {
            return new BonusButtonTriggerHandler(NeededCount, EventType, this);
        }

        public override bool EventFitsConditions(BonusButtonEvent triggerEvent, TriggerHandler<BonusButtonEvent, BonusButtonEventType, Bonus> triggerHandler)
        {
            return ContainsBonus(triggerEvent.Target);
        }

        public bool ContainsBonus(Bonus bonus)
        {
            // An empty list acts as a wildcard: every bonus fits, so a trigger with no entries
            // accepts any bonus button event.
            return _possibleBonuses.Count == 0 || _possibleBonuses.Contains(bonus);
        }
    }
}
