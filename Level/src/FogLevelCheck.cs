/*
 * Shows or hides this object depending on whether the level named in _activeAfterLevel is
 * complete. A blocker stays visible until that level is complete, and content appears only after
 * it. The check runs at Start and again on every level-unlock event.
 */
using UnityEngine;
using Map;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;

public class FogLevelCheck : MonoBehaviour
{
    [SerializeField] private string _activeAfterLevel;
    
    [Header("Is blocker or content")] 
    [SerializeField] private bool isBlocker;
    [SerializeField] private bool reversCollect;
    private void Awake()
    {
        // Profile initialization comes before the listener and the Start check, both of which read
        // the active profile.
        CountryHeroesPlayerProfile.Initialize();

        // Registered in Awake and removed only in OnDestroy, so an object this check deactivated
        // still hears later unlocks and can reactivate itself.
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
    }
    private void Start()
    {
        OnLevelUnlock();
    }
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
    }

    protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
    {
        if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(_activeAfterLevel).Complete)
        {
            gameObject.SetActive(!isBlocker);
        }
        else
        {
            gameObject.SetActive(isBlocker);    
        }
    }
}
