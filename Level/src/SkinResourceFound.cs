/*
 * Grants skin resources when a level object reaches a chosen state. The component listens to level
 * object events and reacts only when the LevelObject on its own GameObject changes into
 * stateFound. It then grants each listed resource the player does not yet own: it saves the
 * resource to the active profile and announces it with a ResourceAdded event.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class SkinResourceFound : MonoBehaviour
{
    [SerializeField]
    private List<Resource> resources;
    [SerializeField,StatesListSelector]
    private string stateFound;
    
    private LevelObject levelObject;
    private CountryHeroesPlayerProfile profile;

    public List<Resource> Resources => resources;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        levelObject = GetComponent<LevelObject>();
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged)
        {
            if (levelObject == levelObjectEvent.Target)
            {
                if (levelObject.CurrentStateName == stateFound)
                {
                    // The profile is looked up at the moment of the state change, so resources go
                    // to whichever profile is active then.
                    profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
                    foreach (var resource in resources)
                    {
                        // Only resources with a stored count of zero are granted, so re-entering
                        // stateFound grants nothing twice. With two resources listed and one
                        // already owned, only the other is granted and announced.
                        if (profile.GetPersistentResourceCount(resource.name) == 0)
                        {
                           var resourceValue = new ResourceValue();
                           resourceValue.Resource = resource;
                           resourceValue.Count = 1;
                            
                           
                           // The count is saved before the event is dispatched, so the profile
                           // already holds 1 when listeners are called.
                           profile.SavePersistentResourceCount(resource.name,1f);
                           SceneSingleton<EventManager>.Instance.DispatchEvent(
                               new ResourceValueEvent(ResourceValueEventType.ResourceAdded, resourceValue));
                        }
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
