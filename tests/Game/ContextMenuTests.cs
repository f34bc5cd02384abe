/*
 * HeroScene gathers the builders the game tests share. Build resets the harness, removes the saved
 * Player profile file, and creates the services, main camera, task manager and level. Click drives
 * one mouse click over two frames. ContextMenuTests right-clicks a broken bridge through the
 * context menu. It checks queueing, cancelling, resource shortage, blocked paths, and clicks
 * swallowed by roofs, tutorial restrictions and fog, through events, played sounds, tooltip text
 * and trigger handler stops.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using Level;
using Level.ContextMenu;
using Level.Tutorial;
using Profile;
using TMPro;
using UnityEngine;
using Xunit;
using static ModelScene;

namespace Tests.Game;

internal static class HeroScene
{
    public static AudioData Sound(string name) => Asset<AudioData>(name, "_clip", AudioClip.Create(name, 1, 1, 1, false));

    /// <summary>
    /// Clips recorded on the AudioManager's own AudioSource, in play order.
    /// </summary>
    public static List<AudioClip> Played() => Object.FindObjectOfType<AudioManager>().GetComponent<AudioSource>().Played.Select(p => p.Clip).ToList();

    public static CountryHeroesPlayerProfile Profile => ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

    /// <summary>
    /// An empty sprite, used only as an identity in Same and Contains checks.
    /// </summary>
    public static Sprite Sprite() => UnityEngine.Sprite.Create(null, default, default);

    public static GameObject Child(GameObject parent, string name = "Child")
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    public static CountryHeroesLevel Build(CountryHeroesLevelConfig config, params ResourceValue[] start)
    {
        Host.Reset();
        // Deleted before any ProfileManager exists, so the profile a test reads starts without
        // results from an earlier test's save.
        File.Delete(Path.Combine(Application.persistentDataPath, "Player.json"));
        var services = Inactive("Services");
        Add<EventManager>(services);
        Add<ProfileManager>(services);
        Add<LocalizationManager>(services);
        // The four services share one inactive object, which this call activates once all of them
        // are added.
        Active(Add<AudioManager>(services));
        // Tagged MainCamera so that Camera.main in Click finds it, and placed at z -10 so the
        // scene lies in front of it.
        var camera = Inactive("Camera");
        (camera.tag, camera.transform.position) = ("MainCamera", new Vector3(0f, 0f, -10f));
        Active(Add<Camera>(camera));
        Active(Add<TaskManager>(Inactive("Tasks")));
        // Start resources are written into the config before the level becomes active.
        return Active(Add<CountryHeroesLevel>(Inactive("Level"), "_levelConfig", Set(config, "_startResources", start.ToList())));
    }

    public static WorkerComponent Hero(WorkerResource resource)
    {
        var hero = Inactive("Robin");
        Add<LevelObject>(hero, "_currentStateName", "Idle");
        Add<RunnerComponent>(hero, "_speed", 3f);
        return Active(Add<WorkerComponent>(hero, "_resource", resource));
    }

    public static GameObject Collider(string name, string tag, float x, float y, int layer = 2)
    {
        var go = Inactive(name, x, y);
        (go.tag, go.layer) = (tag, layer);
        return Active(Add<BoxCollider2D>(go)).gameObject;
    }

    public static void Click(Component target, int button)
    {
        Host.SetPointer(target.gameObject);
        // The mouse is placed at the target's screen position, so world hit tests and UI hover
        // both see it.
        Host.SetMouse(Camera.main.WorldToScreenPoint(target.transform.position));
        Host.SetMouseButton(button, true);
        // The button is pressed for one frame and released the next, so every click costs two
        // frames.
        Host.RunFrames(1);
        Host.SetMouseButton(button, false);
        Host.RunFrames(1);
    }

    public static TextMeshProUGUI Tooltip()
    {
        var go = Inactive("Tooltip");
        // Returns the text component the tooltip writes into, not the tooltip component.
        return Active(Add<Tooltip>(go, "_text", Add<TextMeshProUGUI>(go))).GetComponent<TextMeshProUGUI>();
    }
}

public class ContextMenuTests
{
    Resource _wood = Asset<Resource>("Wood");
    WorkerResource _heroes = Asset<WorkerResource>("Hero");
    Task _repair;
    CountryHeroesLevel _level;
    NavGraphEdge _road;
    WorkerComponent _hero;
    LevelObject _bridge;
    WorkComponent _work;
    AudioData _fail = HeroScene.Sound("Fail"), _click = HeroScene.Sound("Click");
    TextMeshProUGUI _tip;
    GameObject _marker, _fog;
    TutorialUI _tutorial;
    List<string> _events = new();
    List<ITriggerHandler> _stops = new();

    public ContextMenuTests()
    {
        _repair = Asset<Task>("Repair", "_costs", new List<TaskCost> { Cost(_wood, 2), Cost(_heroes, 1) }, "_workTime", 1f, "_state", "Fixed");
        _level = HeroScene.Build(Asset<CountryHeroesLevelConfig>("Config"), new ResourceValue { Resource = _wood, Count = 5 });
        var basePoint = Point<NavGraphPoint>("Base", 0f, 0f);
        var spot = Point<Waypoint>("Spot", 3f, 0f);
        (basePoint.tag, _road, _hero, _marker) = ("Base", Edge(basePoint, spot), HeroScene.Hero(_heroes), new GameObject("Marker"));
        // Base was tagged above to match the menu's _baseTag. This Yard edge leads away from the
        // bridge.
        Edge(basePoint, Point<NavGraphPoint>("Yard", -3f, 0f));
        var bridge = Inactive("Bridge", 3f, 1f);
        Add<BoxCollider2D>(bridge);
        _bridge = Add<LevelObject>(bridge, "_states", new List<LevelObjectState> { State("Broken", _repair), State("Fixed") }, "_currentStateName", "Broken");
        _work = Active(Add<WorkComponent>(bridge, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot }));
        (_fog, _tip) = (HeroScene.Collider("Fog", "Fog", 100f, 0f), HeroScene.Tooltip());
        Active(Add<BlockedPathDrawer>(Inactive("Drawer"), "_marker", _marker));
        Active(Add<ContextMenu>(Inactive("Menu"), "_baseTag", "Base", "TaskUnavailableSound", _fail, "_levelObjectClick", _click));
        EventManager.Instance.AddEventListener<ContextMenuEvent>(e => _events.Add("Menu " + e.Target.name));
        // Target may be null, and ?. then logs an empty name.
        EventManager.Instance.AddEventListener<NoResourceEvent>(e => _events.Add(e.EventSubtype + " " + e.Target?.name));
        // Every trigger handler event is collected, whatever its subtype.
        EventManager.Instance.AddEventListener<TriggerHandlerEvent>(e => _stops.Add(e.Target));
    }

    /// <summary>The tutorial UI with the level config's steps, then the first frame.</summary>
    void Start(params Tutorial[] steps)
    {
        // Steps are added to the config before TutorialUI starts.
        _level.LevelConfig.Tutorials.AddRange(steps);
        _tutorial = Active(Add<TutorialUI>(Inactive("Tutorial"), "_window", new GameObject("Window").AddComponent<RectTransform>(), "_arrows", new RectTransform[0],
            "_closeButton", new GameObject(), "_arrowGoodDeeds1", new GameObject(), "_arrowGoodDeeds2", new GameObject(), "_arrowAbil1", new GameObject()));
        Host.RunFrames(1);
    }

    /// <summary>
    /// Every step gets a text key and an empty tag collection before its own settings are applied.
    /// </summary>
    static Tutorial Step(params object[] settings) => Set(Set(new Tutorial(), "_text", "no_path", "_tagCollection", new TagCollection()), settings);

    void RightClick() => HeroScene.Click(_bridge, 1);

    static ITriggerHandler Listen(BaseTrigger trigger)
    {
        var handler = trigger.GetHandler();
        handler.Start();
        return handler;
    }

    [Fact]
    public void AffordableTaskIsQueuedAndDone()
    {
        Start();
        RightClick();
        Assert.Equal((_repair, _click.Clip), (_work.CurrentTask.Task, HeroScene.Played().Single()));
        // Wood drops from 5 to 3 and the bridge is fixed.
        Host.RunFrames(150);
        Assert.Equal(("Fixed", 3), (_bridge.CurrentStateName, _level.GetResourceCount(_wood)));
    }

    [Fact]
    public void QueuedTaskIsCancelledUnlessTutorialForbids()
    {
        Start(Step("noCancelable", true), Step("_trigger", Asset<TutorialTrigger>("Closed", "_eventType", TutorialEventType.Hide)));
        RightClick();
        // This second click would cancel the task, but the current step sets noCancelable, so the
        // task stays.
        RightClick();
        Assert.NotNull(_work.CurrentTask);
        _tutorial.HideTutorial();
        RightClick();
        // Once the tutorial is hidden, the third click cancels the task and the 2 wood come back.
        Assert.Equal((null, 5), (_work.CurrentTask, _level.GetResourceCount(_wood)));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void ShortResourcesRaiseEventsAndTooltip(bool heroBusy)
    {
        Start();
        var fits = Listen(Asset<ContextMenuTrigger>("T", "_task", _repair, "_eventType", ContextMenuEventType.NO_RESOURCE));
        Listen(Asset<ContextMenuTrigger>("Other", "_task", Asset<Task>("Other"), "_eventType", ContextMenuEventType.NO_RESOURCE));
        // Wood is set to 1, short of the 2 the repair costs.
        _level.ModifyResourceCount(_wood, 1);
        if (heroBusy)
        {
            // A hero outside Idle is not counted, so heroes are short too.
            _hero.GetComponent<LevelObject>().CurrentStateName = "Porridge";
        }
        RightClick();

        // No task is queued and the fail sound plays. Only the trigger watching this task stops,
        // not the one watching "Other".
        Assert.Equal((null, _fail.Clip, fits), (_work.CurrentTask, HeroScene.Played().Single(), _stops.Single()));
        // STOP_BLINK arrives with no target, hence the empty name. Each short resource then gets
        // its own menu event and its own NO_RESOURCE event.
        Assert.Equal("STOP_BLINK ,Menu Repair,NO_RESOURCE Wood" + (heroBusy ? ",Menu Repair,NO_RESOURCE Hero" : ""), string.Join(",", _events));
        // With wood short alone, the tooltip lists counts against costs; a hero shortage replaces
        // that list with its own message.
        Assert.Equal(heroBusy ? "Not enough heroes!" : "\n 1/2\n 1/1", _tip.text);
    }

    [Fact]
    public void NoPathShowsBlockedPath()
    {
        Start();
        var handler = Listen(Asset<BlockedPathTrigger>("T"));
        // Closing the road cuts the spot off, because the Yard edge leads elsewhere.
        _road.Closed = true;
        RightClick();

        Assert.Equal((null, _fail.Clip, "There is no way there!", true), (_work.CurrentTask, HeroScene.Played().Single(), _tip.text, _marker.activeSelf));
        // The marker is placed at the unreachable spot, (3,0).
        Assert.Equal((new Vector3(3f, 0f, 0f), handler), (_marker.transform.position, _stops.Single()));
    }

    [Fact]
    public void RoofAndRestrictionsSwallowClickFogExplains()
    {
        Start(Step("_restrictedTasks", new[] { Asset<Task>("Other") }));
        RightClick();
        _tutorial.HideTutorial();
        var roof = HeroScene.Collider("Roof", "Roof", 3f, 1f);
        RightClick();
        roof.SetActive(false);
        _level.LevelConfig.RestrictedTasks.Add(_repair);
        RightClick();
        // None of the three clicks queued a task, played a sound or showed the tooltip. They were
        // made under the restricting tutorial step, under the roof collider over the bridge, and
        // with repair on the level's restricted list.
        Assert.Equal((null, 0, false), (_work.CurrentTask, HeroScene.Played().Count, _tip.gameObject.activeSelf));
        // The fog collider, placed far off at x 100 in the constructor, now covers the bridge, so
        // the click explains instead of acting.
        _fog.transform.position = _bridge.transform.position;
        RightClick();
        Assert.Equal("Clear the fog first.", _tip.text);
    }
}
