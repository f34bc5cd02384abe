using System.Collections.Generic;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Level
{
    /// <summary>
    /// What a level starts with and asks for.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Level config", fileName = "LevelConfig")]
    public class LevelConfig : ScriptableObject
    {
        [SerializeField] private List<LevelCondition> _tutorials = new List<LevelCondition>();
        [SerializeField] private List<Task> _restrictedTasks = new List<Task>();
        [SerializeField] private List<ResourceValue> _startResources = new List<ResourceValue>();
        [SerializeField] private List<ResourceValue> _goals = new List<ResourceValue>();

        public List<LevelCondition> Tutorials => _tutorials;

        /// <summary>
        /// Tasks the player may not start in this level.
        /// </summary>
        public List<Task> RestrictedTasks => _restrictedTasks;

        public List<ResourceValue> StartResources => _startResources;

        /// <summary>
        /// The resource counts that win the level.
        /// </summary>
        public List<ResourceValue> Goals => _goals;
    }
}
