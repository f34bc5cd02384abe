using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// One named state of a level object: the tasks it offers and the animator state it plays.
    /// </summary>
    [Serializable]
    public class LevelObjectState
    {
        [SerializeField] private string _name;
        [SerializeField] private List<Task> _tasks = new List<Task>();
        [SerializeField] private string _animatorStateName;

        public string Name => _name;

        public List<Task> Tasks => _tasks;

        public string AnimatorStateName => _animatorStateName;
    }

    /// <summary>
    /// An object of the level with named states. Every change of state, a completed task on it and
    /// its end are announced with LevelObjectEvents; the mouse over it with LevelMouseEvents.
    /// </summary>
    public class LevelObject : MonoBehaviour
    {
        [SerializeField] private List<LevelObjectState> _states = new List<LevelObjectState>();
        [SerializeField, StatesListSelector] private string _currentStateName;
        [SerializeField] private TagCollection _tagCollection = new TagCollection();

        private Animator _animator;

        public TagCollection TagCollection => _tagCollection;

        public LevelObjectState CurrentState => _states.Find(s => s.Name == _currentStateName);

        public string CurrentStateName
        {
            get => _currentStateName;
            set
            {
                _currentStateName = value;
                PlayState();
                Dispatch(LevelObjectEventType.CurrentStateChanged);
            }
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Start()
        {
            PlayState();
            Dispatch(LevelObjectEventType.EnterState);
        }

        /// <summary>
        /// The animator that plays the states from now on (a rendered unit hands its own over).
        /// </summary>
        public void SetAnimator(Animator animator)
        {
            _animator = animator;
            PlayState();
        }

        /// <summary>
        /// A task on this object is done: it leaves its state for the task's one and is triggered.
        /// </summary>
        internal void CompleteState(string nextState)
        {
            Dispatch(LevelObjectEventType.CurrentStateCompleted);
            if (!string.IsNullOrEmpty(nextState))
            {
                CurrentStateName = nextState;
            }
            Dispatch(LevelObjectEventType.Triggered);
        }

        private void PlayState()
        {
            var animatorState = CurrentState?.AnimatorStateName;
            if (_animator != null && !string.IsNullOrEmpty(animatorState))
            {
                _animator.Play(animatorState);
            }
        }

        private void OnMouseEnter() => SendMouse(LevelMouseEventType.HoverEnterLevelObject);

        private void OnMouseExit() => SendMouse(LevelMouseEventType.HoverExitLevelObject);

        private void OnMouseOver()
        {
            if (Input.GetMouseButtonDown(1))
            {
                SendMouse(LevelMouseEventType.RightButton);
            }
        }

        private void SendMouse(LevelMouseEventType eventType)
        {
            var level = SceneSingleton<Level.Level>.Instance;
            if (level == null || !level.IgnoreMouse)
            {
                SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelMouseEvent(eventType, this));
            }
        }

        private void OnDestroy() => Dispatch(LevelObjectEventType.Destroy);

        private void Dispatch(LevelObjectEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelObjectEvent(eventType, this));
        }
    }
}
