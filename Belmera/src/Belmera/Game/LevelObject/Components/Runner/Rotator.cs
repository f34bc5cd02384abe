/*
 * Points a model along its runner's movement and restores the rotation it had at Start when its
 * level object changes state while not running. SetRunner and SetLevelObject wire it from outside:
 * without a runner Update does nothing, and until a level object is set only events with a null
 * target match. Update rewrites the yaw every frame the runner runs; the level-object event from
 * the scene's event manager is the only thing that turns it back.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    /// <summary>
    /// Turns a rendered model the way its runner moves, and back to its first rotation when its level
    /// object changes state while standing.
    /// </summary>
    public class Rotator : MonoBehaviour
    {
        private RunnerComponent _runner;
        private LevelObject _levelObject;
        private Quaternion _standingRotation;

        private void Start()
        {
            _standingRotation = transform.rotation;
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        public void SetRunner(RunnerComponent runner)
        {
            _runner = runner;
        }

        public void SetLevelObject(LevelObject levelObject)
        {
            _levelObject = levelObject;
        }

        private void Update()
        {
            if (_runner != null && _runner.Running)
            {
                // The yaw is Atan2 of x over y, in degrees: a direction of (1, 0) gives 90, (0, 1)
                // gives 0 and (0, -1) gives 180; pitch and roll are always 0.
                transform.rotation = Quaternion.Euler(0f, Mathf.Atan2(_runner.Direction.x, _runner.Direction.y) * Mathf.Rad2Deg, 0f);
            }
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // This is skipped while running because Update then owns the rotation and would
            // overwrite the reset on the next frame.
            if (levelObjectEvent.Target == _levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged
                && (_runner == null || !_runner.Running))
            {
                transform.rotation = _standingRotation;
            }
        }
    }
}
