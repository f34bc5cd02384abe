using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Level.Gizborn;
using Tests.Support;
using UnityEngine;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    public class GizbornTests
    {
        private int _shots;

        public GizbornTests()
        {
            J3.Services();
            J3.Level();
            BaseGizborn.GizbornShootHandler = () => _shots++;
            BaseGizborn.OnUpdateTargets = null;
        }

        private static LevelObject Lo(string name, string state)
        {
            var go = Inactive(name);
            return Add<LevelObject>(go, "_currentStateName", state);
        }

        private static LevelObject Wall(string name)
        {
            var wall = Lo(name, "Up");
            Add<WallEpics_lvl_18_Target>(wall.gameObject, "_statesRelease", Set(new LevelObjectStatesList(), "_states", new List<string> { "Up" }), "statesActions", new LevelObjectStatesList());
            return Active(wall);
        }

        private static LevelObject Catapult(GameObject danger)
        {
            var catapult = Lo("Catapult", "Idle");
            var fire = Set(new LevelObjectStatesList(), "_states", new List<string> { "Fire" });
            catapult.gameObject.Add<CatapultaEpics_lvl_18_Gizborn>(("stateCheckTarget", "Aim"), ("statesActions", fire), ("stateClosedDanger", fire), ("dangerSigh", danger));
            return Active(catapult);
        }

        [Fact]
        public void FreeTargetsAreCaughtOneShotEachShotsCancelWorkAndSendRobinBack()
        {
            var spot = J3.Road();
            J3.Hero("John").SetActive(true);
            var robin = Active(Lo("Robin", "SpecialAction"));
            robin.tag = "Robin";
            var repair = J3.Asset<Task>("Repair", ("_workTime", 5f));
            var tower = J3.Workplace("Tower", spot, State("Broken", repair));
            tower.gameObject.AddComponent<TaskCancelOnPlaceShot>();
            tower.gameObject.SetActive(true);
            var walls = new[] { Wall("Wall1"), Wall("Wall2"), Wall("Wall3") };
            var danger = new GameObject("Danger");
            var catapult = Catapult(danger);
            Host.RunFrames(1);
            SceneSingleton<TaskManager>.Instance.AddTask(tower, repair);
            Host.RunFrames(5);
            Assert.True(tower.GetComponent<WorkComponent>().WorkStarted);
            walls[1].GetComponent<WallEpics_lvl_18_Target>().SelectStateCatched();
            walls[1].CurrentStateName = "Down";

            catapult.CurrentStateName = "Aim";
            catapult.CurrentStateName = "Fire";

            Assert.Equal(2, _shots);
            Assert.Equal(new[] { "Catched", "Down", "Catched" }, System.Array.ConvertAll(walls, w => w.CurrentStateName));
            Assert.Null(tower.GetComponent<WorkComponent>().CurrentTask);
            Assert.Equal("RunToBase", robin.CurrentStateName);
            Assert.False(danger.activeSelf);

            walls[1].CurrentStateName = "Up";
            catapult.CurrentStateName = "Aim";
            catapult.CurrentStateName = "Fire";
            Assert.Equal(3, _shots);
            Assert.Equal("Catched", walls[1].CurrentStateName);
        }

        [Fact]
        public void TargetsAddedLaterAreFoundOnlyAfterUpdateTargets()
        {
            var catapult = Catapult(new GameObject("Danger"));
            Host.RunFrames(1);
            var wall = Wall("Wall");
            Host.RunFrames(1);

            catapult.CurrentStateName = "Aim";
            catapult.CurrentStateName = "Fire";
            Assert.Equal("Up", wall.CurrentStateName);

            BaseGizborn.OnUpdateTargets();
            catapult.CurrentStateName = "Aim";
            catapult.CurrentStateName = "Fire";
            Assert.Equal(("Catched", 1), (wall.CurrentStateName, _shots));
        }

        [Fact]
        public void ArrowRisesAndFallsAtThePosition()
        {
            var prefab = Inactive("ArrowPrefab");
            Add<ArrowGizborn>(prefab, "timeLive", 0.5f);
            var shooter = new GameObject("Arrows").Add<ArrowPositionShotToGizborn>(("arrow", prefab.GetComponent<ArrowGizborn>()));
            var arrow = shooter.transform.GetChild(0);
            Assert.False(arrow.gameObject.activeSelf);

            shooter.SetArrowPosition(new Vector3(4, 1, 0));
            Assert.Equal((new Vector3(4, 1, 0), new Vector3(2, 2, 2)), (arrow.position, arrow.localScale));
            Host.RunFrames(25);
            Assert.Equal(26, arrow.position.y, 3);
            Host.RunFrames(25);
            Assert.Equal(1, arrow.position.y, 3);
            Host.RunFrames(1);
            Assert.False(arrow.gameObject.activeSelf);
        }

        [Fact]
        public void TheRenderedGizbornAnimatorPlaysTheStatesClip()
        {
            var gizborn = Lo("Gizborn", "Idle");
            gizborn.gameObject.AddComponent<Animator>();
            Active(gizborn);
            var clip = new AnimationClip { name = "shoot" };
            new GameObject("Animations").Add<GizbornAnimations>(("levelObject", gizborn), ("pairs", new List<AnimationsStates> { new AnimationsStates { state = "Fire", animationClip = clip } }));
            var pool = Inactive("Pool");
            var cameras = new List<RendererCamera>();
            foreach (var name in new[] { "Knight", "Gizborn" })
            {
                var cam = new GameObject("Camera" + name);
                cam.transform.SetParent(pool.transform);
                cam.AddComponent<Camera>().targetTexture = new RenderTexture(8, 8, 0);
                cameras.Add(cam.AddComponent<RendererCamera>());
            }
            Active(Add<RendererCameraPool>(pool, "cameras", cameras));
            Host.RunFrames(1);
            gizborn.CurrentStateName = "Fire";

            var played = new List<string>();
            var prefabs = Inactive("Prefabs");
            foreach (var name in new[] { "Knight", "Gizborn" })
            {
                var model = new GameObject(name + "Model");
                model.transform.SetParent(prefabs.transform);
                new GameObject(name, typeof(Animator)).transform.SetParent(model.transform);
                var sprite = Inactive(name + "Unit").AddComponent<SpriteRenderer>();
                sprite.sharedMaterial = new Material(Shader.Find("Unit"));
                var unit = Active(Add<RenderedUnit>(sprite.gameObject, "sprite", sprite, "prefab", model, "levelObject", gizborn));
                unit.ForceInit();
                gizborn.CurrentStateName = "Idle";
                gizborn.CurrentStateName = "Fire";
                played.Add(unit.Animator3D.LastPlayedState);
            }
            Assert.Equal(new[] { null, "shoot" }, played);
        }
    }
}
