using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;

namespace Belmera.Game.TaskManagement
{
    public enum TaskManagerEventType
    {
        TaskAdded,
        /// <summary>Added for a target that had a task: that one is removed and this one takes its place.</summary>
        TaskReplace,
        /// <summary>A worker took the task and runs to the target.</summary>
        TaskTaken,
        TaskCompleted,
        /// <summary>No free worker could reach a free waypoint of the target.</summary>
        TaskFail,
        /// <summary>The task left the queue (done, failed, cancelled or replaced).</summary>
        Remove
    }

    public class TaskInQueueEvent : BaseEvent<TaskManagerEventType, TaskInQueue>
    {
        public TaskInQueueEvent(TaskManagerEventType eventType, TaskInQueue target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// A queued task: what, who asked for it and which object it is done on.
    /// </summary>
    public class TaskInQueue
    {
        public TaskInQueue(Task task, LevelObject.LevelObject initiator, LevelObject.LevelObject target)
        {
            Task = task;
            Initiator = initiator;
            Target = target;
        }

        public Task Task { get; }

        public LevelObject.LevelObject Initiator { get; }

        public LevelObject.LevelObject Target { get; }

        public WorkerComponent Worker { get; private set; }

        internal Waypoint Waypoint { get; private set; }

        internal void Assign(WorkerComponent worker, Waypoint waypoint)
        {
            Worker = worker;
            Waypoint = waypoint;
            waypoint.Taken = true;
        }
    }

    /// <summary>
    /// Runs the task queue: a task's costs are paid when it is added (and given back if it leaves
    /// undone); each frame a free worker that may do a waiting task and reaches a free waypoint of its
    /// target soonest takes it, runs there and works on it; when the work is done the target enters
    /// the task's state.
    /// </summary>
    public class TaskManager : SceneSingleton<TaskManager>
    {
        private readonly List<TaskInQueue> _queue = new List<TaskInQueue>();

        /// <summary>
        /// With no target the task is done on its initiator.
        /// </summary>
        public TaskInQueue AddTask(LevelObject.LevelObject initiator, Task task, LevelObject.LevelObject target = null)
        {
            var taskInQueue = new TaskInQueue(task, initiator, target != null ? target : initiator);
            var work = taskInQueue.Target.GetComponent<WorkComponent>();
            var replaced = work != null ? work.CurrentTask : null;
            Drop(replaced, null);
            Pay(taskInQueue, -1);
            _queue.Add(taskInQueue);
            if (work != null)
            {
                work.CurrentTask = taskInQueue;
            }
            Dispatch(replaced != null ? TaskManagerEventType.TaskReplace : TaskManagerEventType.TaskAdded, taskInQueue);
            return taskInQueue;
        }

        public void CancelTask(TaskInQueue taskInQueue)
        {
            Drop(taskInQueue, null);
        }

        private void Update()
        {
            foreach (var taskInQueue in _queue.ToArray())
            {
                if (taskInQueue.Target == null)
                {
                    CancelTask(taskInQueue);
                }
                else if (taskInQueue.Worker == null && _queue.Contains(taskInQueue))
                {
                    TryTake(taskInQueue);
                }
            }
        }

        private void TryTake(TaskInQueue taskInQueue)
        {
            var kinds = taskInQueue.Task.GetCurrentCosts(taskInQueue.Initiator).Select(c => c.Resource).OfType<WorkerResource>().ToList();
            var workers = FindObjectsOfType<WorkerComponent>().Where(w => w.IsFree && (kinds.Count == 0 || kinds.Contains(w.Resource))).ToList();
            if (workers.Count == 0)
            {
                return;
            }
            var work = taskInQueue.Target.GetComponent<WorkComponent>();
            var path = work != null ? work.FindPath(workers.Select(w => w.Point), out _) : null;
            if (path == null)
            {
                Drop(taskInQueue, TaskManagerEventType.TaskFail);
                return;
            }
            var worker = workers.First(w => w.Point == path[0]);
            taskInQueue.Assign(worker, (Waypoint)path[path.Count - 1]);
            worker.Take(taskInQueue, path);
            Dispatch(TaskManagerEventType.TaskTaken, taskInQueue);
        }

        /// <summary>
        /// Called by the target's WorkComponent when the work is done.
        /// </summary>
        internal void Complete(TaskInQueue taskInQueue)
        {
            if (!_queue.Remove(taskInQueue))
            {
                return;
            }
            taskInQueue.Target.GetComponent<WorkComponent>().Stop();
            taskInQueue.Target.CompleteState(taskInQueue.Task.State);
            Release(taskInQueue, true);
            Dispatch(TaskManagerEventType.TaskCompleted, taskInQueue);
            Dispatch(TaskManagerEventType.Remove, taskInQueue);
        }

        private void Drop(TaskInQueue taskInQueue, TaskManagerEventType? reason)
        {
            if (taskInQueue == null || !_queue.Remove(taskInQueue))
            {
                return;
            }
            Pay(taskInQueue, 1);
            var work = taskInQueue.Target != null ? taskInQueue.Target.GetComponent<WorkComponent>() : null;
            if (work != null && work.CurrentTask == taskInQueue)
            {
                work.Stop();
            }
            Release(taskInQueue, false);
            if (reason.HasValue)
            {
                Dispatch(reason.Value, taskInQueue);
            }
            Dispatch(TaskManagerEventType.Remove, taskInQueue);
        }

        private static void Release(TaskInQueue taskInQueue, bool completed)
        {
            if (taskInQueue.Waypoint != null)
            {
                taskInQueue.Waypoint.Taken = false;
            }
            if (taskInQueue.Worker != null)
            {
                taskInQueue.Worker.Free(completed);
            }
        }

        /// <summary>
        /// Spends (sign -1) or gives back (sign 1) the costs that are not workers.
        /// </summary>
        private static void Pay(TaskInQueue taskInQueue, int sign)
        {
            foreach (var cost in taskInQueue.Task.GetCurrentCosts(taskInQueue.Initiator).Where(c => !(c.Resource is WorkerResource)))
            {
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(new ResourceValue { Resource = cost.Resource, Count = sign * cost.ResourceCount });
            }
        }

        private static void Dispatch(TaskManagerEventType eventType, TaskInQueue taskInQueue)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new TaskInQueueEvent(eventType, taskInQueue));
        }
    }
}
