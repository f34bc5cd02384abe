/*
 * Covers bonus buttons and what bonuses do. The container spawns one button per hero bonus from
 * the prefab. Each hero's upgrade resource in the profile selects an index into its cooldowns,
 * frames and bonus lists. Robin, at upgrade 1, gets the 1-second cooldown, the second frame and
 * the list holding RobinShot and Extra. John has no upgrade stored, so he gets index 0: a 3-second
 * cooldown and JohnReduce. Button events are logged as subtype plus bonus name, and tests advance
 * time by running frames.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Level;
using Level.Bonuses;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game;

public class BonusTests
{
    CountryHeroesLevel _level;
    GameObject _robinParticles, _johnParticles;
    Bonus _shot = Asset<Bonus>("RobinShot", "_duration", 1f), _extra = Asset<Bonus>("Extra");
    ReduceBonusCooldownBonus _reduce = Asset<ReduceBonusCooldownBonus>("JohnReduce");
    List<Sprite> _frames = new() { HeroScene.Sprite(), HeroScene.Sprite() };
    AudioData _ready = HeroScene.Sound("Ready"), _on = HeroScene.Sound("On"), _off = HeroScene.Sound("Off");
    WorkerComponent _hero;
    Transform _container;
    TextMeshProUGUI _tip;
    List<string> _events = new();

    public BonusTests()
    {
        _level = HeroScene.Build(Asset<CountryHeroesLevelConfig>("Config"));
        HeroScene.Profile.PersistentResources["RobinUpgrade"] = 1f;
        _tip = HeroScene.Tooltip();
        Active(Add<EventSystem>(Inactive("EventSystem")));
        var button = HeroScene.Child(Inactive("Prefabs"));
        var image = Add<Image>(HeroScene.Child(button));
        Add<Button>(image.gameObject, "_targetGraphic", image);
        var bonusButton = Add<BonusButton>(button, "_backgroundImage", Add<Image>(HeroScene.Child(button)), "frame", Add<Image>(HeroScene.Child(button)),
            "_readySound", _ready, "_activateSound", _on, "_deactivateSound", _off);
        // Wires the child Button's onClick to BonusButton.Activate as a persistent call.
        Host.AddPersistentCall(image.GetComponent<Button>().onClick, bonusButton, "Activate");
        GameObject robin = new GameObject("Robin"), john = new GameObject("John");
        var heroBonuses = new[]
        {
            Bonus(robin, "RobinUpgrade", new[] { 100f, 1f }, new List<Bonus>(), new List<Bonus> { _shot, _extra }),
            Bonus(john, "JohnUpgrade", new[] { 3f }, new List<Bonus> { _reduce })
        };
        _container = Active(Add<BonusesContainer>(Inactive("Bonuses"), "_bonusButtonPrefab", button, "_heroBonuses", heroBonuses)).transform;
        Active(Add<BonusManualActivator>(Inactive("Activator"), "heroes", new List<GameObject> { robin, john, new GameObject("Tuck") }));
        _hero = HeroScene.Hero(Asset<WorkerResource>("Hero"));
        (_robinParticles, _johnParticles) = (Inactive("RP"), Inactive("JP"));
        Active(Add<BonusParticles>(_hero.gameObject, "robinParticles", _robinParticles, "johnParticles", _johnParticles));
        EventManager.Instance.AddEventListener<BonusButtonEvent>(e => _events.Add(e.EventSubtype + " " + e.Target.name));
        // Two frames let the container spawn its buttons before any test looks for them.
        Host.RunFrames(2);
    }

    /// <summary>
    /// Each array passed in becomes one bonus list, indexed by upgrade level like the cooldowns.
    /// All heroes share the frames and text keys.
    /// </summary>
    HeroBonus Bonus(GameObject hero, string upgrade, float[] cooldowns, params List<Bonus>[] lists) => Set(new HeroBonus(), "_heroPrefab", hero,
        "upgradeResource", Asset<Resource>(upgrade), "_cooldowns", cooldowns, "bonusLists", lists.Select(l => new BonusList { bonuses = l }).ToArray(),
        "frames", _frames, "_titleKey", "ROBIN", "_descriptionKey", "bonus");

    /// <summary>
    /// Raises a button event carrying a newly created bonus asset named JohnWork.
    /// </summary>
    void Send(BonusButtonEventType type) => EventManager.Instance.DispatchEvent(new BonusButtonEvent(type, Asset<Bonus>("JohnWork")));

    void Send(WorkerComponentEventType type) => EventManager.Instance.DispatchEvent(new WorkerComponentEvent(type, _hero));

    /// <summary>
    /// Clicks the button's child Button with the left mouse button, which takes two frames.
    /// </summary>
    static void Click(BonusButton button) => HeroScene.Click(button.GetComponentInChildren<Button>(), 0);

    [Fact]
    public void ButtonCoolsDownRunsBonusesShowsTooltip()
    {
        var robin = _container.GetComponentsInChildren<BonusButton>()[0];
        Assert.Equal(2, _container.childCount);
        Assert.Contains(_frames[1], robin.GetComponentsInChildren<Image>().Select(i => i.sprite));
        // This click arrives while the button is still cooling down, so nothing is activated, and
        // the only event is BonusReady.
        Click(robin);
        Host.RunFrames(53);
        Assert.Equal(new[] { "BonusReady RobinShot" }, _events);
        // Activating the reduce bonus directly raises no button event, as the final list shows.
        _reduce.Activate();
        Click(robin);
        Host.RunFrames(25);
        Assert.True(_robinParticles.activeSelf);
        Host.RunFrames(30);
        // The second click runs both bonuses of Robin's list. RobinShot lasts 1 second, so it
        // deactivates within the following 55 frames and its particles go off.
        Assert.Equal(new[] { "BonusReady RobinShot", "BonusActivated RobinShot", "BonusActivated Extra", "BonusDeactivated RobinShot" }, _events);
        // The ready, activate and deactivate sounds play once each, in that order.
        Assert.Equal(new[] { _ready.Clip, _on.Clip, _off.Clip }, HeroScene.Played());
        Assert.False(_robinParticles.activeSelf);
        Host.SetPointer(robin.gameObject);
        Host.RunFrames(1);
        // Hovering shows the title in bold above the description.
        Assert.Equal(("<b>Robin</b>\nBonus", true), (_tip.text, _tip.gameObject.activeSelf));
        Host.SetPointer(null);
        Host.RunFrames(1);
        Assert.False(_tip.gameObject.activeSelf);
    }

    [Fact]
    public void ReduceBonusAndVillagerEndCooldowns()
    {
        // Lengthens JohnReduce to 1.5 seconds so that it outlasts Robin's second run.
        Set(_reduce, "_duration", 1.5f);
        var villager = Add<LevelObject>(Inactive("Villager"));
        Active(Add<Villager>(villager.gameObject, "deltaTime", 1.5f));
        villager.CurrentStateName = "Thanks";
        // A Triggered event from a villager in the Thanks state, with deltaTime 1.5, is what this
        // test expects to end the running cooldowns.
        EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Triggered, villager));
        Host.RunFrames(1);
        var buttons = _container.GetComponentsInChildren<BonusButton>();
        Click(buttons[0]);
        Host.RunFrames(75);
        Click(buttons[1]);
        Click(buttons[0]);
        Host.RunFrames(80);
        // Robin activates on the first click, and John is ready within the 75 frames. Clicking
        // John activates JohnReduce, after which Robin is ready at once and the next click runs
        // his list again. JohnReduce, the longer of the two, deactivates last.
        Assert.Equal(new[] { "BonusReady RobinShot", "BonusActivated RobinShot", "BonusActivated Extra", "BonusDeactivated RobinShot", "BonusReady JohnReduce",
            "BonusActivated JohnReduce", "BonusReady RobinShot", "BonusActivated RobinShot", "BonusActivated Extra", "BonusDeactivated RobinShot", "BonusDeactivated JohnReduce" }, _events);
    }

    [Fact]
    public void JohnsParticlesShowWhileWorking()
    {
        Send(BonusButtonEventType.BonusActivated);
        Assert.False(_johnParticles.activeSelf);
        // John's particles show only while a bonus is active and the hero is executing a task.
        // Completing the task or deactivating the bonus hides them.
        Send(WorkerComponentEventType.TaskExecution);
        Assert.True(_johnParticles.activeSelf);
        Send(WorkerComponentEventType.TaskCompleted);
        Assert.False(_johnParticles.activeSelf);
        Send(WorkerComponentEventType.TaskExecution);
        Send(BonusButtonEventType.BonusDeactivated);
        Assert.False(_johnParticles.activeSelf);
    }

    [Fact]
    public void ExtraWorkerSpawnsAndLeavesWhenIdle()
    {
        // The spawned worker is expected under this Heroes object, found below with Single.
        var start = HeroScene.Child(new GameObject("Heroes"));
        (start.tag, start.transform.position) = ("HeroesStart", new Vector3(5f, 1f, 0f));
        var camera = HeroScene.Child(Inactive("RenderCamera"));
        Add<Camera>(camera).targetTexture = new RenderTexture(64, 64, 16);
        Active(Add<RendererCameraPool>(Inactive("Pool"), "cameras", new List<RendererCamera> { Active(Add<RendererCamera>(camera.transform.parent.gameObject)) }));
        var model = HeroScene.Child(Inactive("Prefabs"));
        model.AddComponent<Animator>();
        var worker = HeroScene.Child(model.transform.parent.gameObject);
        worker.AddComponent<Animator>();
        var sprite = worker.AddComponent<SpriteRenderer>();
        sprite.sharedMaterial = new Material(Shader.Find("Unit"));
        Add<RenderedUnit>(worker, "sprite", sprite, "prefab", model, "levelObject", worker.AddComponent<LevelObject>());
        // The worker's RunToBase state heads for the Base-tagged point.
        Add<RunnerComponent>(worker, "_stateRuns", new List<RunnerComponent.StateRun> { new() { state = "RunToBase", targetTag = "Base", nextState = "Idle" } });
        var basePoint = Point<NavGraphPoint>("Base", 0f, 1f);
        basePoint.tag = "Base";
        // A 5-unit road from Gate (5,1) to Base (0,1) is the worker's way home.
        Edge(Point<NavGraphPoint>("Gate", 5f, 1f), basePoint);
        _level.AddBonus(Asset<AdditionalWorkerBonus>("Worker", "_duration", 1f, "_workerPrefab", worker));
        var spawned = start.transform.parent.GetComponentsInChildren<LevelObject>().Single();
        Host.RunFrames(55);
        // After 55 frames the worker is still running home and has covered more than two of the
        // five units.
        Assert.Equal(("RunToBase", true), (spawned.CurrentStateName, spawned.transform.position.x < 3f));
        Host.RunFrames(35);
        // After 35 more frames it stands on the base point in FinishRun.
        Assert.Equal(("FinishRun", new Vector3(0f, 1f, 0f)), (spawned.CurrentStateName, spawned.transform.position));
    }
}
