/*
 * Runs when a level is won. Show plays the win sound and animation, hides a star for each time
 * threshold exceeded, then calls ComputeScore. ComputeScore turns the elapsed time into per-star
 * bonuses and a score, and fills the result texts for either a looting level or a hob level. Both
 * methods read the active scene's level result from the active profile, raise its stored stars or
 * score, and then re-set the active profile by player name. In free game mode the elapsed time
 * counts as zero, so the maximum is awarded.
 */
using System.Collections.Generic;
using DG.Tweening;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;
using UnityEngine.UI;
using Profile;
using TMPro;
using UnityEngine.SceneManagement;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Work;

namespace Level
{
    public class WinMenu : Window
    {
        [SerializeField] private GameObject[] _titles;
        [SerializeField] private Image _star1;
        [SerializeField] private Image _star2;
        [SerializeField] private Image _star3;
        [SerializeField] private TextMeshProUGUI _starText1;
        [SerializeField] private TextMeshProUGUI _starText2;
        [SerializeField] private TextMeshProUGUI _starText3;
        [SerializeField] private TextMeshProUGUI _scoreText;
        [SerializeField] private TextMeshProUGUI _devScoreText;
        [SerializeField] private AudioData _winSound;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Image _iconGoldImage;
        [SerializeField] private TextMeshProUGUI _hobText;
        [SerializeField] private TextMeshProUGUI _goldText;
        [SerializeField] private TextMeshProUGUI _skinText;
        [SerializeField] private GameObject _leftNote;
        private int _score;
        /// <summary>
        /// Bonus values shown beside the three stars, assigned by ComputeScore.
        /// </summary>
        private int _t1;
        private int _t2;
        private int _t3;

        public override void Show()
        {
            base.Show();
            if (_winSound != null)
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _winSound);
            _window.transform.localScale = Vector3.one;
            CountryHeroesLevelConfig levelConfig = (CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            gameObject.GetComponentInChildren<Animator>().Play("Show");

            float timeInSeconds = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GameMode == GameMode.Free
                ? 0
                : SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;
            // Each threshold exceeded hides one star and removes it from the count. With
            // ThreeStarsTime 100, TwoStarsTime 200 and OneStarTime 300, a time of 250 hides stars
            // three and two and leaves 1, while a time over 300 leaves 0.
            int starCount = 3;
            if (timeInSeconds > levelConfig.ThreeStarsTime)
            {
                _star3.gameObject.SetActive(false);
                starCount -= 1;
            }

            if (timeInSeconds > levelConfig.TwoStarsTime)
            {
                _star2.gameObject.SetActive(false);
                starCount -= 1;
            }

            if (timeInSeconds > levelConfig.OneStarTime)
            {
                _star1.gameObject.SetActive(false);
                starCount -= 1;
            }

            // Runs before the stars are stored, and it writes the score into the same level result
            // and re-sets the profile itself.
            ComputeScore();

            LevelResult levelResult = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetLevelResult(SceneManager.GetActiveScene().name);
            levelResult.Complete = true;
            // Stored stars never drop: a best of 3 stays 3 when this run earns 1.
            if (levelResult.StarsCount < starCount)
                levelResult.StarsCount = starCount;
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance
                .GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        }

        public void ComputeScore()
        {
            CountryHeroesLevelConfig levelConfig = (CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            // Time is truncated to whole seconds here, while Show compares the float time. A time
            // of 200.5 therefore hides the second star in Show but scores as 200 seconds.
            int timeInSeconds = (int)(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GameMode == GameMode.Free
                ? 0
                : SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime);
            float t1 = levelConfig.OneStarTime;
            float t2 = levelConfig.TwoStarsTime;
            float t3 = levelConfig.ThreeStarsTime;

            // Each band adds the seconds saved below every threshold passed, weighted 1, 2 and 3.
            // With thresholds 300, 200 and 100, a time of 250 scores 50, a time of 150 scores 100
            // + 100 = 200, a time of 80 scores 100 + 200 + 60 = 360, and anything above 300 scores
            // 0.
            if (timeInSeconds > t1)
            {
                _score = 0;
            }
            else if (timeInSeconds > t2)
            {
                _t1 = (int)(t1 - timeInSeconds);
                // Finishing between t2 and t1 scores the seconds saved, as shown in _t1.
                _score = _t1;
            }
            else if (timeInSeconds > t3)
            {
                _t1 = (int)(t1 - t2);
                _t2 = (int)(t2 - timeInSeconds) * 2;
                // Equals _t1 + _t2, since (t1 - t2) + 2(t2 - time) = t1 + t2 - 2 * time, but it is
                // computed from the float thresholds before truncation.
                _score = (int)(t1 + t2 - 2 * timeInSeconds);
            }
            else if (timeInSeconds < t1)
            {
                _t1 = (int)(t1 - t2);
                _t2 = (int)(t2 - t3) * 2;
                _t3 = (int)(t3 - timeInSeconds) * 3;
                _score = (int)(t1 + t2 + t3 - 3 * timeInSeconds);
            }

            _starText1.SetText("+ " + _t1.ToString(), true);
            _starText2.SetText("+ " + _t2.ToString(), true);
            _starText3.SetText("+ " + _t3.ToString(), true);

            // The profile is mutated in place; the SetActiveProfile call at the end of the method
            // is what persists the change. Like stars, the stored score only ever rises.
            LevelResult bestResult = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetLevelResult(SceneManager.GetActiveScene().name);
            bestResult.Score = System.Math.Max(bestResult.Score, _score);

            // Gold collected during this level, shown against the level's GoldOnLevel total on
            // looting levels.
            int gold = ResourceMarket.GetResourceInGame("Gold");

            // Looting levels show gold and skin progress, and other levels show the hob icon and
            // count instead.
            bool isLoot = levelConfig.LevelType == LevelTypes.looting;
            _iconImage.gameObject.SetActive(!isLoot);
            _iconGoldImage.gameObject.SetActive(isLoot);
            _hobText.gameObject.SetActive(!isLoot);
            _goldText.gameObject.SetActive(isLoot);
            _skinText.gameObject.SetActive(isLoot);

            _scoreText.SetText(
                $"{SceneSingleton<LocalizationManager>.Instance.GetString("UI_your_score")} {_score}", true);
            _devScoreText.SetText(
                $"{SceneSingleton<LocalizationManager>.Instance.GetString("UI_developer_score")} {levelConfig.BestScore}",
                true);

            if (isLoot)
            {
                // Skin resources come from the first SkinResourceFound in the scene. The profile's
                // persistent count of each is summed and shown over the number of skin resources.
                List<Resource> skins = FindObjectOfType<SkinResourceFound>().Resources;
                CountryHeroesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
                float currentSkin = 0f;
                foreach (Resource skin in skins)
                {
                    currentSkin += profile.GetPersistentResourceCount(skin.name);
                }
                _goldText.SetText(
                    $"{SceneSingleton<LocalizationManager>.Instance.GetString("UI_gold_found")} {gold}/{levelConfig.GoldOnLevel}",
                    true);
                _skinText.SetText(
                    $"{SceneSingleton<LocalizationManager>.Instance.GetString("UI_skin_win_window")} {currentSkin}/{skins.Count}",
                    true);

                // This uses >= while the zero-score branch uses >, so a time exactly at
                // OneStarTime scores 0 through the second band and still selects the second title.
                bool notEnoughtTime = timeInSeconds >= t1;

                _titles[0].SetActive(!notEnoughtTime);
                _titles[1].SetActive(notEnoughtTime);
            }
            else
            {
                _iconImage.sprite = levelConfig.HobResource.Sprite[2];
                // The persistent resource name is the hob resource name with NumForHobs appended,
                // and the count is shown out of a fixed 3.
                int hobs = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(levelConfig.HobResource.name + levelConfig.NumForHobs);
                _hobText.SetText(
                    $"{SceneSingleton<LocalizationManager>.Instance.GetString("UI_hob_found")} {hobs}/{3}", true);
            }

            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        }

        public void GoToTheMap()
        {
            SwitchScene();
        }

        private void SwitchScene()
        {
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(null);
        }
    }
}
