using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using Level.Dialogs;
using Profile;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    /// <summary>
    /// The level map. A click on a level button selects its level, which then plays (after its
    /// before-level dialog, if any); showing the map again announces each level completed since it
    /// last showed.
    /// </summary>
    public class Map : MonoBehaviour
    {
        [SerializeField] private List<LevelButton> _levelButtons;
        [SerializeField] private DialogsMapUI _dialogs;

        private List<string> _completedLevels;

        /// <summary>
        /// The scene name of the level chosen last.
        /// </summary>
        public string SelectedLevel { get; private set; }

        private void Awake()
        {
            foreach (var levelButton in _levelButtons)
            {
                levelButton.GetComponent<Button>().onClick.AddListener(() => SelectLevel(levelButton.LevelScene));
            }
        }

        private void OnEnable()
        {
            var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
            var completedLevels = _levelButtons.Select(b => b.LevelScene).Where(s => !string.IsNullOrEmpty(s) && profile.GetLevelResult(s).Complete).ToList();
            var unlocked = _completedLevels == null ? new List<string>() : completedLevels.Except(_completedLevels).ToList();
            _completedLevels = completedLevels;
            foreach (var level in unlocked)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelUnlockEvent(LevelUnlockEventType.Unlocked, level));
            }
        }

        public void PlayLevel()
        {
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(SelectedLevel);
        }

        private void SelectLevel(string levelScene)
        {
            SelectedLevel = levelScene;
            if (_dialogs != null)
            {
                _dialogs.CheckStartDialog();
            }
            else
            {
                PlayLevel();
            }
        }
    }
}
