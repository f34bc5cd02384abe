using Belmera.Game.Level;
using Belmera.Game.Resources;
using UnityEngine;

namespace Level
{
    /// <summary>
    /// A level's config with what the map, the results and the hidden objects need: its kind and
    /// number, the star time thresholds (in seconds, three stars the shortest) and the scores.
    /// </summary>
    [CreateAssetMenu(menuName = "CountryHeroes/Level config", fileName = "LevelConfig")]
    public class CountryHeroesLevelConfig : LevelConfig
    {
        [SerializeField] private LevelTypes _levelType;
        [SerializeField] private SettingTypes _settingType;
        [SerializeField] private string _levelNum;
        [SerializeField] private int _chapter;
        [SerializeField] private float _threeStarsTime;
        [SerializeField] private float _twoStarsTime;
        [SerializeField] private float _oneStarTime;
        [SerializeField] private int _bestScore;
        [SerializeField] private int _goldOnLevel;
        [SerializeField] private Resource _hobResource;
        /// <summary>
        /// The level's part of its hidden objects' saved names.
        /// </summary>
        [SerializeField] private string _numForHobs;

        public LevelTypes LevelType => _levelType;
        public SettingTypes SettingType => _settingType;
        public string LevelNum => _levelNum;
        /// <summary>
        /// "level", "bonus" or "looting".
        /// </summary>
        public string LevelPrefixKey => _levelType.ToString();
        public bool IsBonus => _levelType == LevelTypes.bonus;
        public int Chapter => _chapter;
        public float ThreeStarsTime => _threeStarsTime;
        public float TwoStarsTime => _twoStarsTime;
        public float OneStarTime => _oneStarTime;
        /// <summary>
        /// The developers' score shown beside the player's.
        /// </summary>
        public int BestScore => _bestScore;
        public int GoldOnLevel => _goldOnLevel;
        public Resource HobResource => _hobResource;
        public string NumForHobs => _numForHobs;
    }
}
