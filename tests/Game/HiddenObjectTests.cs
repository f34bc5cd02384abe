/*
 * LevelScene holds the fixture builders shared by the level tests. Services resets the host and
 * optionally the saved profile, then adds the service components and a main camera. Lvl adds a
 * TaskManager and a level with a config, and Road, Hero and Workplace build a nav spot, workers
 * and a work site. Click simulates a mouse press at the world origin. HiddenObjectTests use these
 * to check that a find is saved under an "HOB" key, shown, counted and not rebuilt, that it is
 * ignored while paused or stopped, and what the tooltip shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.LevelScene;

namespace Tests.Game;

internal static class LevelScene
{
    private static string SavePath => Path.Combine(Application.persistentDataPath, "Player.json");
    /// <summary>
    /// IncludeFields makes System.Text.Json read public fields as well as properties when
    /// rebuilding the profile from Player.json.
    /// </summary>
    public static CountryHeroesPlayerProfile Saved() => JsonSerializer.Deserialize<CountryHeroesPlayerProfile>(File.ReadAllText(SavePath), new JsonSerializerOptions { IncludeFields = true });

    /// <summary>Engine reset, services and a main camera; the saved profile is forgotten unless kept.</summary>
    public static void Services(bool keep = false)
    {
        Host.Reset();
        // With keep set the earlier Player.json survives, so a rebuilt scene sees finds saved
        // before the reset.
        if (!keep) File.Delete(SavePath);
        var s = Inactive("Services");
        // The components are added while the object is inactive and activated together, so Unity
        // runs none of their Awake calls before all of them exist.
        foreach (var t in new[] { typeof(EventManager), typeof(ProfileManager), typeof(LocalizationManager), typeof(AudioManager), typeof(EventSystem) }) s.AddComponent(t);
        s.SetActive(true);
        // The camera at z -10 faces the origin, which lets Mouse turn world points into screen
        // points.
        new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
    }

    public static CountryHeroesLevel Lvl(params object[] config)
    {
        // The TaskManager is created before the level so it already exists when the level
        // activates.
        Active(Add<TaskManager>(Inactive("Tasks")));
        return Active(Add<CountryHeroesLevel>(Inactive("Level"), "_levelConfig", Asset<CountryHeroesLevelConfig>("Config", config)));
    }

    public static Waypoint Road()
    {
        // A "HeroesFlag" point at (10, 0) joined by an edge to a waypoint 0.3 further on; the
        // waypoint is returned as the work spot.
        var flag = Point<NavGraphPoint>("Flag", 10, 0);
        flag.tag = "HeroesFlag";
        var spot = Point<Waypoint>("Spot", 10.3f, 0);
        Edge(flag, spot);
        return spot;
    }

    public static GameObject Hero(string name)
    {
        // Heroes come back inactive with state Idle, runner speed 10 and a worker resource named
        // after them; callers activate them.
        var go = Inactive(name, 10);
        Add<LevelObject>(go, "_currentStateName", "Idle");
        Add<RunnerComponent>(go, "_speed", 10f);
        Add<WorkerComponent>(go, "_resource", Asset<WorkerResource>(name));
        return go;
    }

    public static LevelObject Workplace(string name, Waypoint spot, params LevelObjectState[] states)
    {
        var go = Inactive(name);
        Add<WorkComponent>(go, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot });
        // The first given state is the starting one, so an empty states list throws
        // IndexOutOfRangeException.
        return Add<LevelObject>(go, "_states", new List<LevelObjectState>(states), "_currentStateName", states[0].Name);
    }

    public static Sprite Spr(string name)
    {
        // A sprite with no texture that only carries a name for asserts to compare.
        var s = Sprite.Create(null, default, default);
        s.name = name;
        return s;
    }

    public static T Ui<T>(string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Ui<RectTransform> returns the RectTransform made with the object instead of adding a
        // second one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static void Mouse(Vector3 world) => Host.SetMouse(Camera.main.WorldToScreenPoint(world));

    /// <summary>
    /// A null ui means the pointer is over no UI; the button is held down for one frame, then
    /// released for one frame.
    /// </summary>
    public static void Click(GameObject ui = null)
    {
        Host.SetPointer(ui);
        Mouse(Vector3.zero);
        Host.SetMouseButton(0, true);
        Host.RunFrames(1);
        Host.SetMouseButton(0, false);
        Host.RunFrames(1);
    }
}

public class HiddenObjectTests
{
    /// <summary>
    /// The resource's single sprite is named "hob", which the find window's icon is expected to
    /// show.
    /// </summary>
    private readonly Resource _hob = Asset<Resource>("HOB", "_sprite", new[] { Spr("hob") });

    public HiddenObjectTests() => Services();

    private void Scene()
    {
        // With _numForHobs "5" and HobNum.B, a find is saved under "HOB5B".
        Lvl("_numForHobs", "5");
        var go = Inactive("Hob");
        go.AddComponent<BoxCollider2D>();
        Active(Add<HiddenObject>(go, "objectResource", _hob, "particles", HeroScene.Child(Inactive("Prefabs"), "Particles"), "num", HobNum.B));
    }

    private static int Count(string name) => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name).Length;

    [Fact]
    public void AFindIsSavedShownCountedAndNeverAppearsAgain()
    {
        Scene();
        var count = Ui<TextMeshProUGUI>("Count");
        var icon = Ui<Image>("Icon");
        var window = Ui<RectTransform>("Window");
        window.anchoredPosition = new Vector2(-200, 0);
        Add<HiddenObjectWindow>(window.gameObject, "msgKey", "UI_hob_found", "icon", icon, "msgText", Ui<TextMeshProUGUI>("Msg"), "countText", count, "speed", 1000f);
        // HOB5A is from the same level number, HOB50A from another. The window is expected to show
        // "2/3", counting only the two level-5 finds.
        HeroScene.Profile.SavePersistentResourceCount("HOB5A", 1);
        HeroScene.Profile.SavePersistentResourceCount("HOB50A", 1);
        Host.RunFrames(1);

        // The click at the world origin lands on the Hob's BoxCollider2D.
        Click();

        Assert.Equal((0, 1, 1f), (Count("Hob"), Count("Particles(Clone)"), HeroScene.Profile.GetPersistentResourceCount("HOB5B")));
        Assert.Equal(("2/3", "hob"), (count.text, icon.sprite.name));
        // The window, started at x -200 with speed 1000, is at x 0 after ten frames.
        Host.RunFrames(10);
        Assert.Equal(0, window.anchoredPosition.x, 1);

        // The saved profile is kept, so the rebuilt Hob is expected to be gone. HobCounter then
        // counts HOB5A, HOB50A and HOB5B as "3 found".
        Services(true);
        Scene();
        var counter = Ui<TextMeshProUGUI>("Counter");
        Add<HobCounter>(counter.gameObject, "resource", _hob, "postfix", " found");
        Host.RunFrames(1);
        Assert.Equal((0, "3 found"), (Count("Hob"), counter.text));
    }

    [Fact]
    public void PausedOrStoppedLevelFindsNothing()
    {
        Scene();
        var level = Object.FindObjectOfType<CountryHeroesLevel>();
        Host.RunFrames(1);
        level.Paused = true;
        Click();
        (level.Paused, level.Stopped) = (false, true);
        Click();
        Assert.Equal((1, 0f), (Count("Hob"), HeroScene.Profile.GetPersistentResourceCount("HOB5B")));
    }

    [Fact]
    public void TooltipShowsTheSavedFindsLevelOrNone()
    {
        // T, D and L are title, description and bonus level; I, B, H and F are the item, bonus,
        // head and frame icons.
        var texts = System.Array.ConvertAll(new[] { "T", "D", "L" }, Ui<TextMeshProUGUI>);
        var icons = System.Array.ConvertAll(new[] { "I", "B", "H", "F" }, Ui<Image>);
        var tip = Active(Add<HiddenObjectTooltip>(Inactive("Tip"), "frames", new[] { Spr("f0"), Spr("f1"), Spr("f2") }, "title", texts[0], "description", texts[1], "bonusLevel", texts[2],
            "itemIcon", icons[0], "bonusIcon", icons[1], "headIcon", icons[2], "frameIcon", icons[3]));
        // The description's starting text is kept as the text shown for a saved find.
        var found = texts[1].text;
        Assert.Equal((false, "A rare find that makes a hero's ability stronger."), (tip.gameObject.activeSelf, found));
        var sprites = new[] { Spr("i"), Spr("b"), Spr("h") };
        // Icon sprite names, or "-" for hidden icons, followed by the three texts.
        string Shown() => string.Join(",", System.Array.ConvertAll(icons, i => i.gameObject.activeSelf ? i.sprite?.name : "-")) + "," + string.Join(",", System.Array.ConvertAll(texts, t => t.text));

        // With no count only the bonus icon shows, using sprites[1], and the description becomes
        // "Not found yet.".
        tip.Show(Vector3.one, "Hob", sprites);
        var none = Shown();
        Assert.Equal((true, Vector3.one, "-,-,b,-,Hob,Not found yet.,"), (tip.gameObject.activeSelf, tip.transform.position, none));
        HeroScene.Profile.SavePersistentResourceCount("HOB5A", 1);
        HeroScene.Profile.SavePersistentResourceCount("HOB7C", 1);
        // The count comes from the two saved "HOB" keys. The asserts expect frame f2, all three
        // sprites and "Upgrade level 2/3", and the plain Show afterwards restores the no-finds
        // view.
        tip.Show(Vector3.one, "Coin", sprites, HeroScene.Profile.GetPersistentResourcesCount("HOB"));
        Assert.Equal("i,b,h,f2,Coin," + found + ",Upgrade level 2/3", Shown());
        tip.Show(Vector3.one, "Hob", sprites);
        Assert.Equal(none, Shown());
    }
}
