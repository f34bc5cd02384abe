/*
 * Tracks the listed level objects and raises FullGoodHandler once each has been seen in the done
 * state. It listens to every LevelObjectEvent from the scene's EventManager from Start until
 * destroy, and records an object the first time an event for it arrives while it is in that state.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace GoodDeeds
{
    /// <summary>
    /// The level's good deeds: each listed object's deed is done when it enters the done state, and
    /// once all are done FullGoodHandler is raised.
    /// </summary>
    public class GoodDeeds : MonoBehaviour
    {
        public static event Action FullGoodHandler;

        [SerializeField] private List<LevelObject> _deeds;
        [SerializeField] [StatesListSelector] private string _doneState = "Thanks";

        private readonly List<LevelObject> _done = new List<LevelObject>();

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            var target = levelObjectEvent.Target;
            // Any event subtype counts, so an object that starts in the done state counts on its
            // EnterState event.
            if (!_deeds.Contains(target) || _done.Contains(target) || target.CurrentStateName != _doneState)
            {
                return;
            }
            _done.Add(target);
            // With an empty _deeds list no event passes the check above, so the handler is never
            // raised.
            if (_done.Count == _deeds.Count)
            {
                FullGoodHandler?.Invoke();
            }
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }
    }
}
