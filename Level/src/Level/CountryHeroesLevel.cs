using System;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;

namespace Level
{
    /// <summary>
    /// The game's level: once the level holds every goal count of its config, it stops, rates and
    /// saves the result, and raises LevelCompletedHandler with the stars.
    /// </summary>
    public class CountryHeroesLevel : Belmera.Game.Level.Level
    {
        public static event Action<int> LevelCompletedHandler;

        protected override void Init()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
        }

        protected override void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
            base.OnDestroy();
        }

        private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
        {
            var goals = LevelConfig.Goals;
            if (!Started || Stopped || goals.Count == 0 || goals.Any(g => GetResourceCount(g.Resource) < g.Count))
            {
                return;
            }
            Stopped = true;
            LevelCompletedHandler?.Invoke(LevelResultCalculator.CalculateStarsCount());
        }
    }
}
