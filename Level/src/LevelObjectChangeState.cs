/*
 * Relays state changes of the LevelObject on this GameObject to other objects: when it enters a
 * listed state, each matching settings entry sets its destination object's LevelObject state. It
 * subscribes through the scene EventManager in Start and unsubscribes in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectChangeState : MonoBehaviour
{
	[System.Serializable]
	public struct Settings
	{
		/// <summary>
		/// Entering any one of these state names triggers the entry; names must match exactly.
		/// </summary>
		public List<string> statesNameSourceObject;
		public GameObject destinationObject;
		public string stateNameDestinationObject;
	}

	[SerializeField] private List<Settings> settings;
	private LevelObject currentLevelObject;

    private void Start()
    {
		currentLevelObject = GetComponent<LevelObject>();
		SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
	{
		// Each entry whose source states include the new state sets its own destination; several
		// entries may fire from one change.
		foreach (var setting in settings)
		{
			// The subtype and target checks repeat for each entry, so events from other objects or
			// of other kinds set nothing.
			if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged &&
				levelObjectEvent.Target == currentLevelObject &&
				setting.statesNameSourceObject.Contains(levelObjectEvent.Target.CurrentStateName))
			{
				setting.destinationObject.GetComponent<LevelObject>().CurrentStateName = setting.stateNameDestinationObject;
			}
		}
	}

	private void OnDestroy()
    {
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
	}
}
