using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.NavGraph;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    /// <summary>
    /// Moves its object along paths of the navigation graph. Point is the graph point it last
    /// reached (at first the nearest one). Entering a state of its run list sends it to the point
    /// tagged for it, and on arrival into the next state.
    /// </summary>
    public class RunnerComponent : MonoBehaviour
    {
        [Serializable]
        public struct StateRun
        {
            public string state;
            public string targetTag;
            public string nextState;
        }

        [SerializeField] private float _speed = 3f;
        [SerializeField] private string _runAnimatorState;
        [SerializeField] private List<StateRun> _stateRuns = new List<StateRun>();

        private List<NavGraphPoint> _path;
        private Action _arrived;
        private Animator _animator;

        public NavGraphPoint Point { get; private set; }

        public bool Running => _path != null;

        /// <summary>
        /// The way it last moved.
        /// </summary>
        public Vector3 Direction { get; private set; }

        private void Awake()
        {
            // From Awake, so a state set on a fresh copy right after Instantiate is heard.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void Start()
        {
            FindPoint();
        }

        private void FindPoint()
        {
            if (Point == null)
            {
                Point = FindObjectsOfType<NavGraphPoint>().OrderBy(p => Vector3.Distance(p.Position, transform.position)).FirstOrDefault();
            }
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        /// <summary>
        /// The animator that plays the run animator state while it runs.
        /// </summary>
        public void SetAnimator(Animator animator)
        {
            _animator = animator;
        }

        public void Run(List<NavGraphPoint> path, Action arrived)
        {
            _path = new List<NavGraphPoint>(path);
            _arrived = arrived;
            if (_animator != null && !string.IsNullOrEmpty(_runAnimatorState))
            {
                _animator.Play(_runAnimatorState);
            }
        }

        public void Stop()
        {
            _path = null;
            _arrived = null;
        }

        private void Update()
        {
            if (_path == null)
            {
                return;
            }
            var step = _speed * Time.deltaTime;
            while (_path.Count > 0)
            {
                var toNext = _path[0].Position - transform.position;
                if (toNext.magnitude > step)
                {
                    Direction = toNext.normalized;
                    transform.position += Direction * step;
                    return;
                }
                transform.position = _path[0].Position;
                step -= toNext.magnitude;
                Point = _path[0];
                _path.RemoveAt(0);
            }
            var arrived = _arrived;
            Stop();
            arrived?.Invoke();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            var levelObject = levelObjectEvent.Target;
            if (levelObject.gameObject != gameObject || levelObjectEvent.EventSubtype != LevelObjectEventType.CurrentStateChanged)
            {
                return;
            }
            FindPoint();
            foreach (var stateRun in _stateRuns.Where(r => r.state == levelObject.CurrentStateName))
            {
                var target = GameObject.FindGameObjectWithTag(stateRun.targetTag)?.GetComponent<NavGraphPoint>();
                var path = target != null ? PathFinder.FindPath(Point.Yield(), new[] { target }, out _) : null;
                if (path != null)
                {
                    var nextState = stateRun.nextState;
                    Run(path, () => levelObject.CurrentStateName = nextState);
                }
            }
        }
    }
}
