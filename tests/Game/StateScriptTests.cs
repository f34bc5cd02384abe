/*
 * Tests scripts that react to LevelObject state changes: actions, delays, task assignment,
 * cancellation, a battering ram, a ship, a catapult timer and bees. Level builds a single waypoint
 * and a hero named Robin whose worker uses the Heroes resource. It also subscribes a listener that
 * writes other objects' state changes into _log. Thing must be called after Level, because it
 * looks up that waypoint so every object shares one work spot. Tests queue Jobs through the
 * TaskManager singleton, advance frames, and compare _log or the current state names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    /// <summary>Robin works at the one spot every object shares; tasks take 0.2 s unless said.</summary>
    public class StateScriptTests
    {
        /// <summary>
        /// Every Job costs one of this resource, which is what the hero's worker provides.
        /// </summary>
        private readonly WorkerResource _heroes = Asset<WorkerResource>("Heroes");
        private readonly List<string> _log = new List<string>();
        /// <summary>
        /// Kept so the log listener can leave out Robin's own state changes.
        /// </summary>
        private LevelObject _robin;

        public StateScriptTests() => Host.Reset();

        private void Level()
        {
            BuildLevel();
            var spot = Point<Waypoint>("Spot", 0f, 0f);
            var hero = Inactive("Robin");
            hero.tag = "Robin";
            _robin = Add<LevelObject>(hero, "_currentStateName", "Idle", "_tagCollection", new TagCollection("Hero"));
            Add<RunnerComponent>(hero);
            Active(Add<WorkerComponent>(hero, "_resource", _heroes));
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(e =>
            {
                // The log gets only other objects' state changes, as Name.State. Together with the
                // Action entries from Act, it records one ordered timeline that the tests compare
                // whole.
                if (e.EventSubtype == LevelObjectEventType.CurrentStateChanged && e.Target != _robin) _log.Add(e.Target.name + "." + e.Target.CurrentStateName);
            });
        }

        /// <summary>
        /// Each task is named after, and leads into, the state it sets, costs one hero and takes
        /// 0.2 s by default.
        /// </summary>
        private Task Job(string state, float time = 0.2f) => Asset<Task>(state, "_costs", new List<TaskCost> { Cost(_heroes, 1) }, "_workTime", time, "_state", state);

        private static LevelObject Thing(string name, string state, params LevelObjectState[] states)
        {
            var go = Inactive(name);
            // Finds the waypoint that Level created; with no Level call it would find nothing.
            var spot = UnityEngine.Object.FindObjectOfType<Waypoint>();
            Add<WorkComponent>(go, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot });
            return Add<LevelObject>(go, "_states", states.ToList(), "_currentStateName", state);
        }

        private UnityEvent Act()
        {
            var act = new UnityEvent();
            act.AddListener(() => _log.Add("Action"));
            return act;
        }

        private static TaskInQueue Queue(LevelObject target, Task task) => SceneSingleton<TaskManager>.Instance.AddTask(target, task);

        /// <summary>
        /// StateDelay is a non-public nested type of DelayComponentPro, so reflection is used to
        /// build it. A List of that exact type is needed so the list can be assigned to the
        /// stateDelays field. Each tuple is read as (from state, delay in seconds, to state).
        /// </summary>
        private static IList Delays(params (string, float, string)[] rules)
        {
            var type = typeof(DelayComponentPro).GetNestedType("StateDelay", BindingFlags.NonPublic);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (var (from, delay, to) in rules)
            {
                list.Add(Set(Activator.CreateInstance(type), "State1", from, "Delay", delay, "State2", to));
            }
            return list;
        }

        [Fact]
        public void OpeningTheGateMirrorsQueuesActsAndClosesAfterItsDelays()
        {
            Level();
            var lower = Job("Lowered");
            var bridge = Active(Thing("Bridge", "Up", State("Up"), State("Down", lower), State("Lowered")));
            var open = Job("Open");
            var gate = Thing("Gate", "Closed", State("Closed", open), State("Open")).gameObject;
            // The action fires 0.5 s after the gate enters Open, which is expected to come after
            // the bridge has been lowered by its 0.2 s task.
            Add<ActionOnState>(gate, "_event", Act(), "delay", 0.5f, "targetState", "Open");
            // Entering Open queues the lowering task on the bridge; the state change below first
            // moves the bridge to Down, where that task is allowed.
            Add<AssignTask>(gate, "targetState", "Open", "task", lower, "taskInitiator", bridge);
            Add<LevelObjectChangeState>(gate, "settings", new List<LevelObjectChangeState.Settings>
            {
                new LevelObjectChangeState.Settings { statesNameSourceObject = new List<string> { "Open" }, destinationObject = bridge.gameObject, stateNameDestinationObject = "Down" }
            });
            // The gate holds Open for 1 s and then returns to Closed, the last entry expected in
            // the log.
            Add<DelayComponentPro>(gate, "stateDelays", Delays(("Closed", 0f, "Open"), ("Open", 1f, "Closed")));
            gate.SetActive(true);
            Host.RunFrames(1);

            Queue(gate.GetComponent<LevelObject>(), open);
            Host.RunFrames(100);

            Assert.Equal(new[] { "Gate.Open", "Bridge.Down", "Bridge.Lowered", "Action", "Gate.Closed" }, _log);
        }

        [Fact]
        public void DelaysActOnlyInTheirStateAndAStateLeftMeanwhileCancelsTheSwitch()
        {
            Level();
            var open = Job("Open");
            var shut = Job("Shut");
            var gate = Thing("Gate", "Shut", State("Shut", open), State("Open", shut));
            // The destroy delay starts only in Open; leaving Open before it ends must cancel it.
            Add<DelayComponentPro>(gate.gameObject, "stateDelays", Delays(("Open", 1f, "Destroy")));
            Add<ActionOnState>(gate.gameObject, "_event", Act(), "delay", 0.5f, "targetState", "Shut");
            Active(gate);
            Host.RunFrames(1);

            Queue(gate, open);
            Host.RunFrames(25);
            Queue(gate, shut);
            Host.RunFrames(15);
            // Time.timeScale is global; it is set to 0 for 30 frames, and then the log is checked
            // for exactly the open, shut and action entries.
            Time.timeScale = 0f;
            Host.RunFrames(30);
            Assert.Equal(new[] { "Gate.Open", "Gate.Shut", "Action" }, _log);

            // Scaled time resumes; 50 more frames must leave the gate in Shut, proving the earlier
            // destroy switch was cancelled.
            Time.timeScale = 1f;
            Host.RunFrames(50);
            Assert.Equal("Shut", gate.CurrentStateName);
            // Staying in Open this time lets the delay finish, and the gate is expected to be
            // destroyed.
            Queue(gate, open);
            Host.RunFrames(70);
            Assert.True(gate == null);
        }

        [Fact]
        public void RamRunsItsWaypointsInTurnAndAnAlarmCancelsOnlyRobinsWorkOnIt()
        {
            Level();
            var run = Job("RunFinished");
            var ram = Thing("Ram", "Idle", State("Idle", run), State("RunFinished"), State("Ready"));
            var points = new List<GameObject> { new GameObject("W1"), new GameObject("W2") };
            Add<BatteringRam>(ram.gameObject, "waypoints", points.ToList());
            var alarm = Thing("Alarm", "Quiet", State("Quiet"));
            Add<RobinCancelTask>(alarm.gameObject, "statesForCancelTask", new List<string> { "Ring" }, "targetObject", ram.gameObject);
            Active(ram);
            Active(alarm);
            Host.RunFrames(1);
            // Only the first waypoint may be active before any run.
            Assert.True(points[0].activeSelf && !points[1].activeSelf);

            Queue(ram, run);
            Host.RunFrames(5);
            // Ringing while Robin works on the ram cancels that work, so the ram stays Idle and
            // keeps its waypoints.
            alarm.CurrentStateName = "Ring";
            Host.RunFrames(20);
            Assert.Equal("Idle", ram.CurrentStateName);

            // Robin is queued on the alarm's own 0.5 s job first, so the ring is not expected to
            // stop the ram run that follows.
            Queue(alarm, Job("Quiet", 0.5f));
            Queue(ram, run);
            Host.RunFrames(5);
            alarm.CurrentStateName = "Ring";
            Host.RunFrames(50);
            // A finished run is expected to destroy the first waypoint and activate the next.
            Assert.True(points[0] == null && points[1].activeSelf);
            Assert.Equal("Idle", ram.CurrentStateName);
            // Re-enabling the ram must keep its progress so the next run uses W2.
            ram.gameObject.SetActive(false);
            ram.gameObject.SetActive(true);

            Queue(ram, run);
            Host.RunFrames(20);
            Assert.True(points[1] == null);
            // Once the last waypoint is used, the ram is expected to end in Ready instead of Idle.
            Assert.Equal("Ready", ram.CurrentStateName);
            ram.gameObject.SetActive(false);
            // Re-enabling a ram whose waypoints are all gone must log no errors.
            using var logged = new LoggedErrors();
            ram.gameObject.SetActive(true);
            Assert.Empty(logged.Messages);
        }

        [Fact]
        public void ShipWaitsOnLoadingAndHidesHeroesThatFinish()
        {
            Level();
            var ship = Inactive("Ship");
            Add<LevelObject>(ship, "_currentStateName", "Sail");
            Active(Add<Ship>(ship));
            var boat = Active(Add<LevelObject>(Inactive("Boat")));
            var sprites = new[] { _robin, boat }.Select(o => Add<SpriteRenderer>(new GameObject("Sprite") { transform = { parent = o.transform } })).ToArray();
            Host.RunFrames(2);
            // Within two frames the ship is expected to move itself from Sail to waitHeroes.
            Assert.Equal("waitHeroes", ship.GetComponent<LevelObject>().CurrentStateName);

            boat.CurrentStateName = "Finish";
            _robin.CurrentStateName = "Run";
            // Neither another object reaching Finish nor Robin entering Run may hide any sprite.
            Assert.True(sprites[0].enabled && sprites[1].enabled);
            _robin.CurrentStateName = "Finish";
            // Only Robin reaching Finish hides its own sprite.
            Assert.False(sprites[0].enabled);
        }

        [Fact]
        public void CatapultCountsDownItsWorkAndFlashesItsZoneNearTheEnd()
        {
            Level();
            var fire = Job("Fired", 5f);
            var catapult = Thing("Catapult", "Idle", State("Idle"), State("Armed", fire), State("Fired"));
            var aim = Inactive("Aim");
            var text = new GameObject("Time").AddComponent<TextMeshPro>();
            var zone = new GameObject("Zone").AddComponent<SpriteRenderer>();
            zone.color = Color.white;
            Add<TimerShoot>(catapult.gameObject, "aim", aim, "time", text, "statesActivateAim", new List<string> { "Armed" }, "statesDeactivateAim", new List<string> { "Fired" });
            Add<ZoneIndicator>(catapult.gameObject, "zone", zone, "countZoneFlashing", 2, "stateNameClosedZone", "Armed");
            Active(catapult);
            Host.RunFrames(1);

            catapult.CurrentStateName = "Armed";
            // Entering Armed shows the aim and the full 5 s count before any work starts.
            Assert.True(aim.activeSelf);
            Assert.Equal("5", text.text);
            Queue(catapult, fire);
            Host.RunFrames(110);
            // Partway through, the count reads 3 and the zone is still fully transparent.
            Assert.Equal("3", text.text);
            Assert.Equal(0f, zone.color.a);
            Host.RunFrames(40);
            // Near the end the zone flashes; these two samples catch it bright and then faded.
            Assert.True(zone.color.a > 0.8f);
            Host.RunFrames(25);
            Assert.True(zone.color.a < 0.2f);
            Host.RunFrames(100);
            // When the task finishes, the catapult is Fired, the aim is hidden and the zone is
            // left opaque.
            Assert.Equal(("Fired", false, 1f), (catapult.CurrentStateName, aim.activeSelf, zone.color.a));
        }

        [Fact]
        public void BeesSendTheSheriffRunningHalfwayAndFlyOnToTheFinish()
        {
            // No Level call here; the bees need only the sheriff and the finish object.
            var sheriff = Active(Add<LevelObject>(Inactive("Sheriff", 4f), "_currentStateName", "Idle"));
            var finish = Inactive("Finish", 10f);
            using var log = new LoggedErrors();
            var bees = Active(Add<Bees>(Inactive("Bees"), "sheriff", sheriff.gameObject, "finish", finish));
            Host.RunFrames(26);
            Assert.Equal("Run", sheriff.CurrentStateName);

            Host.RunFrames(160);
            // After their run the bees are expected to end at the finish's x of 10 and to have
            // logged no errors.
            Assert.Equal(10f, bees.transform.position.x, 2);
            Assert.Empty(log.Messages);
        }
    }
}
