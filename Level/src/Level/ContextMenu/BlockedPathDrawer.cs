using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.ContextMenu
{
    /// <summary>
    /// Shows its marker for a while where a clicked object cannot be reached (its work point, or the
    /// base when it has no work component) and announces the blocked path.
    /// </summary>
    public class BlockedPathDrawer : SceneSingleton<BlockedPathDrawer>
    {
        [SerializeField] private GameObject _marker;
        [SerializeField] private float _duration = 2f;

        protected override void Init()
        {
            _marker.SetActive(false);
        }

        public void Show(WorkComponent workComponent, NavGraphPoint basePoint)
        {
            var point = workComponent != null ? workComponent.GetWorkpoint() : basePoint;
            _marker.transform.position = point.transform.position;
            _marker.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(HideAfterDuration());
            SceneSingleton<EventManager>.Instance.DispatchEvent(new BlockedPathEvent(BlockedPathEventType.NO_PATH));
        }

        private IEnumerator HideAfterDuration()
        {
            yield return new WaitForSeconds(_duration);
            _marker.SetActive(false);
        }
    }
}
