using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;

namespace Profile
{
    /// <summary>
    /// The game's saved progress and settings. Persistent resources are named counts that outlive a
    /// level (found objects, upgrades, flags such as "tutorial"); saving one writes the profile.
    /// </summary>
    public class CountryHeroesPlayerProfile : PlayerProfile
    {
        [JsonInclude] private Skins _skins;

        public Dictionary<string, float> PersistentResources { get; set; } = new Dictionary<string, float>();

        /// <summary>
        /// Results by level scene name.
        /// </summary>
        public Dictionary<string, LevelResult> LevelResults { get; set; } = new Dictionary<string, LevelResult>();

        public GameMode GameMode { get; set; } = GameMode.Timed;

        public float SoundVolume { get; set; } = 1f;

        public float MusicVolume { get; set; } = 1f;

        public bool Fullscreen { get; set; } = true;

        public bool SystemCursor { get; set; }

        public int PushLeverCount { get; set; }

        public int AttackGizbornCount { get; set; }

        /// <summary>
        /// Setting the skins saves the profile.
        /// </summary>
        [JsonIgnore]
        public Skins Skins
        {
            get => _skins;
            set
            {
                _skins = value;
                Save();
            }
        }

        /// <summary>
        /// Makes sure a profile of this type is active (the default player's when none is).
        /// </summary>
        public static void Initialize()
        {
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        }

        protected override void OnCreated()
        {
            PersistentResources["tutorial"] = 1f;
        }

        public float GetPersistentResourceCount(string resourceName)
        {
            return PersistentResources.TryGetValue(resourceName, out var count) ? count : 0f;
        }

        public void SavePersistentResourceCount(string resourceName, float count)
        {
            PersistentResources[resourceName] = count;
            Save();
        }

        /// <summary>
        /// The total saved under every name that starts with the given one: "HOB5" counts HOB5A,
        /// HOB5B and so on, but not HOB50A (a number carrying on is another level's); "HOB" counts all.
        /// </summary>
        public int GetPersistentResourcesCount(string namePrefix)
        {
            return (int)PersistentResources.Where(p => p.Key.StartsWith(namePrefix)
                && !(char.IsDigit(namePrefix.LastOrDefault()) && char.IsDigit(p.Key.ElementAtOrDefault(namePrefix.Length)))).Sum(p => p.Value);
        }

        /// <summary>
        /// The stored result, made and kept when the level has none yet, so changes to it are saved
        /// with the profile.
        /// </summary>
        public LevelResult GetLevelResult(string levelName)
        {
            if (!LevelResults.TryGetValue(levelName, out var result))
            {
                LevelResults[levelName] = result = new LevelResult();
            }
            return result;
        }

        /// <summary>
        /// Completed results with at least the given stars, of the levels that are neither bonus
        /// levels nor heists (scenes named "heist_…" or "level_looting_…", the names the map and the
        /// achievement tooltip use).
        /// </summary>
        public List<LevelResult> GetNoBonusLevelResults(int minStars) => GetLevelResults(minStars, (name, r) => !r.IsBonus && !IsHeist(name));

        public List<LevelResult> GetBonusLevelResults(int minStars) => GetLevelResults(minStars, (name, r) => r.IsBonus);

        public List<LevelResult> GetHeistLevelResults(int minStars) => GetLevelResults(minStars, (name, r) => IsHeist(name));

        public bool IsAchievementComplete(string achievement) => GetPersistentResourceCount(achievement) > 0f;

        public bool IsAchievementComplete(Achievements achievement) => IsAchievementComplete(achievement.ToString());

        public void CompleteAchievement(string achievement) => SavePersistentResourceCount(achievement, 1f);

        private static bool IsHeist(string levelName) => levelName.StartsWith("heist") || levelName.StartsWith("level_looting");

        private List<LevelResult> GetLevelResults(int minStars, Func<string, LevelResult, bool> kind)
        {
            return LevelResults.Where(p => p.Value.Complete && p.Value.StarsCount >= minStars && kind(p.Key, p.Value)).Select(p => p.Value).ToList();
        }

        /// <summary>
        /// The profile manager writes the active profile when it is set again by its name.
        /// </summary>
        private void Save()
        {
            SceneSingleton<ProfileManager>.Instance?.SetActiveProfile<CountryHeroesPlayerProfile>(PlayerName);
        }
    }
}
