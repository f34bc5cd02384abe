/*
 * Builds a level with one worker, a broken bridge whose repair needs one hero and two seconds of
 * work, and a WorkProgressDrawer on a 1920×1080 canvas. The tests check when the bar shows: over
 * an object being worked, placed below its work point and filled by the work done. They also check
 * that it hides when the pointer leaves, when a replaced task is short and when a task fails. The
 * constructor runs one frame so every component has started before a test adds tasks.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.UiScene;

namespace Tests.Game;

public class WorkProgressTests
{
    private readonly Task _repair;
    private readonly WorkerResource _hero = Asset<WorkerResource>("Hero");
    private readonly LevelObject _bridge;
    private readonly Image _bar;
    private readonly Vector3 _mouseAt;
    private readonly GameObject _drawer;

    public WorkProgressTests()
    {
        Host.Reset();
        _repair = Asset<Task>("Repair", "_costs", new List<TaskCost> { Cost(_hero, 1) }, "_workTime", 2f);
        BuildLevel();
        var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // The worker travels from Base to Spot, which is the bridge's work point; the bridge
        // itself sits one unit above it.
        var spot = Point<Waypoint>("Spot", 3f, 0f);
        Edge(Point<NavGraphPoint>("Base", 0f, 0f), spot);
        var worker = Inactive("Worker");
        Add<LevelObject>(worker, "_currentStateName", "Idle");
        Add<RunnerComponent>(worker, "_speed", 30f);
        Active(Add<WorkerComponent>(worker, "_resource", _hero));
        var bridge = Inactive("Bridge", 3f, 1f);
        bridge.AddComponent<BoxCollider2D>();
        _bridge = Add<LevelObject>(bridge, "_states", new List<LevelObjectState> { State("Broken", _repair) }, "_currentStateName", "Broken");
        Active(Add<WorkComponent>(bridge, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot }));
        var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        (canvas.position, canvas.sizeDelta) = (new Vector3(960f, 540f), new Vector2(1920f, 1080f));
        _drawer = Inactive("Progress");
        _drawer.AddComponent<RectTransform>().SetParent(canvas);
        Active(Add<WorkProgressDrawer>(_drawer, "_bar", _bar = Img()));
        // The screen point over the bridge, used to hover it.
        _mouseAt = camera.WorldToScreenPoint(_bridge.transform.position);
        Host.RunFrames(1);
    }

    [Fact]
    public void HoverShowsProgressAtWorkPointLeavingHides()
    {
        TaskManager.Instance.AddTask(_bridge, _repair);
        Host.RunFrames(60);
        Host.SetMouse(_mouseAt);
        Host.RunFrames(1);
        // The bar sits 0.4 below the work point at (3, 0), not below the bridge at (3, 1), and is
        // a little over half filled.
        Assert.True(_drawer.activeSelf && Vector3.Distance(Camera.main.WorldToScreenPoint(new Vector3(3f, -0.4f)), _drawer.transform.position) < 0.01f);
        Assert.InRange(_bar.fillAmount, 0.5f, 0.6f);

        Host.SetMouse(Vector3.zero);
        Host.RunFrames(1);
        Assert.False(_drawer.activeSelf);

        // The mill has no work component, so the bar is placed 0.4 below the mill itself, at (−3,
        // 0.6).
        var mill = Add<LevelObject>(Inactive("Mill", -3f, 1f), "_currentStateName", "Grind");
        mill.gameObject.AddComponent<BoxCollider2D>();
        Active(Add<ObjectProducerComponent>(mill.gameObject, "_productionTime", 10f, "_producingStates", Set(new LevelObjectStatesList(), "_states", new List<string> { "Grind" })));
        Host.SetMouse(Camera.main.WorldToScreenPoint(mill.transform.position));
        Host.RunFrames(1);
        Assert.True(_drawer.activeSelf && Vector3.Distance(Camera.main.WorldToScreenPoint(new Vector3(-3f, 0.6f)), _drawer.transform.position) < 0.01f);
    }

    [Theory]
    [InlineData(2f, true)]
    [InlineData(0.5f, false)]
    public void ReplacedTaskShowsBarIfWorkLasts1s(float workTime, bool shown)
    {
        Host.SetField(_repair, "_workTime", workTime);
        for (var i = 0; i < 2; i++)
        {
            // The same task is added twice, so the second one replaces the first.
            TaskManager.Instance.AddTask(_bridge, _repair);
        }
        Host.RunFrames(1);
        // The bar appears for two seconds of work but not for half a second.
        Assert.Equal(shown, _drawer.activeSelf);
    }

    [Fact]
    public void FailedTaskHidesBar()
    {
        TaskManager.Instance.AddTask(_bridge, _repair);
        Host.RunFrames(60);
        Host.SetMouse(_mouseAt);
        HeroScene.Hero(_hero);
        var gate = Add<LevelObject>(Inactive("Gate", -3f, 0f), "_currentStateName", "Shut");
        var far = Point<Waypoint>("Far", -3f, 0f);
        Active(Add<WorkComponent>(gate.gameObject, "_workpoint", far, "_waypoints", new List<Waypoint> { far }));
        Host.RunFrames(1);
        Assert.True(_drawer.activeSelf);

        // The repair on the far gate fails, and that hides the bar shown for the bridge.
        TaskManager.Instance.AddTask(gate, _repair);
        Host.RunFrames(1);
        Assert.False(_drawer.activeSelf);
    }
}
