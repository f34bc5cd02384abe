using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Tests.Support;
using UnityEngine;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    public class NannyTests
    {
        private readonly Waypoint _spot;
        private readonly LevelObject _nanny;
        private readonly Resource _lever = J3.Asset<Resource>("Lever");

        public NannyTests()
        {
            J3.Services();
            Porridge.countSpawnHeroes = 0;
            Porridge.HeroSpawnHandler = null;
            J3.Level();
            _spot = J3.Road();
            var go = Inactive("Nanny");
            _nanny = Add<LevelObject>(go, "_currentStateName", "PreIdle");
            Add<Nanny>(go, "porridgePrefab", Inactive("Porridge"), "statesChooseHero", new List<string> { "Choose 1", "Choose 2" }, "statesShootHero", new List<string> { "Shoot 1" });
            Add<NannyQuitPreIdle>(go, "stateAfterQuitPreIdle", "Idle 1");
            Add<ChangeNannyPhase>(go, "leverResource", _lever, "statePhase2", "Idle 2", "statePhase3", "Idle 3", "statePhase4", "Idle 4");
            go.SetActive(true);
        }

        private Porridge Hero(string name)
        {
            var go = J3.Hero(name);
            go.AddComponent<CircleCollider2D>();
            var unit = new GameObject(name + "InPorridge", typeof(Animator));
            unit.SetActive(false);
            unit.transform.SetParent(go.transform);
            Add<WorkComponent>(go, "_workpoint", _spot, "_waypoints", new List<Waypoint> { _spot });
            var porridge = Add<Porridge>(go, "body", go.AddComponent<SpriteRenderer>(), "unitInPorridge", unit, "statesCheckChange", Set(new LevelObjectStatesList(), "_states", new List<string> { "Idle" }));
            go.SetActive(true);
            return porridge;
        }

        [Fact]
        public void TheNannyHitsAFreeHeroWhoStaysInPorridgeUntilATaskItInitiatedCompletes()
        {
            var robin = Hero("Robin");
            var john = Hero("John");
            J3.Hero("Will").SetActive(true);
            Host.RunFrames(1);
            Assert.Equal("Idle 1", _nanny.CurrentStateName);
            john.SelectStatePorridge();

            _nanny.CurrentStateName = "Choose 1";
            _nanny.CurrentStateName = "Shoot 1";
            Host.RunFrames(40);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Porridge(Clone)");
            Host.RunFrames(20);

            var lo = robin.GetComponent<LevelObject>();
            Assert.Equal(("Porridge", true, false, 0.75f), (lo.CurrentStateName, robin.IsBusy, robin.GetComponent<SpriteRenderer>().enabled, robin.GetComponent<CircleCollider2D>().radius));
            var unit = robin.transform.GetChild(0).gameObject;
            Assert.Equal((true, "Idle"), (unit.activeSelf, unit.GetComponent<Animator>().LastPlayedState));
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Porridge(Clone)");
            var free = J3.Asset<Task>("Free", ("_workTime", 0.1f), ("_state", "Idle"));
            SceneSingleton<TaskManager>.Instance.AddTask(lo, free);
            Host.RunFrames(20);
            Assert.Equal(("Idle", false, true, 0.1f), (lo.CurrentStateName, robin.IsBusy, robin.GetComponent<SpriteRenderer>().enabled, robin.GetComponent<CircleCollider2D>().radius));
            Assert.False(unit.activeSelf);
        }

        [Fact]
        public void WithNoFreeHeroTheNannyReturnsToIdleKeepingTheDigitsAndMappedStatesKeepThem()
        {
            var target = Active(Add<LevelObject>(Inactive("Door"), "_currentStateName", "Shut7"));
            Add<NannyChangeState>(_nanny.gameObject, "settings", new List<NannyChangeState.Settings> { new NannyChangeState.Settings { stateNameSourceObject = "Idle 2", destinationObject = target.gameObject, stateNameDestinationObject = "Open" } });
            Hero("Robin").SelectStatePorridge();
            Host.RunFrames(1);

            _nanny.CurrentStateName = "Choose 2";

            Assert.Equal(("Idle 2", "Open7"), (_nanny.CurrentStateName, target.CurrentStateName));
        }

        [Fact]
        public void LeverCountsSelectThePhases()
        {
            var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
            Host.RunFrames(1);
            var seen = new List<string>();
            for (var count = 1; count <= 4; count++)
            {
                level.ModifyResourceCount(_lever, count);
                seen.Add(_nanny.CurrentStateName);
            }
            Assert.Equal(new[] { "Idle 2", "Idle 3", "Idle 4", "Idle 4" }, seen);
        }
    }
}
