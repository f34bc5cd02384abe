using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    public enum WorkComponentEventType
    {
        WorkStarted,
        WorkProgressChanged,
        /// <summary>The work went through: done, cancelled or replaced; no progress to show.</summary>
        WorkInProgress
    }

    public class WorkComponentEvent : BaseEvent<WorkComponentEventType, WorkComponent>
    {
        public WorkComponentEvent(WorkComponentEventType eventType, WorkComponent target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// Makes a level object a place of work: workers stand at its free waypoints and work for the
    /// task's work time; the work point is where its progress shows.
    /// </summary>
    public class WorkComponent : MonoBehaviour
    {
        [SerializeField] private NavGraphPoint _workpoint;
        [SerializeField] private List<Waypoint> _waypoints = new List<Waypoint>();

        public TaskInQueue CurrentTask { get; internal set; }

        public bool Active => CurrentTask != null;

        public bool WorkStarted { get; private set; }

        /// <summary>
        /// From 0 when the worker starts to 1 when the work is done.
        /// </summary>
        public float WorkProgress { get; private set; }

        /// <summary>
        /// The current task's work time, or that of the first task the object's state offers.
        /// </summary>
        public float WorkTime => (CurrentTask?.Task ?? LevelObject.CurrentState?.Tasks.FirstOrDefault())?.WorkTime ?? 0f;

        public LevelObject LevelObject => GetComponent<LevelObject>();

        public NavGraphPoint GetWorkpoint() => _workpoint;

        /// <summary>
        /// The free waypoint nearest to the point the edges share and the length of the way there;
        /// (null, 0) when none can be reached.
        /// </summary>
        public (Waypoint, float) GetNearestFreeWaypointWithDistance(IEnumerable<NavGraphEdge> edges)
        {
            var path = FindPath(PathFinder.CommonPoints(edges), out var distance);
            return path == null ? (null, 0f) : ((Waypoint)path[path.Count - 1], distance);
        }

        internal List<NavGraphPoint> FindPath(IEnumerable<NavGraphPoint> from, out float distance)
        {
            var goals = _waypoints.Where(w => w != null && !w.Taken).Cast<NavGraphPoint>().ToList();
            return PathFinder.FindPath(from, goals, out distance);
        }

        internal void StartWork()
        {
            WorkStarted = true;
            WorkProgress = 0f;
            Dispatch(WorkComponentEventType.WorkStarted);
        }

        internal void Stop()
        {
            CurrentTask = null;
            WorkStarted = false;
            WorkProgress = 0f;
            Dispatch(WorkComponentEventType.WorkInProgress);
        }

        private void Update()
        {
            if (!WorkStarted)
            {
                return;
            }
            var workTime = WorkTime;
            WorkProgress = workTime > 0f ? Mathf.Min(1f, WorkProgress + Time.deltaTime / workTime) : 1f;
            Dispatch(WorkComponentEventType.WorkProgressChanged);
            if (WorkProgress >= 1f)
            {
                SceneSingleton<TaskManager>.Instance.Complete(CurrentTask);
            }
        }

        private void Dispatch(WorkComponentEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new WorkComponentEvent(eventType, this));
        }
    }
}
