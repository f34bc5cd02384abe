using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    public enum WorkerComponentEventType
    {
        /// <summary>The worker reached the target and works.</summary>
        TaskExecution,
        TaskCompleted
    }

    public class WorkerComponentEvent : BaseEvent<WorkerComponentEventType, WorkerComponent>
    {
        public WorkerComponentEvent(WorkerComponentEventType eventType, WorkerComponent target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// A worker of the kind of its resource. It is free while it has no task and its level object is
    /// in the idle state; it moves with the RunnerComponent beside it, in the run state, and works in
    /// the work state.
    /// </summary>
    public class WorkerComponent : MonoBehaviour
    {
        [SerializeField] private WorkerResource _resource;
        [SerializeField] private string _idleState = "Idle";
        [SerializeField] private string _runState = "Run";
        [SerializeField] private string _workState = "Work";

        public WorkerResource Resource => _resource;

        public TaskInQueue CurrentTask { get; private set; }

        public bool IsFree => CurrentTask == null && isActiveAndEnabled && LevelObject.CurrentStateName == _idleState;

        internal NavGraphPoint Point => Runner.Point;

        private LevelObject LevelObject => GetComponent<LevelObject>();

        private RunnerComponent Runner => GetComponent<RunnerComponent>();

        internal void Take(TaskInQueue taskInQueue, List<NavGraphPoint> path)
        {
            CurrentTask = taskInQueue;
            LevelObject.CurrentStateName = _runState;
            Runner.Run(path, () =>
            {
                LevelObject.CurrentStateName = _workState;
                taskInQueue.Target.GetComponent<WorkComponent>().StartWork();
                Dispatch(WorkerComponentEventType.TaskExecution);
            });
        }

        /// <summary>
        /// Back to idle unless something else put the worker in another state meanwhile.
        /// </summary>
        internal void Free(bool completed)
        {
            CurrentTask = null;
            Runner.Stop();
            if (LevelObject.CurrentStateName == _runState || LevelObject.CurrentStateName == _workState)
            {
                LevelObject.CurrentStateName = _idleState;
            }
            if (completed)
            {
                Dispatch(WorkerComponentEventType.TaskCompleted);
            }
        }

        private void Dispatch(WorkerComponentEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new WorkerComponentEvent(eventType, this));
        }
    }
}
