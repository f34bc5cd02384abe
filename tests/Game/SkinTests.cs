/*
 * Tests the wardrobe that picks a hero skin, and the scripts that grant skin resources. The first
 * fixture sets up a profile that owns one Thief resource and has saved robin = THIEF and flag =
 * RICH. Its Wardrobe helper builds three toggles in one group, standard, thief and rich, then
 * activates the wardrobe and runs a frame. Tests read the display, click toggles, and compare the
 * skins from Saved() against the expected result. The second fixture grants skins from a level
 * object's state change and from a finished meta task. It checks that each grant happens only
 * once.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.LevelScene;

namespace Tests.Game;

public class SkinWardrobeTests
{
    /// <summary>
    /// Both resources are persistent, but only Thief gets a count in the constructor, so Rich
    /// counts as not owned and its toggle stays locked.
    /// </summary>
    private readonly Resource _thief = Asset<Resource>("Thief", "_persistent", true), _rich = Asset<Resource>("Rich", "_persistent", true);
    private readonly List<Toggle> _toggles = new List<Toggle>();
    private readonly SpriteRenderer _unit;
    private readonly TextMeshProUGUI _hint;

    public SkinWardrobeTests()
    {
        Services();
        HeroScene.Profile.SavePersistentResourceCount("Thief", 1);
        // robin picks the wardrobe's starting selection; flag lets the same test check the flag
        // display scripts.
        HeroScene.Profile.Skins = new Skins { robin = SkinType.THIEF, flag = SkinType.RICH };
        _unit = new GameObject("Unit").AddComponent<SpriteRenderer>();
        // Captured so a click on a locked toggle can be checked by the tooltip text it shows.
        _hint = HeroScene.Tooltip();
    }

    /// <summary>A wardrobe with standard, thief (owned) and rich toggles in a group.</summary>
    private void Wardrobe(SpriteRenderer bed = null, GameObject dish = null)
    {
        // Passing a bed switches both the sets and the wardrobe to their Whitey types and adds the
        // bed and dish fields.
        var whitey = bed != null;
        // The root stays inactive while fields are set; it is activated only once the wardrobe is
        // fully configured.
        var root = Inactive("Wardrobe");
        var group = root.AddComponent<ToggleGroup>();
        Add<LocalizationKeyTooltip>(root, "key", "ROBIN");
        // This order fixes toggle indexes 0, 1 and 2 used by every assertion. Standard has no
        // resource and is expected to be always selectable.
        foreach (var (skin, resource) in new[] { (SkinType.STANDART, null), (SkinType.THIEF, _thief), (SkinType.RICH, _rich) })
        {
            var t = Ui<Image>(skin.ToString()).gameObject;
            t.transform.SetParent(root.transform);
            _toggles.Add(t.AddComponent<Toggle>());
            _toggles[^1].group = group;
            // Each sprite is named after its skin, so assertions read the chosen skin from the
            // unit's sprite name.
            var set = Set((ClothesSet)t.AddComponent(whitey ? typeof(WhiteySet) : typeof(ClothesSet)), "skinType", skin, "sprite", Spr(skin + ""), "resource", resource);
            // skin > 0 compares the enum's underlying value; the test expects the dish to show for
            // THIEF and to hide for STANDART.
            if (whitey) Set(set, "spriteDogBed", Spr("bed" + skin), "dish", skin > 0);
        }
        // The hero type decides which saved skin the wardrobe reads and writes: robin for ROBIN,
        // whitey for WHITHEY.
        var wardrobe = Set((Wardrobe)root.AddComponent(whitey ? typeof(WardrobeWhitey) : typeof(Wardrobe)), "hero", whitey ? HeroSkinType.WHITHEY : HeroSkinType.ROBIN, "unit", _unit);
        if (whitey) Set(wardrobe, "dogBed", bed, "dish", dish);
        wardrobe.gameObject.SetActive(true);
        Host.RunFrames(1);
    }

    [Fact]
    public void TheSavedSkinIsShownAndAChosenOneSaved()
    {
        var flags = new[] { new GameObject("S"), new GameObject("T"), new GameObject("R") };
        Active(Add<ChangeFlagSkin>(Inactive("Flag"), "standartSkin", flags[0], "thiefSkin", flags[1], "richSkin", flags[2]));
        var icon = Ui<Image>("Icon");
        Add<ChangeFlagSkinUI>(icon.gameObject, "richSkin", Spr("r"));
        var mesh = new GameObject("M").AddComponent<MeshRenderer>();
        var shared = mesh.sharedMaterial = new Material(Shader.Find("Lit"));
        var thief = new Texture2D(1, 1);
        Active(Add<ChangeTexture3D>(Inactive("Robin"), "hero", HeroSkinType.ROBIN, "thiefTexture", thief, "meshRenderers", new List<MeshRenderer> { mesh }, "skinnedMeshRenderers", new List<SkinnedMeshRenderer>()));
        Wardrobe();
        // The saved flag skin RICH is expected to show only the rich flag object and set the rich
        // sprite on the icon.
        Assert.Equal(("r", false, false, true), (icon.sprite.name, flags[0].activeSelf, flags[1].activeSelf, flags[2].activeSelf));
        var m = mesh.sharedMaterial;
        // The thief texture must go on a new material instance as base and emission map, with
        // emission enabled. The original shared material must keep no base map.
        Assert.Equal((thief, thief, true, null), (m.GetTexture("_BaseMap"), m.GetTexture("_EmissionMap"), m.IsKeywordEnabled("_EMISSION"), shared.GetTexture("_BaseMap")));
        Assert.Equal(new[] { false, true, false }, _toggles.ConvertAll(t => t.isOn));
        // Rich is not owned, so its toggle is expected to be neither interactable nor visibly
        // imaged.
        Assert.Equal(new[] { true, true, false }, _toggles.ConvertAll(t => t.interactable && t.GetComponent<Image>().enabled));
        Assert.Equal("THIEF", _unit.sprite.name);

        // Clicking the locked rich toggle opens the tooltip with the text for the wardrobe's ROBIN
        // key instead of selecting it.
        Click(_toggles[2].gameObject);
        Assert.Equal(("Robin", true), (_hint.text, Tooltip.Instance.gameObject.activeSelf));
        Click(_toggles[0].gameObject);

        // Choosing standard changes the unit sprite and closes the tooltip.
        Assert.Equal(("STANDART", false), (_unit.sprite.name, Tooltip.Instance.gameObject.activeSelf));
        // Only robin changes back to its default; the saved flag skin stays RICH.
        Assert.Equal(new Skins { flag = SkinType.RICH }, Saved().Skins);
    }

    [Fact]
    public void WhiteysOutfitAlsoSetsBedAndDish()
    {
        // Only whitey is saved, so the Whitey wardrobe starts on THIEF.
        HeroScene.Profile.Skins = new Skins { whitey = SkinType.THIEF };
        var bed = new GameObject("Bed").AddComponent<SpriteRenderer>();
        var dish = new GameObject("Dish");
        Wardrobe(bed, dish);
        Assert.Equal(("THIEF", "bedTHIEF", true), (_unit.sprite.name, bed.sprite.name, dish.activeSelf));
        Click(_toggles[0].gameObject);
        Assert.Equal(("STANDART", "bedSTANDART", false), (_unit.sprite.name, bed.sprite.name, dish.activeSelf));
        // An empty Skins means whitey was saved back to its default value.
        Assert.Equal(new Skins(), Saved().Skins);
    }
}

public class SkinFoundTests
{
    public SkinFoundTests() => Services();

    [Fact]
    public void FoundStateGrantsNewSkinsOnceWithNotice()
    {
        // The sword has two sprites; after the grant the notice is expected to show the second
        // one.
        var sword = Asset<Resource>("Sword", "_persistent", true, "_sprite", new[] { Spr("s0"), Spr("s1") });
        var hat = Asset<Resource>("Hat", "_persistent", true);
        // Hat is already owned, so the later grant is expected to add only Sword.
        HeroScene.Profile.SavePersistentResourceCount("Hat", 1);
        var icon = Active(Add<SwordResourceIcon>(Inactive("SwordIcon"), "resouce", sword)).gameObject;
        var notice = Ui<Image>("NoticeIcon");
        var window = Ui<RectTransform>("Notice");
        // The window starts 200 to the right; at speed 1000 it is expected to have slid to x = 0
        // within 10 frames.
        window.anchoredPosition = new Vector2(200, 0);
        Add<SkinWindow>(window.gameObject, "msgKey", "UI_skin_win_window", "icon", notice, "msgText", Ui<TextMeshProUGUI>("Msg"), "speed", 1000f, "skinResources", new List<Resource> { sword });
        var chest = Inactive("Chest");
        var lo = Add<LevelObject>(chest, "_currentStateName", "Closed");
        Active(Add<SkinResourceFound>(chest, "resources", new List<Resource> { hat, sword }, "stateFound", "Open"));
        var added = new List<string>();
        EventManager.Instance.AddEventListener<ResourceValueEvent>(e => added.Add(e.EventSubtype + " " + e.Target.Resource.name));
        Host.RunFrames(1);
        // The sword icon stays hidden while no sword is owned.
        Assert.False(icon.activeSelf);

        // Entering Open twice must grant once, giving a single ResourceAdded event and a saved
        // count of 1.
        foreach (var state in new[] { "Open", "Closed", "Open" }) lo.CurrentStateName = state;

        Assert.Equal(new[] { "ResourceAdded Sword" }, added);
        Assert.Equal((1f, true, "s1"), (Saved().GetPersistentResourceCount("Sword"), icon.activeSelf, notice.sprite.name));
        Host.RunFrames(10);
        Assert.Equal(0, window.anchoredPosition.x, 1);
    }

    [Fact]
    public void MetaObjectGrantsItsLevelsResourceOnce()
    {
        var meta7 = Asset<Resource>("meta7");
        // With level number 7 the test expects meta7, not meta3, to be the resource granted.
        var level = Lvl("_levelNum", "7");
        var spot = Road();
        Hero("Robin").SetActive(true);
        var collect = Asset<Task>("Collect", "_workTime", 0.1f, "_state", "AddResource");
        var chest = Workplace("Meta", spot, State("Hidden", collect), State("AddResource"));
        Active(Add<MetaObject>(chest.gameObject, "resourceName", "meta", "metaResources", new List<Resource> { Asset<Resource>("meta3"), meta7 }));
        Host.RunFrames(1);

        TaskManager.Instance.AddTask(chest, collect);
        Host.RunFrames(20);

        // The chest is expected to destroy itself once the collect task completes.
        Assert.True(chest == null);
        Assert.Equal(1, level.GetResourceCount(meta7));
        // A second MetaObject for an already granted resource is expected to destroy itself on its
        // first frame.
        var again = Active(Add<MetaObject>(Inactive("Again"), "resourceName", "meta", "metaResources", new List<Resource> { meta7 }));
        Host.RunFrames(1);
        Assert.True(again == null);
    }
}
