using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Level;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    /// <summary>Services that outlive scenes, on a fresh engine and a new profile.</summary>
    internal static class MapLevelScene
    {
        public static CountryHeroesPlayerProfile Profile => SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

        public static void Services()
        {
            Host.Reset();
            File.Delete(Path.Combine(Application.persistentDataPath, "Player.json"));
            var s = Inactive("Services");
            s.AddComponent<EventManager>(); s.AddComponent<ProfileManager>(); s.AddComponent<SceneSwitcher>(); s.AddComponent<LocalizationManager>();
            s.SetActive(true);
        }

        public static TextMeshProUGUI Text() => new GameObject("Text").AddComponent<TextMeshProUGUI>();

        public static Image Image() => new GameObject("Image").AddComponent<Image>();
    }

    public class WinMenuTests
    {
        private readonly Resource _gold, _deed;
        private readonly CountryHeroesLevelConfig _config;
        private Image[] _stars;
        private TextMeshProUGUI _score, _hob, _goldText, _skin;
        private GameObject _panel;
        private WinMenu _win;

        public WinMenuTests()
        {
            MapLevelScene.Services();
            _gold = Asset<Resource>("Gold");
            _deed = Asset<Resource>("Deed");
            _config = Asset<CountryHeroesLevelConfig>("Config", "_levelNum", "2", "_numForHobs", "2", "_threeStarsTime", 100f, "_twoStarsTime", 200f,
                "_oneStarTime", 300f, "_goldOnLevel", 2000, "_hobResource", Asset<Resource>("HOB", "_sprite", new Sprite[3]));
            _config.StartResources.Add(new ResourceValue { Resource = _gold });
            _config.Goals.Add(new ResourceValue { Resource = _deed, Count = 1 });
            Host.RegisterScene("Map", () => { });
            Host.RegisterScene("level_2", Build);
            SceneManager.LoadScene("level_2");
        }

        private void Build()
        {
            var level = Inactive("Level");
            Add<CountryHeroesLevel>(level, "_levelConfig", _config);
            level.AddComponent<AchievementCounter>();
            level.SetActive(true);
            var popup = Inactive("Popup");
            popup.AddComponent<Animator>();
            Add<AchievementWindowsController>(Inactive("Popups"), "window", Active(Add<AchievementWindow>(popup, "_window", Inactive("P")))).gameObject.SetActive(true);
            _stars = new[] { MapLevelScene.Image(), MapLevelScene.Image(), MapLevelScene.Image() };
            (_score, _hob, _goldText, _skin) = (MapLevelScene.Text(), MapLevelScene.Text(), MapLevelScene.Text(), MapLevelScene.Text());
            var menu = Inactive("WinMenu");
            _panel = Inactive("Panel");
            _panel.transform.SetParent(menu.transform);
            _panel.AddComponent<Animator>();
            _win = Active(Add<WinMenu>(menu, "_window", _panel, "_titles", new[] { Inactive("Won"), Inactive("Late") }, "_star1", _stars[0], "_star2", _stars[1],
                "_star3", _stars[2], "_starText1", MapLevelScene.Text(), "_starText2", MapLevelScene.Text(), "_starText3", MapLevelScene.Text(), "_scoreText", _score,
                "_devScoreText", MapLevelScene.Text(), "_iconImage", MapLevelScene.Image(), "_iconGoldImage", MapLevelScene.Image(), "_hobText", _hob,
                "_goldText", _goldText, "_skinText", _skin, "_leftNote", Inactive("Note")));
        }

        private static LevelResult Result => MapLevelScene.Profile.GetLevelResult("level_2");

        [Fact]
        public void LevelWonAfter150SecondsShowsTwoStarsSavesThemAndGoesBackToTheMap()
        {
            MapLevelScene.Profile.SavePersistentResourceCount("HOB2A", 1);
            Host.RunFrames(1, 150f);
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(new ResourceValue { Resource = _deed, Count = 1 });
            Host.RunFrames(10);

            Assert.True(_panel.activeSelf);
            Assert.Equal(new[] { true, true, false }, _stars.Select(s => s.gameObject.activeSelf));
            Assert.Equal("Your score: 200", _score.text);
            Assert.Equal("Hidden objects found: 1/3", _hob.text);
            Assert.True(Result.Complete);
            Assert.Equal((2, 200), (Result.StarsCount, Result.Score));
            Assert.Contains("\"StarsCount\": 2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Player.json")));

            _win.GoToTheMap();
            Host.RunFrames(2);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData(50f, GameMode.Timed, 3, 450)]
        [InlineData(250f, GameMode.Timed, 1, 50)]
        [InlineData(350f, GameMode.Timed, 0, 0)]
        [InlineData(350f, GameMode.Free, 3, 600)]
        public void StarsAndScoreFollowTheTimeBandsAndTheBestStarsAreKept(float time, GameMode mode, int stars, int score)
        {
            MapLevelScene.Profile.GameMode = mode;
            Result.StarsCount = 2;
            Host.RunFrames(1, time);

            Assert.Equal(stars, LevelResultCalculator.CalculateStarsCount());
            _win.Show();
            Assert.Equal(stars, _stars.Count(s => s.gameObject.activeSelf));
            Assert.Equal("Your score: " + score, _score.text);
            Assert.Equal((System.Math.Max(2, stars), score), (Result.StarsCount, Result.Score));
        }

        [Fact]
        public void LootingBanksTheGoldAboveTheBestAtMost1000AndShowsGoldAndOutfits()
        {
            Host.SetField(_config, "_levelType", LevelTypes.looting);
            var skins = new List<Resource> { Asset<Resource>("Thief"), Asset<Resource>("Rich") };
            Active(Add<SkinResourceFound>(Inactive("Chest"), "resources", skins));
            MapLevelScene.Profile.SavePersistentResourceCount("Thief", 1);
            MapLevelScene.Profile.SavePersistentResourceCount("Persistent_Gold", 5);
            Result.Gold = 300;
            Host.RunFrames(1);
            var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;

            level.ModifyResourceCount(_gold, 1800);
            LevelResultCalculator.CalculateStarsCount();
            Assert.Equal((1005f, 1800), (MapLevelScene.Profile.GetPersistentResourceCount("Persistent_Gold"), Result.Gold));
            level.ModifyResourceCount(_gold, 2000);
            LevelResultCalculator.CalculateStarsCount();
            Assert.Equal((1205f, 2000), (MapLevelScene.Profile.GetPersistentResourceCount("Persistent_Gold"), Result.Gold));

            _win.Show();
            Assert.Equal(("Gold found: 2000/2000", "Outfits found: 1/2"), (_goldText.text, _skin.text));
            Assert.False(_hob.gameObject.activeSelf);
        }
    }
}
