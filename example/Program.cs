// The start (the host's part): builds a map scene and a level scene from the game's own classes as scene files
// would (objects inactive, fields set by name, then activated), plays frames, clicks, and prints what the game did.
// The art is blank: every sprite is a 1x1 placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Level;
using Level.Dialogs;
using Level.Tutorial;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameLevel = Belmera.Game.Level.Level;

public static class Program
{
    /// <summary>
    /// The config, its goal resource and the chest task are made in Main before any scene loads,
    /// then read by BuildMap and BuildLevel, which run only when their scene is loaded, so they
    /// must be set first.
    /// </summary>
    private static CountryHeroesLevelConfig _config;
    private static Resource _meta;
    private static Task _openChest;
    // What the host keeps of the scenes it builds, to click on and to read.
    private static LevelButton _levelButton;
    private static LevelButtonTooltip _tooltip;
    private static GameObject _dialogWindow, _lastButton, _toMap, _chest, _hero;
    private static Image[] _stars;
    private static TextMeshProUGUI[] _winTexts;

    /// <summary>
    /// Takes name/value pairs and writes each named field on target through the host, in order,
    /// then returns target for chaining. An odd count fails with an index error on the last name,
    /// and a name that is not a string fails the cast.
    /// </summary>
    private static T Set<T>(T target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            Host.SetField(target, (string)fields[i], fields[i + 1]);
        }
        return target;
    }

    private static T Named<T>(T asset, string name) where T : UnityEngine.Object
    {
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Creates a ScriptableObject, names it first, then fills its fields from the pairs, much as an
    /// asset made in the editor arrives already filled.
    /// </summary>
    private static T Asset<T>(string name, params object[] fields) where T : ScriptableObject => Set(Named(ScriptableObject.CreateInstance<T>(), name), fields);

    /// <summary>
    /// Sprites differ only by name, and that name is what Main prints to show which sprite a button
    /// has.
    /// </summary>
    private static Sprite Art(string name) => Named(Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), name);

    /// <summary>A root starts inactive (On activates it once its fields are set).</summary>
    private static GameObject Go(string name, GameObject parent = null, float x = 0f, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // A root starts inactive so that components added and filled before On wake up with their
        // fields already set. A child stays active itself and follows its root: a child of an
        // inactive canvas becomes active in the hierarchy only when On activates the canvas.
        go.SetActive(parent != null);
        go.transform.SetParent(parent?.transform);
        // Set after parenting, so x is a world position, and y and z are always 0.
        go.transform.position = new Vector3(x, 0f, 0f);
        return go;
    }

    /// <summary>
    /// Adding a component to an object that is not yet active in the hierarchy defers its Awake, so
    /// Awake sees the fields set here once the root is activated.
    /// </summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    private static void On(params GameObject[] roots) => Array.ForEach(roots, go => go.SetActive(true));

    private static TextMeshProUGUI Text(GameObject parent, string name) => Add<TextMeshProUGUI>(Go(name, parent));

    private static Image Img(GameObject parent, string name) => Add<Image>(Go(name, parent));

    private static Button Btn(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = Add<Button>(Go(name, parent));
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Each call also makes and activates a camera tagged MainCamera, so Camera.main finds one in
    /// each scene; Main uses it to place the mouse over the chest. The returned root is inactive,
    /// has a RectTransform and gets no Canvas component here.
    /// </summary>
    private static GameObject Canvas(string name)
    {
        var camera = Go("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        On(camera);
        return Go(name, ui: true);
    }

    /// <summary>
    /// Press and release take one frame each. With the stub event system, a click is sent on the
    /// release frame only if the same click handler is under the pointer as at the press, so the
    /// pointer stays set for both frames and is cleared only afterwards, which sends exit events on
    /// the next frame.
    /// </summary>
    private static void Click(GameObject ui)
    {
        Host.SetPointer(ui);
        Host.SetMouseButton(0, true);
        Host.RunFrames(1);
        Host.SetMouseButton(0, false);
        Host.RunFrames(1);
        Host.SetPointer(null);
    }

    /// <summary>
    /// Runs when Main loads "Map". The level button's scene field names "level_1", which must match
    /// the name BuildLevel is registered under in Main.
    /// </summary>
    private static void BuildMap()
    {
        var canvas = Canvas("MapCanvas");
        var tip = Go("LevelTooltip", canvas, ui: true);
        _tooltip = Add<LevelButtonTooltip>(tip, "lvlName", Text(tip, "Name"), "setting", Text(tip, "Setting"), "score", Text(tip, "Score"),
            "devScore", Text(tip, "DevScore"), "hobs", Text(tip, "Hobs"));
        // Hidden only after its fields are set, so the tooltip starts closed on the map.
        tip.SetActive(false);
        var button = Go("Level1Button", canvas, -3f);
        Add<Image>(button).sprite = Art("level_new");
        Add<Button>(button);
        _levelButton = Add<LevelButton>(button, "levelScene", Set(new SceneField(), "_sceneName", "level_1"), "_activeAfterLevel", "level_1",
            "levelConfig", _config, "levelButtonTooltip", _tooltip,
            "_stars0Sprite", Art("stars0"), "_stars1Sprite", Art("stars1"), "_stars2Sprite", Art("stars2"), "_stars3Sprite", Art("stars3"));

        // The story window: portraits, a column of lines (copies of a line prefab) and the step buttons.
        var window = _dialogWindow = Go("DialogWindow");
        // Prefabs is never passed to On, so the line and background under it stay inactive and are
        // only handed over as templates.
        var prefabs = Go("Prefabs");
        var line = Go("DialogLine", prefabs, ui: true);
        Add<DialogText>(line, "left", Img(line, "Left").gameObject, "right", Img(line, "Right").gameObject, "leftTextName", Text(line, "LeftName"),
            "leftTextDialog", Text(line, "LeftText"), "rightTextName", Text(line, "RightName"), "rightTextDialog", Text(line, "RightText"));
        var back = Go("Back", prefabs);
        Add<SpriteRenderer>(Go("Sky", back));
        // Each entry names a hero, a side and a localization key, and all entries share the same
        // emotion art.
        DialogMap Say(Hero hero, HeroPos pos, string key) => Set(new DialogMap(), "_hero", hero, "_heroPos", pos, "_text", key, "_emotionImage", Art("glad"));
        var afterLevel1 = Asset<DialogConfig>("AfterLevel1", "activate", Activate.AFTER_LEVEL, "levelNum", "1", "dialogSet", Set(new DialogsSet(),
            "hero11", Hero.ROBIN, "hero21", Hero.JOHN,
            "dialogs", new List<DialogMap> { Say(Hero.ROBIN, HeroPos.hero11, "UI_achieve_lvl1"), Say(Hero.JOHN, HeroPos.hero21, "UI_achieve_lvl8") }));
        var dialogsGo = Go("Dialogs");
        // Added bare because the buttons below need its methods as click listeners before its
        // fields can be filled. Its root is still inactive, so it wakes only at On, with every
        // field in place.
        var dialogs = dialogsGo.AddComponent<DialogsMapUI>();
        _lastButton = Btn(window, "Last", dialogs.ShowLastDialog).gameObject;
        var map = Go("Map");
        // back1 and back2 get the same object, and the Map component is created inside this call,
        // pointing back at dialogs.
        Set(dialogs, "dialogConfigs", new List<DialogConfig> { afterLevel1 }, "uiCanvas", canvas, "_window", window, "back1", back, "back2", back,
            "_dialogImages", Enumerable.Range(1, 4).Select(i => Img(window, "Portrait" + i)).ToList(), "robinSprite", Art("robin"),
            "johnSprite", Art("john"), "textPrefab", line, "parentText", Go("Lines", window, ui: true).transform,
            "prevButton", Btn(window, "Prev", dialogs.ShowPrevDialog), "nextButton", Btn(window, "Next", dialogs.ShowNextDialog),
            "lastButton", _lastButton.GetComponent<Button>(),
            "map", Add<Map.Map>(map, "_levelButtons", new List<LevelButton> { _levelButton }, "_dialogs", dialogs));
        On(canvas, window, dialogsGo, map);
    }

    private static void BuildLevel()
    {
        var ui = Canvas("LevelCanvas");
        var camp = Add<NavGraphPoint>(Go("Camp", null, -4f));
        // The camp's tag matches the "_baseTag" the context menu gets at the end of BuildLevel,
        // and the hero starts at the camp's x of -4.
        camp.tag = "Base";
        var spot = Add<Waypoint>(Go("ChestSpot", null, 2f));
        // The road's Awake adds it to both points' edge lists, so both points must be assigned
        // here.
        var road = Add<NavGraphEdge>(Go("Road"), "_pointA", camp, "_pointB", spot);
        var level = Go("Level");
        Add<CountryHeroesLevel>(level, "_levelConfig", _config);
        Add<TaskManager>(level);
        Add<AchievementCounter>(level);
        // The points are activated before the road. The level and its managers wake before the
        // hero and chest even exist; those two are activated separately below.
        On(camp.gameObject, spot.gameObject, road.gameObject, level);

        // A hero who works, and a chest whose task the player starts with a right click.
        LevelObjectState State(string name, params Task[] tasks) =>
            Set(new LevelObjectState(), "_name", name, "_animatorStateName", name.ToLower(), "_tasks", new List<Task>(tasks));
        _hero = Go("Robin", null, -4f);
        Add<LevelObject>(_hero, "_states", new List<LevelObjectState> { State("Idle"), State("Run"), State("Work") }, "_currentStateName", "Idle");
        Add<RunnerComponent>(_hero);
        // The worker resource is taken from the chest task's first cost, which is the Heroes
        // resource made in Main, so the hero and the task agree on it.
        Add<WorkerComponent>(_hero, "_resource", _openChest.GetCurrentCosts(null).First().Resource);
        _chest = Go("Chest", null, 3f);
        // Only the Closed state offers the task, and the task's "_state" names AddResource, the
        // chest's second state.
        Add<LevelObject>(_chest, "_states", new List<LevelObjectState> { State("Closed", _openChest), State("AddResource") }, "_currentStateName", "Closed");
        // The workpoint is the spot at x=2, the far end of the road from the camp.
        Add<WorkComponent>(_chest, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot });
        Add<BoxCollider2D>(_chest);
        Add<MetaObject>(_chest, "resourceName", "meta", "metaResources", new List<Resource> { _meta });
        On(_hero, _chest);

        // The level UI: tooltip, blocked-path marker, tutorial, achievement popup, win window, and the context menu on right clicks.
        var tip = Go("Tooltip", ui);
        Add<Tooltip>(tip, "_text", Add<TextMeshProUGUI>(tip));
        var blocked = Go("BlockedPath");
        Add<Level.ContextMenu.BlockedPathDrawer>(blocked, "_marker", Add<SpriteRenderer>(Go("Marker", blocked)).gameObject);
        var tutorial = Go("Tutorial", ui);
        Add<TutorialUI>(tutorial, "_window", Go("TutorialWindow", tutorial, ui: true).transform, "_arrows", new RectTransform[0],
            "_arrowGoodDeeds1", Go("Arrow1", tutorial), "_arrowGoodDeeds2", Go("Arrow2", tutorial), "_arrowAbil1", Go("Arrow3", tutorial));
        var popup = Go("AchievementWindow", ui);
        Add<Animator>(popup);
        Add<AchievementWindowsController>(Go("Achievements", ui), "window", Add<AchievementWindow>(popup, "_window", Go("Panel", popup)));
        var win = Go("WinMenu", ui);
        var panel = Go("Panel", win);
        Add<Animator>(panel);
        // The win panel starts hidden; Main later reads whether the first star is active and
        // enabled to tell if the win window has opened.
        panel.SetActive(false);
        _stars = new[] { "Star1", "Star2", "Star3" }.Select(n => Img(panel, n)).ToArray();
        // Both arrays must keep the order of the field pairs below: _winTexts[0] is the score,
        // entries 1 to 3 are the star texts and entry 4 is the dev score, the order in which Main
        // prints them.
        _winTexts = new[] { "Score", "Star1Text", "Star2Text", "Star3Text", "DevScore" }.Select(n => Text(panel, n)).ToArray();
        var winMenu = Add<WinMenu>(win, "_window", panel, "_star1", _stars[0], "_star2", _stars[1], "_star3", _stars[2],
            "_scoreText", _winTexts[0], "_starText1", _winTexts[1], "_starText2", _winTexts[2], "_starText3", _winTexts[3], "_devScoreText", _winTexts[4],
            "_iconImage", Img(panel, "Icon"), "_iconGoldImage", Img(panel, "GoldIcon"), "_hobText", Text(panel, "Hobs"), "_goldText", Text(panel, "Gold"),
            "_skinText", Text(panel, "Skins"));
        _toMap = Btn(panel, "ToMap", winMenu.GoToTheMap).gameObject;
        Add<Level.ContextMenu.ContextMenu>(Go("ContextMenu", ui), "_baseTag", "Base");
        // The tooltip, tutorial, popup and win menu are children of ui and wake with it; blocked
        // is a root of its own.
        On(ui, blocked);
    }

    public static void Main()
    {
        Host.Reset();
        var heroes = Asset<WorkerResource>("Heroes");
        _meta = Asset<Resource>("meta1");
        // The chest task takes 2 s of work, names AddResource as its state and costs one of the
        // Heroes resource.
        _openChest = Asset<Task>("open_chest", "_workTime", 2f, "_state", "AddResource",
            "_costs", new List<TaskCost> { Set(new TaskCost(), "_resource", heroes, "_resourceCount", 1) });
        // The star times are 10, 20 and 30 s, and the only goal is one meta1. The Gold start entry
        // has Count 0 because none is set.
        _config = Asset<CountryHeroesLevelConfig>("Level1", "_levelType", LevelTypes.level, "_settingType", SettingTypes.sherwood, "_levelNum", "1",
            "_threeStarsTime", 10f, "_twoStarsTime", 20f, "_oneStarTime", 30f, "_bestScore", 50, "_numForHobs", "1",
            "_hobResource", Asset<Resource>("HOB", "_sprite", new[] { Art("hob0"), Art("hob1"), Art("hob2") }),
            "_startResources", new List<ResourceValue> { new ResourceValue { Resource = Asset<Resource>("Gold") } },
            "_goals", new List<ResourceValue> { new ResourceValue { Resource = _meta, Count = 1 } });
        // Scene names are paired with builders before anything loads: "Map" is loaded just below,
        // and "level_1" through the level button.
        Host.RegisterScene("Map", BuildMap);
        Host.RegisterScene("level_1", BuildLevel);
        var services = Go("Services");
        // EventManager, ProfileManager and LocalizationManager are reached by the game through
        // SceneSingleton. EventSystem turns the host's pointer into UI events. All of them are
        // built and activated before the first scene loads.
        var types = new[] { typeof(EventManager), typeof(ProfileManager), typeof(LocalizationManager), typeof(AudioManager), typeof(SceneSwitcher), typeof(EventSystem) };
        Array.ForEach(types, t => services.AddComponent(t));
        On(services);
        SceneManager.LoadScene("Map");
        Host.RunFrames(2);

        // Fetched once, then read again after the level for its saved result and for the dialog
        // counter.
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        string Sprite() => _levelButton.GetComponent<Image>().sprite.name;
        Console.WriteLine($"[Map] level button '{_levelButton.LevelScene}' interactable: {_levelButton.GetComponent<Button>().interactable}, sprite '{Sprite()}'");
        Click(_levelButton.gameObject);
        Host.RunFrames(3);
        var level = SceneSingleton<GameLevel>.Instance;
        string Hero() => $"{_hero.name} {_hero.GetComponent<LevelObject>().CurrentStateName} at x={_hero.transform.position.x:0.0}";
        Console.WriteLine($"[{SceneManager.GetActiveScene().name}] {level.GetType().Name} started: {level.Started}, free {heroes.name}: {level.GetResourceCount(heroes)}; {Hero()}");
        // The mouse is placed on the chest's screen point through the camera that the level scene
        // made. The right button (index 1) is then held for one frame.
        Host.SetMouse(Camera.main.WorldToScreenPoint(_chest.transform.position));
        Host.SetMouseButton(1, true);
        Host.RunFrames(1);
        Host.SetMouseButton(1, false);
        // The prints call 60 frames 1.2 s and 100 frames 2 s, so they assume 50 frames a second.
        Host.RunFrames(60);
        var work = _chest.GetComponent<WorkComponent>();
        Console.WriteLine($"right click on the chest: task '{work.CurrentTask.Task.name}' taken; 1.2 s later: {Hero()}");
        Host.RunFrames(100);
        Console.WriteLine($"2 s later: {Hero()}, work on the chest {work.WorkProgress:P0} done");
        Host.RunFrames(60);
        // _chest == null uses Unity's overloaded comparison, which is true once the object has
        // been destroyed.
        Console.WriteLine($"task done: chest taken: {_chest == null}, the level holds {level.GetResourceCount(_meta)} {_meta.name}, stopped: {level.Stopped} at {level.CurrentLevelTime:0.0} s");
        var result = profile.GetLevelResult("level_1");
        Console.WriteLine($"level won: win window shown: {_stars[0].isActiveAndEnabled}, stars shown: {_stars.Count(s => s.gameObject.activeSelf)}, " +
            string.Join(", ", _winTexts.Select(t => $"'{t.text}'")) + $"; saved: complete {result.Complete}, stars {result.StarsCount}, score {result.Score}");
        Click(_toMap);
        Host.RunFrames(3);
        // GetComponentsInChildren skips inactive lines by default. A line whose names and texts
        // are all empty joins to ": " and is dropped.
        string Lines() => string.Join(" / ", _dialogWindow.GetComponentsInChildren<DialogText>()
            .Select(t => $"{t.LeftTextName.text}{t.RightTextName.text}: {t.LeftTextDialog.text}{t.RightTextDialog.text}").Where(l => l != ": "));
        Console.WriteLine($"[{SceneManager.GetActiveScene().name}] the after-level dialog opens over the map: {Lines()}");
        Click(_lastButton);
        Console.WriteLine($"'Last' pressed: {Lines()}");
        Click(_lastButton);
        // After the second "Last" press, the pointer rests on the level button for two frames so
        // that the enter event reaches it before the tooltip texts are read.
        Host.SetPointer(_levelButton.gameObject);
        Host.RunFrames(2);
        Console.WriteLine($"'Last' again: dialog closed: {!_dialogWindow.activeSelf}, seen: {profile.GetPersistentResourceCount("dialog 1")}; level button sprite '{Sprite()}', " +
            "its tooltip: " + string.Join(" | ", _tooltip.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text)));
    }
}
