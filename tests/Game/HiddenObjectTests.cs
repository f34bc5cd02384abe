using System.Collections.Generic;
using System.IO;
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
using Belmera.Utils.Singleton;
using Level;
using Profile;
using TMPro;
using Tests.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Game
{
    /// <summary>Scenes of jobs 17-23: framework services, camera, level, input.</summary>
    internal static class J3
    {
        public static CountryHeroesPlayerProfile Profile => SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

        /// <summary>Resets the engine, forgets the saved profile and adds the services and a main camera at the origin.</summary>
        public static void Services(bool newProfile = true)
        {
            Host.Reset();
            if (newProfile) File.Delete(Path.Combine(Application.persistentDataPath, "Player.json"));
            var s = new GameObject("Services");
            s.SetActive(false);
            s.AddComponent<EventManager>(); s.AddComponent<ProfileManager>(); s.AddComponent<LocalizationManager>(); s.AddComponent<AudioManager>(); s.AddComponent<EventSystem>();
            s.SetActive(true);
            var cam = new GameObject("Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
        }

        /// <summary>The profile as saved on disk.</summary>
        public static CountryHeroesPlayerProfile Saved() => System.Text.Json.JsonSerializer.Deserialize<CountryHeroesPlayerProfile>(
            File.ReadAllText(Path.Combine(Application.persistentDataPath, "Player.json")), new System.Text.Json.JsonSerializerOptions { IncludeFields = true });

        public static T Asset<T>(string name, params (string, object)[] fields) where T : ScriptableObject
        {
            var a = ScriptableObject.CreateInstance<T>();
            a.name = name;
            foreach (var (n, v) in fields) Host.SetField(a, n, v);
            return a;
        }

        /// <summary>The level with its config, and the task manager.</summary>
        public static CountryHeroesLevel Level(params (string, object)[] config)
        {
            new GameObject("Tasks").AddComponent<TaskManager>();
            return new GameObject("Level").Add<CountryHeroesLevel>(("_levelConfig", Asset<CountryHeroesLevelConfig>("Config", config)));
        }

        /// <summary>The heroes' flag point at (10, 0) and a work spot 0.3 right of it, joined.</summary>
        public static Waypoint Road()
        {
            var flag = ModelScene.Point<NavGraphPoint>("Flag", 10, 0);
            flag.tag = "HeroesFlag";
            var spot = ModelScene.Point<Waypoint>("Spot", 10.3f, 0);
            ModelScene.Edge(flag, spot);
            return spot;
        }

        /// <summary>An idle worker at the flag, inactive for more components.</summary>
        public static GameObject Hero(string name)
        {
            var go = ModelScene.Inactive(name, 10, 0);
            ModelScene.Add<LevelObject>(go, "_currentStateName", "Idle");
            ModelScene.Add<RunnerComponent>(go, "_speed", 10f);
            ModelScene.Add<WorkerComponent>(go, "_resource", Asset<WorkerResource>(name));
            return go;
        }

        /// <summary>An inactive level object in its first state, worked at the spot.</summary>
        public static LevelObject Workplace(string name, Waypoint spot, params LevelObjectState[] states)
        {
            var go = ModelScene.Inactive(name);
            ModelScene.Add<WorkComponent>(go, "_workpoint", spot, "_waypoints", new List<Waypoint> { spot });
            return ModelScene.Add<LevelObject>(go, "_states", new List<LevelObjectState>(states), "_currentStateName", states[0].Name);
        }

        public static Sprite Sprite(string name)
        {
            var s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            s.name = name;
            return s;
        }

        public static T Ui<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>Points at a UI object and clicks it.</summary>
        public static void Press(GameObject ui)
        {
            Host.SetPointer(ui);
            Host.SetMouseButton(0, true);
            Host.RunFrames(1);
            Host.SetMouseButton(0, false);
            Host.RunFrames(1);
        }

        public static void Mouse(Vector3 world) => Host.SetMouse(Camera.main.WorldToScreenPoint(world));

        /// <summary>Clicks the world origin and plays a frame.</summary>
        public static void Click()
        {
            Mouse(Vector3.zero);
            Host.SetMouseButton(0, true);
            Host.RunFrames(1);
            Host.SetMouseButton(0, false);
            Host.RunFrames(1);
        }
    }

    public class HiddenObjectTests
    {
        private readonly Resource _hob = J3.Asset<Resource>("HOB", ("_sprite", new[] { J3.Sprite("hob") }));

        public HiddenObjectTests() => J3.Services();

        private void Scene()
        {
            J3.Level(("_numForHobs", "5"), ("_hobResource", _hob));
            var go = new GameObject("Hob");
            go.AddComponent<BoxCollider2D>();
            go.Add<HiddenObject>(("objectResource", _hob), ("particles", new GameObject("Particles")), ("num", HobNum.B));
        }

        [Fact]
        public void ClickDuringPlaySavesTheFindShowsItAndItNeverAppearsAgain()
        {
            Scene();
            var count = J3.Ui<TextMeshProUGUI>("Count");
            var icon = J3.Ui<Image>("Icon");
            var window = J3.Ui<RectTransform>("Window");
            window.anchoredPosition = new Vector2(-200, 0);
            window.gameObject.Add<HiddenObjectWindow>(("msgKey", "UI_hob_found"), ("icon", icon), ("msgText", J3.Ui<TextMeshProUGUI>("Msg")), ("countText", count), ("speed", 1000f));
            J3.Profile.SavePersistentResourceCount("HOB5A", 1);
            Host.RunFrames(1);

            J3.Click();

            Assert.Null(Object.FindObjectOfType<HiddenObject>());
            Assert.Equal(1, J3.Profile.GetPersistentResourceCount("HOB5B"));
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Particles(Clone)");
            Assert.Equal("2/3", count.text);
            Assert.Equal("hob", icon.sprite.name);
            Host.RunFrames(10);
            Assert.Equal(0, window.anchoredPosition.x, 1);
            Host.RunFrames(70);
            Assert.Equal(-200, window.anchoredPosition.x, 1);

            J3.Services(false);
            Scene();
            Host.RunFrames(1);
            Assert.Null(Object.FindObjectOfType<HiddenObject>());
        }

        [Fact]
        public void ClickWhilePausedFindsNothing()
        {
            Scene();
            Host.RunFrames(1);
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;

            J3.Click();

            Assert.NotNull(Object.FindObjectOfType<HiddenObject>());
            Assert.Equal(0, J3.Profile.GetPersistentResourcesCount("HOB"));
        }

        [Fact]
        public void CounterAndTooltipShowTheSavedFinds()
        {
            J3.Profile.SavePersistentResourceCount("HOB5A", 1);
            J3.Profile.SavePersistentResourceCount("HOB7C", 1);
            var counter = J3.Ui<TextMeshProUGUI>("Counter");
            counter.gameObject.Add<HobCounter>(("resource", _hob), ("postfix", "/150"));
            var t = new[] { J3.Ui<TextMeshProUGUI>("Title"), J3.Ui<TextMeshProUGUI>("Description"), J3.Ui<TextMeshProUGUI>("Level") };
            var i = new[] { J3.Ui<Image>("Item"), J3.Ui<Image>("Bonus"), J3.Ui<Image>("Head"), J3.Ui<Image>("Frame") };
            var tooltip = J3.Ui<RectTransform>("Tooltip").gameObject.Add<HiddenObjectTooltip>(("frames", new[] { J3.Sprite("f0"), J3.Sprite("f1"), J3.Sprite("f2") }),
                ("title", t[0]), ("description", t[1]), ("bonusLevel", t[2]), ("itemIcon", i[0]), ("bonusIcon", i[1]), ("headIcon", i[2]), ("frameIcon", i[3]));
            Host.RunFrames(1);
            Assert.Equal("2/150", counter.text);
            Assert.False(tooltip.gameObject.activeSelf);

            tooltip.Show(Vector3.one, "Sword", new[] { J3.Sprite("item"), J3.Sprite("bonus"), J3.Sprite("head") }, 2);
            Assert.Equal(new[] { "Sword", LocalizationManager.GetStringInEditor("UI_meta_description"), LocalizationManager.GetStringInEditor("UI_current_level") + " 2/3" }, System.Array.ConvertAll(t, x => x.text));
            Assert.Equal("f2", i[3].sprite.name);
            Assert.True(tooltip.gameObject.activeSelf && i[0].gameObject.activeSelf);

            tooltip.Show(Vector3.one, "Hat", new[] { J3.Sprite("item"), J3.Sprite("hat") });
            Assert.Equal(new[] { "Hat", LocalizationManager.GetStringInEditor("UI_meta_description_none"), "" }, System.Array.ConvertAll(t, x => x.text));
            Assert.Equal("hat", i[2].sprite.name);
            Assert.False(i[0].gameObject.activeSelf || i[1].gameObject.activeSelf || i[3].gameObject.activeSelf);
        }
    }
}
