/*
 * Plays a level scene through to a win and checks WinMenu and LevelResultCalculator. Stars and
 * score follow the config's time bands, the best result is kept in the profile and written to
 * Player.json, looting levels bank gold, and the menu can return to the map. UiScene provides the
 * shared setup. Each constructor resets the engine, starts the cross-scene services, registers a
 * builder for level_2 and loads that scene, so the level exists before any frame runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.Resources;
using Level;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.UiScene;

namespace Tests.Game;

// A fresh engine, a new profile and the services that outlive scenes.
internal static class UiScene
{
    /// <summary>
    /// Deletes the saved profile file so every run begins with a new profile. The services are
    /// added while their object is inactive and then activated together.
    /// </summary>
    public static void Services()
    {
        Host.Reset();
        File.Delete(Path.Combine(Application.persistentDataPath, "Player.json"));
        var s = Inactive("Services");
        s.AddComponent<EventManager>(); s.AddComponent<ProfileManager>(); s.AddComponent<SceneSwitcher>(); s.AddComponent<LocalizationManager>();
        s.SetActive(true);
    }

    public static TextMeshProUGUI Txt() => new GameObject("Text").AddComponent<TextMeshProUGUI>();

    public static Image Img() => new GameObject("Image").AddComponent<Image>();

    /// <summary>
    /// Calls make once per item, giving n separate objects rather than one shared instance.
    /// </summary>
    public static T[] Many<T>(int n, System.Func<T> make) => Enumerable.Range(0, n).Select(i => make()).ToArray();
}

public class WinMenuTests
{
    private readonly Resource _gold, _deed;
    private readonly CountryHeroesLevelConfig _config;
    private Image[] _stars;
    private TextMeshProUGUI[] _t;
    private GameObject _panel;
    private WinMenu _win;

    public WinMenuTests()
    {
        Services();
        (_gold, _deed) = (Asset<Resource>("Gold"), Asset<Resource>("Deed"));
        // Sets star thresholds of 100, 200 and 300 seconds and a gold target of 2000, and gives
        // the HOB resource three empty sprites.
        _config = Asset<CountryHeroesLevelConfig>("Config", "_levelNum", "2", "_numForHobs", "2", "_threeStarsTime", 100f, "_twoStarsTime", 200f,
            "_oneStarTime", 300f, "_goldOnLevel", 2000, "_hobResource", Asset<Resource>("HOB", "_sprite", new Sprite[3]));
        _config.StartResources.Add(new ResourceValue { Resource = _gold });
        _config.Goals.Add(new ResourceValue { Resource = _deed, Count = 1 });
        // The map scene is empty; it only has to exist so that GoToTheMap has a scene to switch
        // to.
        Host.RegisterScene("Map", () => { });
        Host.RegisterScene("level_2", Build);
        SceneManager.LoadScene("level_2");
    }

    /// <summary>
    /// Builds level_2: first the level with its config and achievement counter, then the
    /// achievement popups, then the win menu, whose Panel child is the window it shows.
    /// </summary>
    private void Build()
    {
        var level = Inactive("Level");
        Add<CountryHeroesLevel>(level, "_levelConfig", _config);
        level.AddComponent<AchievementCounter>();
        level.SetActive(true);
        Active(Add<AchievementWindowsController>(Inactive("Popups"), "window", Active(Add<AchievementWindow>(Inactive("Popup"), "_window", Inactive("P")))));
        (_stars, _t, _panel) = (Many(3, Img), Many(9, Txt), Inactive("Panel"));
        var menu = Inactive("WinMenu");
        _panel.transform.SetParent(menu.transform);
        _panel.AddComponent<Animator>();
        _win = Active(Add<WinMenu>(menu, "_window", _panel, "_titles", new[] { Inactive("Won"), Inactive("Late") }, "_star1", _stars[0], "_star2", _stars[1],
            "_star3", _stars[2], "_starText1", _t[0], "_starText2", _t[1], "_starText3", _t[2], "_scoreText", _t[3], "_devScoreText", _t[4],
            "_iconImage", Img(), "_iconGoldImage", Img(), "_hobText", _t[5], "_goldText", _t[6], "_skinText", _t[7]));
    }

    /// <summary>
    /// Reads the result stored in the profile, so the asserts check what was saved rather than what
    /// the menu displays.
    /// </summary>
    private static LevelResult Result => HeroScene.Profile.GetLevelResult("level_2");

    [Fact]
    public void WonAfter150sShowsTwoStarsSavesAndGoesToTheMap()
    {
        // One 150-second frame places the win between the three-star and two-star times.
        Host.RunFrames(1, 150f);
        CountryHeroesLevel.Instance.ModifyResourceCount(new ResourceValue { Resource = _deed, Count = 1 });
        Host.RunFrames(10);

        // Collecting the single goal deed wins the level, and the menu shows two of the three
        // stars and opens its panel.
        Assert.Equal(new[] { true, true, false, true }, _stars.Select(s => s.gameObject.activeSelf).Append(_panel.activeSelf));
        Assert.Equal(("Your score: 200", "Hidden objects found: 0/3"), (_t[3].text, _t[5].text));
        Assert.Equal((true, 2, 200), (Result.Complete, Result.StarsCount, Result.Score));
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
    public void StarsAndScoreFollowTimeBandsBestStarsKept(float time, GameMode mode, int stars, int score)
    {
        (HeroScene.Profile.GameMode, Result.StarsCount, Result.Score) = (mode, 2, 100);
        // The stored best of 2 stars and 100 points is set first, so each row shows whether the
        // new result replaces it.
        Host.RunFrames(1, time);

        Assert.Equal(stars, LevelResultCalculator.CalculateStarsCount());
        _win.Show();
        Assert.Equal((stars, "Your score: " + score), (_stars.Count(s => s.gameObject.activeSelf), _t[3].text));
        // The profile keeps the higher stars and the higher score. At 50 s the 3 stars and 450
        // points both beat the old best, while at 350 s the 0 and 0 leave 2 and 100 in place.
        Assert.Equal((System.Math.Max(2, stars), System.Math.Max(100, score)), (Result.StarsCount, Result.Score));
    }

    [Fact]
    public void LootingBanksGoldAboveBestUpTo1000AndShowsFinds()
    {
        Host.SetField(_config, "_levelType", LevelTypes.looting);
        Active(Add<SkinResourceFound>(Inactive("Chest"), "resources", new List<Resource> { Asset<Resource>("Thief"), Asset<Resource>("Rich") }));
        HeroScene.Profile.SavePersistentResourceCount("Thief", 1);
        HeroScene.Profile.SavePersistentResourceCount("Persistent_Gold", 5);
        Result.Gold = 300;
        Host.RunFrames(1);

        // With a stored best of 300 and 5 gold already banked, the first round banks the 1800 −
        // 300 = 1500 gain capped at 1000, giving 1005. The best is now 2000, so the second round
        // banks only 200 more, giving 1205.
        foreach (var (gold, banked) in new[] { (1800, 1005f), (2000, 1205f) })
        {
            CountryHeroesLevel.Instance.ModifyResourceCount(_gold, gold);
            LevelResultCalculator.CalculateStarsCount();
            Assert.Equal((banked, gold), (HeroScene.Profile.GetPersistentResourceCount("Persistent_Gold"), Result.Gold));
        }
        _win.Show();
        // A looting level reports gold and outfit finds, and one of the two outfit resources was
        // saved beforehand. The hidden-object line stays hidden.
        Assert.Equal(("Gold found: 2000/2000", "Outfits found: 1/2", false), (_t[6].text, _t[7].text, _t[5].gameObject.activeSelf));
    }
}
