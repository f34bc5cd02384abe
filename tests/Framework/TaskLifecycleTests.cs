/*
 * Drives one repair task through TaskManager over simulated frames and checks resource
 * bookkeeping, worker assignment, waypoint occupancy and event order at each stage. The
 * constructor logs task, worker and bridge events into one ordered list, runs a frame so every
 * component has started, then clears the list so each test sees only its own events. Wood is taken
 * as soon as the task is added and is given back on cancel or failure. The hero count drops once a
 * worker takes the task.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Xunit;
using static ModelScene;
using GameLevel = Belmera.Game.Level.Level;

/// <summary>
/// A hero at the base, a broken bridge whose work spot is 3 units away; repairing costs 2 of the
/// 5 wood and a hero, and takes 1 second of work.
/// </summary>
public class TaskLifecycleTests
{
    private readonly GameLevel _level;
    private readonly Resource _wood;
    private readonly WorkerResource _hero;
    private readonly Task _repair;
    private readonly NavGraphPoint _base;
    private readonly Waypoint _spot;
    private readonly NavGraphEdge _road;
    private readonly WorkerComponent _worker;
    private readonly LevelObject _bridge;
    private readonly WorkComponent _work;
    private readonly List<string> _events = new List<string>();

    public TaskLifecycleTests()
    {
        Host.Reset();
        _wood = Asset<Resource>("Wood");
        _hero = Asset<WorkerResource>("Hero");
        _repair = Asset<Task>("Repair", "_costs", new List<TaskCost> { Cost(_wood, 2), Cost(_hero, 1) }, "_workTime", 1f, "_state", "Fixed");
        _level = BuildLevel(new ResourceValue { Resource = _wood, Count = 5 });
        _base = Point<NavGraphPoint>("Base", 0f, 0f);
        _spot = Point<Waypoint>("Spot", 3f, 0f);
        _road = Edge(_base, _spot);
        var hero = Inactive("Hero");
        Add<LevelObject>(hero, "_currentStateName", "Idle");
        Add<RunnerComponent>(hero, "_speed", 3f);
        _worker = Active(Add<WorkerComponent>(hero, "_resource", _hero));
        var bridge = Inactive("Bridge", 3f, 1f);
        // Broken offers the repair task, and Fixed is the state the task's _state names as its
        // result.
        _bridge = Add<LevelObject>(bridge, "_states", new List<LevelObjectState> { State("Broken", _repair), State("Fixed") }, "_currentStateName", "Broken");
        _work = Active(Add<WorkComponent>(bridge, "_workpoint", _spot, "_waypoints", new List<Waypoint> { _spot }));
        var events = SceneSingleton<EventManager>.Instance;
        events.AddEventListener<TaskInQueueEvent>(e => _events.Add("Task." + e.EventSubtype));
        events.AddEventListener<WorkerComponentEvent>(e => _events.Add("Worker." + e.EventSubtype));
        // Only the bridge's own object events are logged, although the hero changes state too.
        events.AddEventListener<LevelObjectEvent>(e => { if (e.Target == _bridge) _events.Add("Bridge." + e.EventSubtype); });
        Host.RunFrames(1);
        _events.Clear();
    }

    [Fact]
    public void TaskRunsToCompletionOverFrames()
    {
        var task = SceneSingleton<TaskManager>.Instance.AddTask(_bridge, _repair);
        // The wood cost is paid inside AddTask: 5 - 2 leaves 3.
        Assert.Equal(3, _level.GetResourceCount(_wood));
        Assert.Same(task, _work.CurrentTask);

        Host.RunFrames(1);
        Assert.Same(_worker, task.Worker);
        Assert.Equal(0, _level.GetResourceCount(_hero));
        // The worker now holds the spot, so no free waypoint remains.
        Assert.Null(_work.GetNearestFreeWaypointWithDistance(_base.AffectedEdges).Item1);

        Host.RunFrames(25);
        // After 26 frames the hero, at speed 3, is partway along the 3-unit road and not yet
        // working.
        Assert.InRange(_worker.transform.position.x, 1f, 2f);
        Assert.False(_work.WorkStarted);

        Host.RunFrames(50);
        Assert.Equal("Work", _worker.GetComponent<LevelObject>().CurrentStateName);
        // The 1 second of work is under way but not finished.
        Assert.InRange(_work.WorkProgress, 0.2f, 0.8f);

        Host.RunFrames(50);
        Assert.Equal("Fixed", _bridge.CurrentStateName);
        Assert.True(_worker.IsFree);
        Assert.Null(_work.CurrentTask);
        // The bridge completes and changes state before the worker and the task report completion,
        // and Remove comes last.
        Assert.Equal(new[]
        {
            "Task.TaskAdded", "Task.TaskTaken", "Worker.TaskExecution", "Bridge.CurrentStateCompleted", "Bridge.CurrentStateChanged",
            "Bridge.Triggered", "Worker.TaskCompleted", "Task.TaskCompleted", "Task.Remove"
        }, _events);
    }

    [Fact]
    public void CancelledTaskLeavesQueueGivesCostsBackAndFreesWorker()
    {
        var task = SceneSingleton<TaskManager>.Instance.AddTask(_bridge, _repair);
        Host.RunFrames(10);
        var stoppedAt = _worker.transform.position;

        // Ten frames in, the hero is on the road when the task is cancelled.
        SceneSingleton<TaskManager>.Instance.CancelTask(task);
        Host.RunFrames(100);

        Assert.Equal("Task.Remove", _events.Last());
        Assert.Equal(5, _level.GetResourceCount(_wood));
        Assert.Equal(1, _level.GetResourceCount(_hero));
        Assert.Equal("Broken", _bridge.CurrentStateName);
        // The hero stays where it was stopped, and the spot is free again for another task.
        Assert.Equal(stoppedAt, _worker.transform.position);
        Assert.Same(_spot, _work.GetNearestFreeWaypointWithDistance(_base.AffectedEdges).Item1);
    }

    [Fact]
    public void ShutEdgesCloseTheWayAndATaskWithNoWayFails()
    {
        var corner = Point<NavGraphPoint>("Corner", 0f, 4f);
        Edge(_base, corner);
        var detour = Edge(corner, _spot);
        // The detour runs from base (0,0) to corner (0,4), 4 units, then on to spot (3,0), 5
        // units, so 9 in all against 3 by road. The shorter path wins.
        Assert.Equal((_spot, 3f), _work.GetNearestFreeWaypointWithDistance(_base.AffectedEdges));

        _road.Closed = true;
        Assert.Equal((_spot, 9f), _work.GetNearestFreeWaypointWithDistance(_base.AffectedEdges));

        detour.Closed = true;
        // With both ways to the spot closed, no reachable waypoint is found.
        Assert.Null(_work.GetNearestFreeWaypointWithDistance(_base.AffectedEdges).Item1);

        SceneSingleton<TaskManager>.Instance.AddTask(_bridge, _repair);
        Host.RunFrames(1);
        // With no way to the spot, the task fails within one frame and is removed, and the wood
        // paid on adding is back at 5.
        Assert.Equal(new[] { "Task.TaskAdded", "Task.TaskFail", "Task.Remove" }, _events);
        Assert.Equal(5, _level.GetResourceCount(_wood));
        Assert.True(_worker.IsFree);
    }

    [Fact]
    public void TaskIsAvailableOnlyWhileTheLevelHoldsEveryCost()
    {
        Assert.True(_repair.IsTaskAvailable(_bridge));

        _level.ModifyResourceCount(_wood, 1);
        // This leaves 1 wood, fewer than the 2 the task costs, so the task is unavailable.
        Assert.False(_repair.IsTaskAvailable(_bridge));

        _level.ModifyResourceCount(_wood, 2);
        _worker.GetComponent<LevelObject>().CurrentStateName = "Porridge";
        Assert.Equal(0, _level.GetResourceCount(_hero));
        // With 2 wood the wood cost is met, but a hero in state Porridge is not counted, so the
        // hero cost fails.
        Assert.False(_repair.IsTaskAvailable(_bridge));
    }
}
