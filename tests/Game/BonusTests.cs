using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Level;
using Level.Bonuses;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    public class BonusTests
    {
        private readonly CountryHeroesLevel _level;
        private readonly GameObject _prefabs, _robinParticles, _johnParticles;
        private readonly Bonus _shot = Asset<Bonus>("RobinShot", "_duration", 1f), _extra = Asset<Bonus>("Extra");
        private readonly ReduceBonusCooldownBonus _reduce = Asset<ReduceBonusCooldownBonus>("JohnReduce");
        private readonly Sprite[] _frames = { Sprite.Create(null, default, default), Sprite.Create(null, default, default) };
        private readonly Belmera.Common.Audio.AudioData _ready = HeroScene.Sound("Ready"), _on = HeroScene.Sound("On"), _off = HeroScene.Sound("Off");
        private readonly WorkerComponent _hero;
        private readonly Transform _container;
        private readonly TextMeshProUGUI _tip;
        private readonly List<string> _events = new List<string>();

        public BonusTests()
        {
            _level = HeroScene.Build(Asset<CountryHeroesLevelConfig>("Config"));
            ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PersistentResources["RobinUpgrade"] = 1f;
            HeroScene.Tooltip(out _tip);
            Active(Add<EventSystem>(Inactive("EventSystem")));
            _prefabs = new GameObject("Prefabs");
            _prefabs.SetActive(false);
            var button = Child("BonusButton", _prefabs);
            var image = Add<Image>(Child("Button", button));
            Add<Button>(image.gameObject, "_targetGraphic", image);
            Add<BonusButton>(button, "_backgroundImage", Add<Image>(Child("Bg", button)), "frame", Add<Image>(Child("Frame", button)),
                "_readySound", _ready, "_activateSound", _on, "_deactivateSound", _off);
            GameObject robin = new GameObject("Robin"), john = new GameObject("John");
            var heroBonuses = new[]
            {
                Bonus(robin, "RobinUpgrade", new[] { 100f, 1f }, new BonusList { bonuses = new List<Bonus>() }, new BonusList { bonuses = new List<Bonus> { _shot, _extra } }),
                Bonus(john, "JohnUpgrade", new[] { 100f }, new BonusList { bonuses = new List<Bonus> { _reduce } })
            };
            _container = Active(Add<BonusesContainer>(Inactive("Bonuses"), "_bonusButtonPrefab", button, "_heroBonuses", heroBonuses)).transform;
            Active(Add<BonusManualActivator>(Inactive("Activator"), "heroes", new List<GameObject> { robin, john }));
            _hero = HeroScene.Hero("Robin", Asset<WorkerResource>("Hero"));
            (_robinParticles, _johnParticles) = (Inactive("RP"), Inactive("JP"));
            Active(Add<BonusParticles>(_hero.gameObject, "robinParticles", _robinParticles, "johnParticles", _johnParticles));
            HeroScene.Events.AddEventListener<BonusButtonEvent>(e => _events.Add(e.EventSubtype + " " + e.Target.name));
            Host.RunFrames(2);
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        private HeroBonus Bonus(GameObject hero, string upgrade, float[] cooldowns, params BonusList[] lists) => Set(new HeroBonus(), "_heroPrefab", hero,
            "upgradeResource", Asset<Resource>(upgrade), "_cooldowns", cooldowns, "bonusLists", lists, "frames", _frames.ToList(), "_titleKey", "ROBIN", "_descriptionKey", "bonus");

        private BonusButton Button(int index) => _container.GetComponentsInChildren<BonusButton>()[index];

        [Fact]
        public void HeroButtonCoolsDownActivatesItsBonusesForTheDurationAndShowsItsTooltip()
        {
            var robin = Button(0);
            Assert.Equal(2, _container.childCount);
            Assert.Contains(_frames[1], robin.GetComponentsInChildren<Image>().Select(i => i.sprite));
            robin.Activate();
            Host.RunFrames(55);
            Assert.Equal(new[] { "BonusReady RobinShot" }, _events);
            robin.Activate();
            Assert.True(_robinParticles.activeSelf);
            Host.RunFrames(55);

            Assert.Equal(new[] { "BonusReady RobinShot", "BonusActivated RobinShot", "BonusActivated Extra", "BonusDeactivated RobinShot" }, _events);
            Assert.Equal(new[] { _ready.Clip, _on.Clip, _off.Clip }, HeroScene.Played());
            Assert.False(_robinParticles.activeSelf);

            Host.SetPointer(robin.gameObject);
            Host.RunFrames(1);
            Assert.Equal("<b>Robin</b>\nBonus", _tip.text);
            Assert.True(_tip.gameObject.activeSelf);
            Host.SetPointer(null);
            Host.RunFrames(1);
            Assert.False(_tip.gameObject.activeSelf);
        }

        [Fact]
        public void AReduceCooldownBonusEndsTheOtherButtonsCooldownsAndAThankfulVillagerShortensThem()
        {
            var villager = Active(Add<Villager>(Add<LevelObject>(Inactive("Villager")).gameObject, "deltaTime", 100f)).GetComponent<LevelObject>();
            _level.AddBonus(_reduce);
            Host.RunFrames(1);
            Assert.Equal(new[] { "BonusReady RobinShot" }, _events);

            villager.CurrentStateName = "Thanks";
            Host.RunFrames(1);
            Assert.Equal(new[] { "BonusReady RobinShot", "BonusReady JohnReduce" }, _events);
        }

        [Fact]
        public void JohnsParticlesShowWhileHisBonusRunsAndTheWorkerWorks()
        {
            Bonus john = Asset<Bonus>("JohnWork");
            HeroScene.Events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusActivated, john));
            Assert.False(_johnParticles.activeSelf);
            HeroScene.Events.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskExecution, _hero));
            Assert.True(_johnParticles.activeSelf);
            HeroScene.Events.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskCompleted, _hero));
            Assert.False(_johnParticles.activeSelf);
            HeroScene.Events.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskExecution, _hero));
            HeroScene.Events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusDeactivated, john));
            Assert.False(_johnParticles.activeSelf);
        }

        [Fact]
        public void AdditionalWorkerSpawnsAtHeroesStartAndLeavesOnceIdleAfterTheBonus()
        {
            var heroes = new GameObject("Heroes");
            var start = Child("Start", heroes);
            start.tag = "HeroesStart";
            start.transform.position = new Vector3(5f, 1f, 0f);
            var camera = Child("Camera", Inactive("RenderCamera"));
            Add<Camera>(camera).targetTexture = new RenderTexture(64, 64, 16);
            var pool = Add<RendererCameraPool>(Inactive("Pool"), "cameras", new List<RendererCamera> { Active(Add<RendererCamera>(camera.transform.parent.gameObject)) });
            Active(pool);
            var model = Child("Model", _prefabs);
            model.AddComponent<Animator>();
            var worker = Child("Extra", _prefabs);
            worker.AddComponent<Animator>();
            var sprite = worker.AddComponent<SpriteRenderer>();
            sprite.sharedMaterial = new Material(Shader.Find("Unit"));
            Add<RenderedUnit>(worker, "sprite", sprite, "prefab", model, "levelObject", worker.AddComponent<LevelObject>());
            var bonus = Asset<AdditionalWorkerBonus>("Worker", "_duration", 1f, "_workerPrefab", worker);

            _level.AddBonus(bonus);
            var spawned = heroes.GetComponentsInChildren<LevelObject>().Single();
            Assert.Equal(("RunToBase", new Vector3(5f, 1f, 0f)), (spawned.CurrentStateName, spawned.transform.position));
            Host.RunFrames(55);
            Assert.Equal("RunToBase", spawned.CurrentStateName);

            spawned.CurrentStateName = "Idle";
            Assert.Equal("FinishRun", spawned.CurrentStateName);
        }
    }
}
