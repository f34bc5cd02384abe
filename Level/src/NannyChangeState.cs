/*
 * Copies a state change from this level object onto other objects. When this object enters a
 * configured source state, each matching destination object is switched to a new state name that
 * keeps the digits of its old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class NannyChangeState : MonoBehaviour
{
    [SerializeField] private List<Settings> settings;
    
    private LevelObject currentLevelObject;

    [Serializable]
    public struct Settings
    {
        public string stateNameSourceObject;
        public GameObject destinationObject;
        public string stateNameDestinationObject;
    }

    private void Start()
    {
        currentLevelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // Every entry whose source state matches is applied, in list order.
        foreach (var setting in settings)
        {
            if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObjectEvent.Target == currentLevelObject &&
                levelObjectEvent.Target.CurrentStateName == setting.stateNameSourceObject)
            {
                LevelObject destinationLevelObject =
                    setting.destinationObject.GetComponent<LevelObject>();

                // All digits of the old name are joined and parsed. For example, "Walk2" with
                // destination "Sleep" becomes "Sleep2", and "Idle03" gives 3; with no digits the
                // parse fails, number stays 0, and the new name ends in 0.
                int.TryParse(string.Join("", destinationLevelObject.CurrentStateName.Where(c => char.IsDigit(c))), out int number);
                destinationLevelObject.CurrentStateName = setting.stateNameDestinationObject + number.ToString();
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
