/*
 * Tests the nanny boss level, rebuilt from "level_nanny" on each load. The nanny starts in PreIdle
 * and has a porridge prefab, choose and shoot states, and a phase changer driven by a lever
 * resource. Hero adds a Porridge component, collider, work site and hidden "Unit" child to a
 * LevelScene hero. The tests check that a thrown porridge traps a free hero until a task frees it,
 * that a hero destroyed before the throw is not hit, and the phase changes made by levers.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ModelScene;
using static Tests.Game.LevelScene;

namespace Tests.Game;

public class NannyTests
{
    private Waypoint _spot;
    private LevelObject _nanny;
    private readonly Resource _lever = Asset<Resource>("Lever");

    public NannyTests()
    {
        Services();
        Host.RegisterScene("level_nanny", Build);
        SceneManager.LoadScene("level_nanny");
    }

    private void Build()
    {
        Lvl();
        _spot = Road();
        var go = Inactive("Nanny");
        // The asserts expect the nanny to leave PreIdle for "Idle 1" by itself.
        _nanny = Add<LevelObject>(go, "_currentStateName", "PreIdle");
        var prefab = new GameObject("Porridge");
        prefab.transform.SetParent(Inactive("Prefabs").transform);
        Add<Nanny>(go, "porridgePrefab", prefab, "statesChooseHero", new List<string> { "Choose 1", "Choose 2" }, "statesShootHero", new List<string> { "Shoot 1" });
        Add<NannyQuitPreIdle>(go, "stateAfterQuitPreIdle", "Idle 1");
        Active(Add<ChangeNannyPhase>(go, "leverResource", _lever, "statePhase2", "Idle 2", "statePhase3", "Idle 3", "statePhase4", "Idle 4"));
    }

    private Porridge Hero(string name)
    {
        var go = LevelScene.Hero(name);
        go.AddComponent<CircleCollider2D>();
        new GameObject("Unit", typeof(Animator)).transform.SetParent(go.transform);
        // The "Unit" child starts hidden; it is expected to show while the hero is trapped.
        go.transform.GetChild(0).gameObject.SetActive(false);
        Add<WorkComponent>(go, "_workpoint", _spot, "_waypoints", new List<Waypoint> { _spot });
        return Active(Add<Porridge>(go, "body", go.AddComponent<SpriteRenderer>(), "unitInPorridge", go.transform.GetChild(0).gameObject, "statesCheckChange", Set(new LevelObjectStatesList(), "_states", new List<string> { "Idle" })));
    }

    /// <summary>
    /// State, busy flag, sprite visibility, collider radius and "Unit" visibility.
    /// </summary>
    private static (string, bool, bool, float, bool) Look(Porridge p) =>
        (p.GetComponent<LevelObject>().CurrentStateName, p.IsBusy, p.GetComponent<SpriteRenderer>().enabled, p.GetComponent<CircleCollider2D>().radius, p.transform.GetChild(0).gameObject.activeSelf);

    private static int Flying() => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Porridge(Clone)").Length;

    [Fact]
    public void AFreeHeroIsHitAndFreedByItsTask()
    {
        // This Robin is built before level_nanny is loaded again; the asserts use only the heroes
        // built after that load.
        Hero("Robin");
        Host.RunFrames(1);
        SceneManager.LoadScene("level_nanny");
        var robin = Hero("Robin");
        var john = Hero("John");
        LevelScene.Hero("Will").SetActive(true);
        Host.RunFrames(1);
        Assert.Equal("Idle 1", _nanny.CurrentStateName);
        // John is set aside with SelectStatePorridge and Will has no Porridge, so the throw is
        // expected to hit Robin.
        john.SelectStatePorridge();

        _nanny.CurrentStateName = "Choose 1";
        _nanny.CurrentStateName = "Shoot 1";
        Host.RunFrames(40);
        // One porridge is in flight at 40 frames. By 60 Robin is trapped: busy, sprite off, radius
        // 0.75, Unit shown, model animator on "Idle".
        Assert.Equal(1, Flying());
        Host.RunFrames(20);

        Assert.Equal((("Porridge", true, false, 0.75f, true), 0, "Idle"), (Look(robin), Flying(), robin.GetComponentInChildren<Animator>().LastPlayedState));
        // The Free task (work time 0.1, end state Idle) is expected to release him, back to radius
        // 0.1 with Unit hidden.
        TaskManager.Instance.AddTask(robin.GetComponent<LevelObject>(), Asset<Task>("Free", "_workTime", 0.1f, "_state", "Idle"));
        Host.RunFrames(20);
        Assert.Equal(("Idle", false, true, 0.1f, false), Look(robin));
    }

    [Fact]
    public void AHeroGoneBeforeTheThrowIsNotHit()
    {
        var robin = Hero("Robin");
        Host.RunFrames(1);
        _nanny.CurrentStateName = "Choose 1";
        _nanny.CurrentStateName = "Shoot 1";
        // Robin is destroyed between the shoot state and the throw, and no porridge is expected
        // after 60 frames.
        Object.Destroy(robin.gameObject);
        Host.RunFrames(60);
        Assert.Equal(0, Flying());
    }

    [Fact]
    public void LeversSelectPhasesAndStatesKeepTheirDigits()
    {
        // The door's state ends in 7, which the asserts expect to survive as "Open7".
        var door = Active(Add<LevelObject>(Inactive("Door"), "_currentStateName", "Shut7"));
        var map = new NannyChangeState.Settings { stateNameSourceObject = "Idle 3", destinationObject = door.gameObject, stateNameDestinationObject = "Open" };
        Add<NannyChangeState>(_nanny.gameObject, "settings", new List<NannyChangeState.Settings> { map });
        Host.RunFrames(1);
        var seen = new List<string>();
        // Lever counts 1 to 4 are expected to give Idle 2, 3, 4 and 4 again; "Choose 2" then gives
        // "Idle 2".
        foreach (var count in new[] { 1, 2, 3, 4 })
        {
            Object.FindObjectOfType<Level.CountryHeroesLevel>().ModifyResourceCount(_lever, count);
            seen.Add(_nanny.CurrentStateName);
        }
        _nanny.CurrentStateName = "Choose 2";
        seen.Add(_nanny.CurrentStateName);
        Assert.Equal(new[] { "Idle 2", "Idle 3", "Idle 4", "Idle 4", "Idle 2" }, seen);
        Assert.Equal("Open7", door.CurrentStateName);
    }
}
