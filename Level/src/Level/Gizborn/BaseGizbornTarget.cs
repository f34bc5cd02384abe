using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Gizborn
{
    /// <summary>
    /// A level object the Gizborn can shoot. A shot puts it in the caught state and makes it busy
    /// until it enters one of the release states.
    /// </summary>
    public class BaseGizbornTarget : MonoBehaviour
    {
        [SerializeField] [StatesListSelector] private string _stateCatched = "Catched";
        [SerializeField] [StatesListSelector] private LevelObjectStatesList _statesRelease;

        private LevelObject _levelObject;
        private bool _busy;

        protected virtual void Start()
        {
            _levelObject = GetComponent<LevelObject>();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        protected virtual void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        public bool IsCalculateBusy() => _busy;

        public void SelectStateCatched()
        {
            _busy = true;
            _levelObject.CurrentStateName = _stateCatched;
        }

        protected virtual void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target == _levelObject && _statesRelease.Contains(levelObjectEvent.Target.CurrentStateName))
            {
                _busy = false;
            }
        }
    }
}
