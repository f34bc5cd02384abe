using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    /// <summary>
    /// A count of a resource a task takes. A worker resource is not spent: it names the kind of worker
    /// that may do the task.
    /// </summary>
    [Serializable]
    public class TaskCost
    {
        [SerializeField] private Resource _resource;
        [SerializeField] private int _resourceCount;

        public Resource Resource => _resource;

        public int ResourceCount => _resourceCount;
    }

    /// <summary>
    /// A task asset: what it costs, how long a worker works on its target, and the state it leaves the
    /// target in.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Task", fileName = "Task")]
    public class Task : ScriptableObject
    {
        [SerializeField] private List<TaskCost> _costs = new List<TaskCost>();
        [SerializeField] private float _workTime;
        [SerializeField] private string _state;

        public float WorkTime => _workTime;

        public string State => _state;

        public IEnumerable<TaskCost> GetCurrentCosts(LevelObject.LevelObject initiator) => _costs;

        /// <summary>
        /// True when the level holds every cost (free workers for worker resources).
        /// </summary>
        public bool IsTaskAvailable(LevelObject.LevelObject initiator)
        {
            var level = SceneSingleton<Level.Level>.Instance;
            return GetCurrentCosts(initiator).All(c => level.GetResourceCount(c.Resource) >= c.ResourceCount);
        }
    }
}
