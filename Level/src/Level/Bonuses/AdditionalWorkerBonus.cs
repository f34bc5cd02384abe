/*
 * Spawns an extra worker while the bonus is active and sends it away once it is idle after
 * deactivation. Activation instantiates the prefab under the parent of the object tagged
 * "HeroesStart", moves it to that object's position and sets its state to "RunToBase".
 * Deactivation subscribes to level object events and runs CheckIfCanDisappear at once and on each
 * later state change of the worker. The first "Idle" state it sees switches the worker to
 * "FinishRun", unsubscribes and drops the reference.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/Bonus/Additional worker bonus")]
    public class AdditionalWorkerBonus : Bonus
    {
        [SerializeField]
        private GameObject _workerPrefab;

        /// <summary>
        /// Looked up once and then cached. The bonus is a ScriptableObject asset, so the cached
        /// value stays on the asset across activations.
        /// </summary>
        private Transform _startPoint;

        private LevelObject _workerInstance;

        protected override void PerformActivation()
        {
            base.PerformActivation();
            if (_startPoint == null)
            {
                _startPoint = GameObject.FindGameObjectWithTag("HeroesStart").transform;
            }
            _workerInstance = Object.Instantiate(_workerPrefab, _startPoint.parent).GetComponent<LevelObject>();
            _workerInstance.GetComponent<RenderedUnit>().ForceInit();
            _workerInstance.transform.position = _startPoint.position;
            _workerInstance.CurrentStateName = "RunToBase";
        }

        /// <summary>
        /// On deactivation the worker is not removed at once. It leaves only when it is in the
        /// "Idle" state, checked now and on each state change of it.
        /// </summary>
        protected override void PerformDeactivation()
        {
            base.PerformDeactivation();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            CheckIfCanDisappear();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Only state changes of this bonus's own worker count; events from other objects are
            // ignored.
            if (!(levelObjectEvent.Target != _workerInstance) && levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged)
            {
                CheckIfCanDisappear();
            }
        }

        private void CheckIfCanDisappear()
        {
            if (!(_workerInstance == null) && _workerInstance.CurrentStateName == "Idle")
            {
                SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
                _workerInstance.CurrentStateName = "FinishRun";
                // With the reference cleared, any later check does nothing.
                _workerInstance = null;
            }
        }
    }
}
