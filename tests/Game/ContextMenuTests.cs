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
using Level;
using Level.ContextMenu;
using Level.Tutorial;
using TMPro;
using UnityEngine;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    /// <summary>A level scene as the game joins it: services, level, task manager and main camera.</summary>
    internal static class HeroScene
    {
        public static EventManager Events => EventManager.Instance;

        public static AudioData Sound(string name) => Asset<AudioData>(name, "_clip", AudioClip.Create(name, 1, 1, 1, false));

        public static List<AudioClip> Played() => Object.FindObjectOfType<AudioManager>().GetComponent<AudioSource>().Played.Select(p => p.Clip).ToList();

        public static CountryHeroesLevel Build(CountryHeroesLevelConfig config, params ResourceValue[] start)
        {
            Host.Reset();
            File.Delete(Path.Combine(Application.persistentDataPath, "Player.json"));
            var services = Inactive("Services");
            Add<EventManager>(services);
            Add<ProfileManager>(services);
            Add<LocalizationManager>(services);
            Add<AudioManager>(services);
            services.SetActive(true);
            var camera = Inactive("Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Active(Add<Camera>(camera));
            Set(config, "_startResources", start.ToList());
            Active(Add<TaskManager>(Inactive("Tasks")));
            return Active(Add<CountryHeroesLevel>(Inactive("Level"), "_levelConfig", config));
        }

        public static WorkerComponent Hero(string name, WorkerResource resource, float x = 0f)
        {
            var hero = Inactive(name, x);
            Add<LevelObject>(hero, "_currentStateName", "Idle");
            Add<RunnerComponent>(hero, "_speed", 3f);
            return Active(Add<WorkerComponent>(hero, "_resource", resource));
        }

        public static Tooltip Tooltip(out TextMeshProUGUI text)
        {
            var go = Inactive("Tooltip");
            text = Add<TextMeshProUGUI>(go);
            return Active(Add<Tooltip>(go, "_text", text));
        }
    }

    public class ContextMenuTests
    {
        private readonly Resource _wood = Asset<Resource>("Wood");
        private readonly WorkerResource _heroes = Asset<WorkerResource>("Hero");
        private readonly Task _repair;
        private readonly CountryHeroesLevel _level;
        private readonly NavGraphEdge _road;
        private readonly WorkerComponent _hero;
        private readonly LevelObject _bridge;
        private readonly WorkComponent _work;
        private readonly AudioData _fail = HeroScene.Sound("Fail"), _click = HeroScene.Sound("Click");
        private readonly TextMeshProUGUI _tip;
        private readonly GameObject _marker, _fog;
        private readonly TutorialUI _tutorial;
        private readonly List<string> _events = new List<string>();
        private readonly List<ITriggerHandler> _stops = new List<ITriggerHandler>();

        public ContextMenuTests()
        {
            _repair = Asset<Task>("Repair", "_costs", new List<TaskCost> { Cost(_wood, 2), Cost(_heroes, 1) }, "_workTime", 1f, "_state", "Fixed");
            _level = HeroScene.Build(Asset<CountryHeroesLevelConfig>("Config"), new ResourceValue { Resource = _wood, Count = 5 });
            _marker = new GameObject("Marker");
            var basePoint = Point<NavGraphPoint>("Base", 0f, 0f);
            basePoint.tag = "Base";
            var spot = Point<Waypoint>("Spot", 3f, 0f);
            _road = Edge(basePoint, spot);
            Edge(basePoint, Point<NavGraphPoint>("Yard", -3f, 0f));
            _hero = HeroScene.Hero("Robin", _heroes);
            var bridge = Inactive("Bridge", 3f, 1f);
            Add<BoxCollider2D>(bridge);
            _bridge = Add<LevelObject>(bridge, "_states", new List<LevelObjectState> { State("Broken", _repair), State("Fixed") }, "_currentStateName", "Broken");
            _work = Active(Add<WorkComponent>(bridge, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot }));
            _fog = Inactive("Fog", 100f);
            _fog.tag = "Fog";
            _fog.layer = 2;
            Active(Add<BoxCollider2D>(_fog));
            HeroScene.Tooltip(out _tip);
            Active(Add<BlockedPathDrawer>(Inactive("Drawer"), "_marker", _marker));
            _tutorial = Active(Add<TutorialUI>(Inactive("Tutorial"), "_window", new GameObject("Window").AddComponent<RectTransform>(), "_arrows", new RectTransform[0],
                "_arrowGoodDeeds1", new GameObject("A1"), "_arrowGoodDeeds2", new GameObject("A2"), "_arrowAbil1", new GameObject("A3")));
            Active(Add<ContextMenu>(Inactive("Menu"), "_baseTag", "Base", "TaskUnavailableSound", _fail, "_levelObjectClick", _click));
            HeroScene.Events.AddEventListener<ContextMenuEvent>(e => _events.Add("Menu " + e.Target.name));
            HeroScene.Events.AddEventListener<NoResourceEvent>(e => _events.Add(e.EventSubtype + " " + e.Target?.name));
            HeroScene.Events.AddEventListener<TriggerHandlerEvent>(e => _stops.Add(e.Target));
            Host.RunFrames(1);
        }

        private void RightClick()
        {
            Host.SetMouse(Camera.main.WorldToScreenPoint(_bridge.transform.position));
            Host.SetMouseButton(1, true);
            Host.RunFrames(1);
            Host.SetMouseButton(1, false);
            Host.RunFrames(1);
        }

        private ITriggerHandler Listen(BaseTrigger trigger)
        {
            var handler = trigger.GetHandler();
            handler.Start();
            return handler;
        }

        [Fact]
        public void RightClickOnAnAffordableObjectQueuesItsFirstTaskAndTheHeroCompletesIt()
        {
            RightClick();
            Assert.Same(_repair, _work.CurrentTask.Task);
            Assert.Equal(new[] { _click.Clip }, HeroScene.Played());

            Host.RunFrames(150);
            Assert.Equal("Fixed", _bridge.CurrentStateName);
            Assert.Equal(3, _level.GetResourceCount(_wood));
        }

        [Fact]
        public void RightClickOnAQueuedUnstartedTaskCancelsItUnlessTheTutorialForbids()
        {
            RightClick();
            Host.SetField(_tutorial, "noCancelable", true);
            RightClick();
            Assert.NotNull(_work.CurrentTask);

            Host.SetField(_tutorial, "noCancelable", false);
            RightClick();
            Assert.Null(_work.CurrentTask);
            Assert.Equal(5, _level.GetResourceCount(_wood));
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ShortResourcesRaiseTheirEventsPerMissingResourceAndTheTooltip(bool heroBusy)
        {
            var fits = Listen(Asset<ContextMenuTrigger>("T", "_task", _repair, "_eventType", ContextMenuEventType.NO_RESOURCE));
            Listen(Asset<ContextMenuTrigger>("Other", "_task", Asset<Task>("Other"), "_eventType", ContextMenuEventType.NO_RESOURCE));
            _level.ModifyResourceCount(_wood, 1);
            if (heroBusy)
            {
                _hero.GetComponent<LevelObject>().CurrentStateName = "Porridge";
            }

            RightClick();

            Assert.Null(_work.CurrentTask);
            Assert.Equal(new[] { _fail.Clip }, HeroScene.Played());
            var expected = new List<string> { "STOP_BLINK ", "Menu Repair", "NO_RESOURCE Wood" };
            expected.AddRange(heroBusy ? new[] { "Menu Repair", "NO_RESOURCE Hero" } : new string[0]);
            Assert.Equal(expected, _events);
            Assert.Equal(new[] { fits }, _stops);
            Assert.Equal(heroBusy ? "Not enough heroes!" : "\n 1/2\n 1/1", _tip.text);
        }

        [Fact]
        public void NoPathPlaysTheSoundShowsTheTooltipAndTheBlockedPath()
        {
            var handler = Listen(Asset<BlockedPathTrigger>("T"));
            _road.Closed = true;

            RightClick();

            Assert.Null(_work.CurrentTask);
            Assert.Equal(new[] { _fail.Clip }, HeroScene.Played());
            Assert.Equal("There is no way there!", _tip.text);
            Assert.True(_marker.activeSelf);
            Assert.Equal(new Vector3(3f, 0f, 0f), _marker.transform.position);
            Assert.Equal(new[] { handler }, _stops);
        }

        [Fact]
        public void RoofAndRestrictionsSwallowTheClickAndFogShowsItsTooltip()
        {
            var roof = Inactive("Roof", 3f, 1f);
            roof.tag = "Roof";
            roof.layer = 2;
            Active(Add<BoxCollider2D>(roof));
            RightClick();
            roof.SetActive(false);
            _level.LevelConfig.RestrictedTasks.Add(_repair);
            RightClick();
            _level.LevelConfig.RestrictedTasks.Clear();
            Host.SetField(_tutorial, "_restrictedTasks", new[] { Asset<Task>("Other") });
            RightClick();
            Assert.Null(_work.CurrentTask);
            Assert.Empty(HeroScene.Played());
            Assert.False(_tip.gameObject.activeSelf);

            _fog.transform.position = _bridge.transform.position;
            RightClick();
            Assert.Equal("Clear the fog first.", _tip.text);
        }

        [Fact]
        public void TutorialTriggerFitsOnlyItsStepIndex()
        {
            var handler = Listen(Asset<TutorialTrigger>("T", "_tutorialIndex", 2, "_eventType", TutorialEventType.Hide));

            HeroScene.Events.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, 1));
            Assert.Empty(_stops);
            HeroScene.Events.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, 2));
            Assert.Equal(new[] { handler }, _stops);
        }
    }
}
