using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Level
{
    public enum LevelEventType
    {
        LocationLoadingCompleted
    }

    public class LevelEvent : BaseEvent<LevelEventType, Level>
    {
        public LevelEvent(LevelEventType eventType, Level target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// The running level: its config, its clock and the resources it holds. It starts on its first
    /// frame with the config's start resources and the bonuses added so far.
    /// </summary>
    public class Level : SceneSingleton<Level>
    {
        [SerializeField] private LevelConfig _levelConfig;

        private readonly List<ResourceValue> _resources = new List<ResourceValue>();
        private readonly List<Bonus> _bonuses = new List<Bonus>();

        public LevelConfig LevelConfig => _levelConfig;

        public bool Started { get; private set; }

        public bool Paused { get; set; }

        public bool Stopped { get; set; }

        /// <summary>
        /// Seconds played while started, not paused and not stopped.
        /// </summary>
        public float CurrentLevelTime { get; private set; }

        /// <summary>
        /// While set, level objects send no mouse events.
        /// </summary>
        public bool IgnoreMouse { get; set; }

        public IEnumerable<LevelObject.LevelObject> LevelObjects => FindObjectsOfType<LevelObject.LevelObject>();

        public List<ResourceValue> OnLevelResources => _resources;

        private IEnumerator Start()
        {
            foreach (var resourceValue in _levelConfig.StartResources)
            {
                ModifyResourceCount(resourceValue.Resource, resourceValue.Count);
            }
            Started = true;
            foreach (var bonus in _bonuses)
            {
                bonus.Activate();
            }
            // Announced on the next frame, once every object of the loaded scene has had its Start.
            yield return null;
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelEvent(LevelEventType.LocationLoadingCompleted, this));
        }

        private void Update()
        {
            if (Started && !Paused && !Stopped)
            {
                CurrentLevelTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// A worker resource counts the free workers of its kind.
        /// </summary>
        public int GetResourceCount(Resource resource)
        {
            if (resource is WorkerResource)
            {
                return FindObjectsOfType<WorkerComponent>().Count(w => w.Resource == resource && w.IsFree);
            }
            return _resources.Find(v => v.Resource == resource)?.Count ?? 0;
        }

        /// <summary>
        /// Adds the value's count (a negative one takes away).
        /// </summary>
        public void ModifyResourceCount(ResourceValue resourceValue)
        {
            ModifyResourceCount(resourceValue.Resource, GetResourceCount(resourceValue.Resource) + resourceValue.Count);
        }

        /// <summary>
        /// Sets the count.
        /// </summary>
        public void ModifyResourceCount(Resource resource, int count)
        {
            var value = _resources.Find(v => v.Resource == resource);
            if (value == null)
            {
                _resources.Add(value = new ResourceValue { Resource = resource });
            }
            value.Count = count;
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ValueChanged, value));
        }

        /// <summary>
        /// The bonus is activated when the level starts, or now if it has.
        /// </summary>
        public void AddBonus(Bonus bonus)
        {
            _bonuses.Add(bonus);
            if (Started)
            {
                bonus.Activate();
            }
        }

        /// <summary>
        /// Fills the list with the level objects that carry every one of the tags; no tags match no object.
        /// </summary>
        public void GetLevelObjectsByTags(TagCollection tags, ref List<LevelObject.LevelObject> levelObjects)
        {
            levelObjects ??= new List<LevelObject.LevelObject>();
            levelObjects.Clear();
            levelObjects.AddRange(LevelObjects.Where(o => tags.Any() && o.TagCollection.Contains(tags)));
        }
    }
}
