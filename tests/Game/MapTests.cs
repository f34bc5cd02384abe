/*
 * Tests the level map by rebuilding the "Map" scene on every load: two level buttons with configs
 * and star sprites, a shared tooltip, and a hidden-object icon under level 2's button. The
 * constructor loads Map once, so the fields are set before each test. Tests change level results
 * or saved "HOB" counts, reload, and check unlocking, star sprites, tooltip texts and hide delay,
 * fog objects and menu scene loads.
 */
using System.Linq;
using Belmera.Game.Resources;
using Belmera.Utils;
using Level;
using Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.UiScene;

namespace Tests.Game;

public class MapTests
{
    /// <summary>
    /// Four sprites used both as the 0–3 star images and as the HOB resource's sprites.
    /// </summary>
    private readonly Sprite[] _stars;
    private Button[] _buttons;
    private GameObject _tooltip, _icon;
    private Map.Map _map;
    private TMPro.TextMeshProUGUI[] _t;

    public MapTests()
    {
        Services();
        _stars = Many(4, () => Sprite.Create(null, default, default));
        Host.RegisterScene("Meta", () => { });
        Host.RegisterScene("Map", BuildMap);
        Load();
    }

    private void BuildMap()
    {
        // Level 1 carries 2000 gold for its tooltip; level 2 carries hob number "2" and a
        // developers' score of 50.
        var configs = new[]
        {
            Asset<CountryHeroesLevelConfig>("One", "_levelNum", "1", "_goldOnLevel", 2000),
            Asset<CountryHeroesLevelConfig>("Two", "_levelNum", "2", "_numForHobs", "2", "_bestScore", 50, "_hobResource", Asset<Resource>("HOB", "_sprite", _stars))
        };
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        (_tooltip, _icon, _t) = (Inactive("Tooltip"), Inactive("Icon"), Many(5, Txt));
        _tooltip.AddComponent<RectTransform>().SetParent(new GameObject("Canvas").AddComponent<RectTransform>());
        var tooltip = Active(Add<LevelButtonTooltip>(_tooltip, "lvlName", _t[0], "setting", _t[1], "score", _t[2], "devScore", _t[3], "hobs", _t[4]));
        _icon.AddComponent<Image>();
        _icon.AddComponent<HiddenObjectIcon>();
        _buttons = new[] { "level_1", "level_2" }.Select((scene, i) =>
        {
            var go = Inactive(scene);
            go.AddComponent<Image>();
            // The hidden-object icon is parented only under level 2's button.
            if (i == 1) _icon.transform.SetParent(go.transform);
            // Both buttons name level_1 as their unlock level, yet level 1's own button is
            // asserted interactable before anything is complete.
            Add<LevelButton>(go, "levelScene", Set(new SceneField(), "_sceneName", scene), "_activeAfterLevel", "level_1", "levelConfig", configs[i],
                "levelButtonTooltip", tooltip, "_stars0Sprite", _stars[0], "_stars1Sprite", _stars[1], "_stars2Sprite", _stars[2], "_stars3Sprite", _stars[3]);
            return Active(go.GetComponent<Button>());
        }).ToArray();
        _map = Active(Add<Map.Map>(Inactive("Map"), "_levelButtons", _buttons.Select(b => b.GetComponent<LevelButton>()).ToList()));
    }

    /// <summary>
    /// One frame after loading is enough for the button and icon checks.
    /// </summary>
    private static void Load()
    {
        SceneManager.LoadScene("Map");
        Host.RunFrames(1);
    }

    private static LevelResult Result(int level) => HeroScene.Profile.GetLevelResult("level_" + level);

    [Fact]
    public void ButtonUnlocksAfterItsLevelAndShowsItsStars()
    {
        Assert.Equal(new[] { true, false }, _buttons.Select(b => b.interactable));
        (Result(1).Complete, Result(1).StarsCount) = (true, 2);
        // With all three level-2 finds (A, B, C) saved, the icon is expected hidden. Level 1's two
        // stars pick _stars[2].
        HeroScene.Profile.SavePersistentResourceCount("HOB2ABC", 3);
        Load();
        Assert.Equal(new[] { true, true, false }, _buttons.Select(b => b.interactable).Append(_icon.activeSelf));
        Assert.Same(_stars[2], _buttons[0].image.sprite);
    }

    [Fact]
    public void TooltipShowsLevelScoresAndFindsAndHidesLate()
    {
        (Result(1).Gold, Result(2).Score) = (300, 120);
        // A single "HOB2A" key is saved, and the tooltip is expected to report "2/3" from its
        // count of 2.
        HeroScene.Profile.SavePersistentResourceCount("HOB2A", 2);
        Load();
        Assert.True(_icon.activeSelf);

        Host.SetPointer(_buttons[1].gameObject);
        Host.RunFrames(1);
        Assert.Equal(new[] { "Level 2", "Sherwood Forest", "Your score: 120", "Developers' score: 50", "Hidden objects found: 2/3" }, _t.Select(t => t.text));
        Host.SetPointer(_buttons[0].gameObject);
        Host.RunFrames(1);
        Assert.Equal(("Level 1", "Gold found: 300/2000"), (_t[0].text, _t[4].text));

        // Once the pointer leaves, the tooltip is still shown after 20 frames and gone by 30.
        Host.SetPointer(null);
        Host.RunFrames(20);
        Assert.True(_tooltip.activeSelf);
        Host.RunFrames(10);
        Assert.False(_tooltip.activeSelf);
    }

    [Fact]
    public void FogFollowsItsLevel()
    {
        // The blocker fog shows while level_1 is incomplete and the other fog shows only after it.
        var fogs = new[] { true, false }.Select(b => Active(Add<FogLevelCheck>(Inactive("Fog"), "_activeAfterLevel", "level_1", "isBlocker", b)).gameObject).ToArray();
        Host.RunFrames(1);
        Assert.Equal(new[] { true, false }, fogs.Select(f => f.activeSelf));

        Result(1).Complete = true;
        // The fogs are only expected to update after the map is disabled and enabled again.
        _map.gameObject.SetActive(false);
        _map.gameObject.SetActive(true);
        Assert.Equal(new[] { false, true }, fogs.Select(f => f.activeSelf));
    }

    [Fact]
    public void MenuButtonsLoadTheirScenes()
    {
        var menu = new GameObject("Menu").AddComponent<MetaMenuUI>();
        // The scene names are checked straight after each call, with no frames run.
        menu.gameObject.AddComponent<MetaLoader>().LoadMeta();
        Assert.Equal("Meta", SceneManager.GetActiveScene().name);
        menu.LoadMapScene();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }
}
