/*
 * Enables the map button only while the active profile marks the level named by _activeAfterLevel
 * complete; the listener added in Awake rechecks on each level unlock until OnDestroy removes it,
 * and OnEnable rechecks whenever the button shows.
 */
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using Profile;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    /// <summary>
    /// A map button that can be pressed once the level named by _activeAfterLevel is complete;
    /// checked on every enable and level unlock.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LevelCheck : MonoBehaviour
    {
        [SerializeField] private string _activeAfterLevel;

        public string ActiveAfterLevel => _activeAfterLevel;

        protected Button Button { get; private set; }

        protected virtual void Awake()
        {
            Button = GetComponent<Button>();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnEnable()
        {
            // Called without an event, since the check ignores its argument and only reads the
            // profile.
            OnLevelUnlock();
        }

        protected virtual void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            // An unplayed level gets an empty stored result, so its Complete is false and the
            // button stays off.
            Button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(_activeAfterLevel).Complete;
        }
    }
}
