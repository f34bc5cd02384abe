using System.Collections;
using Belmera.Common.Localization;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Level
{
    /// <summary>
    /// The scene's tooltip, a UI text placed beside a level object (through the main camera) or a UI
    /// element. It hides itself after its duration; a negative duration keeps it until Hide.
    /// </summary>
    public class Tooltip : SceneSingleton<Tooltip>
    {
        [SerializeField] private TextMeshProUGUI _text;

        protected override void Init()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Beside a UI object, offset by the given vector, until Hide.
        /// </summary>
        public void Show(string text, GameObject target, Vector3 offset)
        {
            Show(text, target.transform.position + offset, -1f);
        }

        /// <summary>
        /// Above the anchor (the level object when none is given); a world anchor is converted to
        /// the screen.
        /// </summary>
        public void Show(LevelObject levelObject, string text, Transform anchor = null, float duration = 2f, bool worldAnchor = true, float offsetY = 1f)
        {
            var position = (anchor != null ? anchor : levelObject.transform).position + Vector3.up * offsetY;
            Show(text, worldAnchor ? Camera.main.WorldToScreenPoint(position) : position, duration);
        }

        /// <summary>
        /// The task's name (its asset name as the key) and, with costs, each cost as "resource
        /// held/needed" in the level.
        /// </summary>
        public void Show(LevelObject levelObject, Task task, bool showCosts, Transform anchor)
        {
            var text = GetString(task.name);
            if (showCosts)
            {
                foreach (var cost in task.GetCurrentCosts(levelObject))
                {
                    text += $"\n{GetString(cost.Resource.name)} {SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(cost.Resource)}/{cost.ResourceCount}";
                }
            }
            Show(levelObject, text, anchor);
        }

        public void Hide()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        private void Show(string text, Vector3 position, float duration)
        {
            _text.text = text;
            transform.position = position;
            gameObject.SetActive(true);
            StopAllCoroutines();
            if (duration >= 0f)
            {
                StartCoroutine(HideAfter(duration));
            }
        }

        private IEnumerator HideAfter(float duration)
        {
            yield return new WaitForSecondsRealtime(duration);
            Hide();
        }

        private static string GetString(string key) => SceneSingleton<LocalizationManager>.Instance.GetString(key);
    }
}
