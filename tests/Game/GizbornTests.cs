/*
 * Tests the level-18 siege pieces: a catapult that shoots free wall targets and cancels work, an
 * arrow that rises and falls, and a Gizborn whose state change plays a clip on its rendered 3D
 * model. The constructor resets services, builds a level through LevelScene and counts
 * BaseGizborn.GizbornShootHandler calls in _shots. Because that handler is static, each new test
 * instance replaces the previous delegate.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Level.Gizborn;
using UnityEngine;
using Xunit;
using static ModelScene;
using static Tests.Game.LevelScene;

namespace Tests.Game;

public class GizbornTests
{
    private int _shots;

    public GizbornTests()
    {
        Services();
        Lvl();
        BaseGizborn.GizbornShootHandler = () => _shots++;
    }

    /// <summary>
    /// An inactive LevelObject starting in the given state; callers activate it after adding
    /// components.
    /// </summary>
    private static LevelObject Lo(string name, string state) => Add<LevelObject>(Inactive(name), "_currentStateName", state);

    /// <summary>
    /// A states list holding one name, used for the components' state filters.
    /// </summary>
    private static LevelObjectStatesList States(string state) => Set(new LevelObjectStatesList(), "_states", new List<string> { state });

    [Fact]
    public void FreeTargetsAreShotAndShotsCancelWork()
    {
        // Setup order matters: John is active, Robin sits in SpecialAction, and the tower's repair
        // task is added only after one frame so the TaskManager exists and work can start.
        var spot = Road();
        Hero("John").SetActive(true);
        var robin = Active(Lo("Robin", "SpecialAction"));
        robin.tag = "Robin";
        var repair = Asset<Task>("Repair", "_workTime", 5f);
        var work = Workplace("Tower", spot, State("Broken", repair)).GetComponent<WorkComponent>();
        Active(Add<TaskCancelOnPlaceShot>(work.gameObject));
        var walls = new LevelObject[3];
        for (var i = 0; i < 3; i++) Active(Add<WallEpics_lvl_18_Target>((walls[i] = Lo("Wall", "Up")).gameObject, "_statesRelease", States("Up"), "statesActions", States("-")));
        var danger = new GameObject("Danger");
        var catapult = Lo("Catapult", "Idle");
        Active(Add<CatapultaEpics_lvl_18_Gizborn>(catapult.gameObject, "stateCheckTarget", "Aim", "statesActions", States("Fire"), "stateClosedDanger", States("Fire"), "dangerSigh", danger));
        Host.RunFrames(1);
        TaskManager.Instance.AddTask(work.LevelObject, repair);
        Host.RunFrames(5);
        Assert.True(work.WorkStarted);
        // Wall 1 is marked as caught and then moved to Down, so it is no longer in its release
        // state "Up" when the catapult fires.
        walls[1].GetComponent<WallEpics_lvl_18_Target>().SelectStateCatched();
        walls[1].CurrentStateName = "Down";

        // Aim then Fire: the asserts expect walls 0 and 2 in "Catched", wall 1 left Down, two
        // shots, the tower's task cancelled, Robin sent to RunToBase and the danger sign hidden.
        catapult.CurrentStateName = "Aim";
        catapult.CurrentStateName = "Fire";

        Assert.Equal(new[] { "Catched", "Down", "Catched" }, System.Array.ConvertAll(walls, w => w.CurrentStateName));
        Assert.Equal((2, null, "RunToBase", false), (_shots, work.CurrentTask, robin.CurrentStateName, danger.activeSelf));
    }

    [Fact]
    public void ArrowRisesAndFalls()
    {
        var prefab = HeroScene.Child(Inactive("Prefabs"), "Arrow");
        // The shooter owns one instance of the arrow prefab as child 0, inactive until placed;
        // timeLive is 0.5.
        var shooter = Active(Add<ArrowPositionShotToGizborn>(Inactive("Arrows"), "arrow", Add<ArrowGizborn>(prefab, "timeLive", 0.5f)));
        var arrow = shooter.transform.GetChild(0);
        Assert.False(arrow.gameObject.activeSelf);

        // Placing shows the arrow at (4, 1, 0) with scale 2. After 25 frames y is 26, a rise of 25
        // / 25 = 1 unit per frame; 26 frames later it is back at y 1 and inactive.
        shooter.SetArrowPosition(new Vector3(4, 1, 0));
        Assert.Equal((new Vector3(4, 1, 0), new Vector3(2, 2, 2)), (arrow.position, arrow.localScale));
        Host.RunFrames(25);
        Assert.Equal(26, arrow.position.y, 3);
        Host.RunFrames(26);
        Assert.Equal((1f, false), (arrow.position.y, arrow.gameObject.activeSelf));
    }

    [Fact]
    public void TheRenderedAnimatorPlaysTheStatesClip()
    {
        var gizborn = Lo("Gizborn", "Idle");
        Active(gizborn).gameObject.AddComponent<Animator>();
        // Pairs state "Fire" with clip "shoot", so the rendered model's animator is expected to
        // play "shoot".
        var pair = new AnimationsStates { state = "Fire", animationClip = new AnimationClip { name = "shoot" } };
        Active(Add<GizbornAnimations>(Inactive("Animations"), "levelObject", gizborn, "pairs", new List<AnimationsStates> { pair }));
        var cam = Inactive("Camera");
        cam.AddComponent<Camera>().targetTexture = new RenderTexture(8, 8, 0);
        // RenderedUnit needs a free camera from this pool with a render texture.
        Active(Add<RendererCameraPool>(cam, "cameras", new List<RendererCamera> { cam.AddComponent<RendererCamera>() }));
        var model = new GameObject("Model");
        model.transform.SetParent(Inactive("Prefabs").transform);
        new GameObject("Gizborn", typeof(Animator)).transform.SetParent(model.transform);
        var sprite = Inactive("Unit").AddComponent<SpriteRenderer>();
        sprite.sharedMaterial = new Material(Shader.Find("Unit"));
        var unit = Active(Add<RenderedUnit>(sprite.gameObject, "sprite", sprite, "prefab", model, "levelObject", gizborn));
        Host.RunFrames(1);
        // ForceInit runs after the first frame, once the pool and animations are active.
        unit.ForceInit();

        gizborn.CurrentStateName = "Fire";

        Assert.Equal("shoot", unit.Animator3D.LastPlayedState);
    }
}
