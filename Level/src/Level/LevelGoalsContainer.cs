/*
 * Keeps a text box listing the level's goals with their progress. It subscribes to resource events
 * on Start and, on each one, rebuilds the whole text from the level config and the level's current
 * counts, whatever resource changed. For example, a goal of 1 meta1 with none held shows the
 * localized name followed by 0/1.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Level
{
    /// <summary>
    /// Lists the level's goals, one line per goal resource as "name held/needed", refreshed on every
    /// resource change.
    /// </summary>
    public class LevelGoalsContainer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
            // Called once with null to fill the text before any resource changes; the handler
            // never reads its argument.
            OnResourceValueEvent(null);
        }

        private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
        {
            var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
            _text.text = string.Join("\n", level.LevelConfig.Goals.Select(g =>
                $"{SceneSingleton<LocalizationManager>.Instance.GetString(g.Resource.name)} {level.GetResourceCount(g.Resource)}/{g.Count}"));
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
        }
    }
}
