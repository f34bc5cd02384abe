/*
 * Drives this level object's phase from a lever resource. It listens for resource value events,
 * and when the configured resource changes it maps the in-game amount 1, 2 or 3 to the state names
 * for phases 2, 3 or 4. The listener is added in Start and removed in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ChangeNannyPhase : MonoBehaviour
{
	[SerializeField] private Resource leverResource;

	[SerializeField][StatesListSelector] private string statePhase2;
	[SerializeField][StatesListSelector] private string statePhase3;
	[SerializeField][StatesListSelector] private string statePhase4;
	private LevelObject levelObject;
	private void Start()
	{
		SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueChanged);
		levelObject = GetComponent<LevelObject>();
	}

	private void OnResourceValueChanged(ResourceValueEvent resourceValueEvent)
	{
		// Events for other resources or other subtypes are ignored.
		if (resourceValueEvent.EventSubtype == ResourceValueEventType.ValueChanged && resourceValueEvent.Target.Resource == leverResource)
		{
			// Amounts outside 1 to 3, such as 0 or 4, leave the current state unchanged.
			if (ResourceMarket.GetResourceInGame(leverResource) == 1)
			{
				levelObject.CurrentStateName = statePhase2;
			}
			if (ResourceMarket.GetResourceInGame(leverResource) == 2)
			{
				levelObject.CurrentStateName = statePhase3;
			}
			if (ResourceMarket.GetResourceInGame(leverResource) == 3)
			{
				levelObject.CurrentStateName = statePhase4;
			}
		}
	}

	private void OnDestroy()
	{
		// The null-conditional skips removal when no event manager instance exists.
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueChanged);
	}
}
