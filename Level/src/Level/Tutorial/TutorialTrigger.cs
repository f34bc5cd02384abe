/*
 * Trigger asset, creatable from the asset menu, that matches tutorial events by index.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject.Components.Work;
using UnityEngine;

namespace Level.Tutorial
{
	[CreateAssetMenu(menuName = "CountryHeroes/Triggers/Tutorial")]
	public class TutorialTrigger : Trigger<TutorialEvent, TutorialEventType, int>
	{
		[SerializeField] private int _tutorialIndex;

        public override bool EventFitsConditions(
        TutorialEvent triggerEvent,
        TriggerHandler<TutorialEvent, TutorialEventType, int> triggerHandler)
        {
            // The subtype is not checked, so any tutorial event whose target equals the configured
            // index fits.
            return triggerEvent.Target == _tutorialIndex;
        }
    }
}
