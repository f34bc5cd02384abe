/*
 * Tests TutorialUI against the level's tutorial list. Build adds a camera, the steps, a tooltip, a
 * tagged bridge at (3, 1) and the UI's images, texts and arrows, then runs one frame so the first
 * step shows. A listener records every TutorialEvent as "Subtype target", which lets tests check
 * the order in which steps are shown and hidden. Steps are then moved on by tasks, triggers,
 * destroying the bridge, HideTutorial or background clicks.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using Level;
using Level.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.UiScene;

namespace Tests.Game;

public class TutorialTests
{
    /// <summary>
    /// Records each TutorialEvent's subtype and target in order.
    /// </summary>
    private readonly List<string> _events = new List<string>();
    private LevelObject _bridge;
    private Image[] _images;
    private RectTransform[] _arrows;
    private TMPro.TextMeshProUGUI[] _texts;
    private GameObject _window, _close;
    private TutorialUI _ui;

    public TutorialTests()
    {
        Services();
        EventManager.Instance.AddEventListener<TutorialEvent>(e => _events.Add(e.EventSubtype + " " + e.Target));
    }

    /// <summary>
    /// The close trigger is wrapped in a list and passed through OfType, so leaving it out gives an
    /// empty list instead of one holding null. Without tags a step points at the Bridge-tagged
    /// object.
    /// </summary>
    private static Tutorial Step(Position position, string text = "no_path", BaseTrigger trigger = null, BaseTrigger close = null, TagCollection tags = null) => Set(new Tutorial(),
        "_position", position, "_text", text, "skipClickBackground", true, "_tagCollection", tags ?? new TagCollection("Bridge"), "_trigger", trigger, "_closeTriggers", new List<BaseTrigger> { close }.OfType<BaseTrigger>().ToList());

    private void Build(params Tutorial[] steps)
    {
        // A MainCamera is needed because the arrow is placed with WorldToScreenPoint.
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        BuildLevel().LevelConfig.Tutorials.AddRange(steps);
        Active(Add<Tooltip>(Inactive("Tooltip"), "_text", Txt()));
        // The bridge sits at (3, 1); the arrow is expected at the screen point of (3, 1.5) above
        // it.
        _bridge = Active(Add<LevelObject>(Inactive("Bridge", 3f, 1f), "_tagCollection", new TagCollection("Bridge")));
        (_images, _texts, _arrows) = (Many(5, Img), Many(5, Txt), Many(2, () => new GameObject("Arrow").AddComponent<RectTransform>()));
        (_window, _close) = (new GameObject("Window"), new GameObject("Close"));
        var extra = new GameObject("Extra");
        // The three arrow fields share one placeholder object, since no test reads them.
        _ui = Active(Add<TutorialUI>(Inactive("Tutorial"), "_window", _window.AddComponent<RectTransform>(), "_images", _images.ToList(), "_arrows", _arrows,
            "_texts", _texts.ToList(), "_closeButton", _close, "_arrowGoodDeeds1", extra, "_arrowGoodDeeds2", extra, "_arrowAbil1", extra));
        Host.RunFrames(1);
    }

    [Fact]
    public void StepShowsAndHidesWhenItsTaskLeavesThenNextShows()
    {
        Build(Step(Position.Right), Step(Position.Top, "no_heroes", Asset<TutorialTrigger>("AfterFirst", "_eventType", TutorialEventType.Hide)));
        // By these assertions, a Right step uses image 1 and a Top step uses image 2.
        Assert.Equal(new[] { false, true, false }, _images.Take(3).Select(i => i.gameObject.activeSelf));
        Assert.Equal((true, true, "There is no way there!"), (_window.activeSelf, _close.activeSelf, _texts[1].text));
        Assert.Equal((true, Camera.main.WorldToScreenPoint(new Vector3(3f, 1.5f))), (_arrows[0].gameObject.activeSelf, _arrows[0].position));

        var tasks = TaskManager.Instance;
        // Adding and then cancelling a task on the bridge hides step 0. Its Hide event fires the
        // next step's trigger, giving Show 0, Hide 0, Show 1.
        tasks.CancelTask(tasks.AddTask(_bridge, Asset<Task>("Repair")));
        Assert.Equal(new[] { "Show 0", "Hide 0", "Show 1" }, _events);
        Assert.Equal((false, true, "Not enough heroes!"), (_images[1].gameObject.activeSelf, _images[2].gameObject.activeSelf, _texts[2].text));
    }

    [Fact]
    public void AStepTaggingNoObjectShowsWithoutArrowsAndClosingBringsTheNext()
    {
        // An empty tag collection matches no object, so the step shows its text but keeps the
        // arrow hidden.
        Build(Step(Position.Right, tags: new TagCollection()), Step(Position.Top, "no_heroes", Asset<TutorialTrigger>("AfterFirst", "_eventType", TutorialEventType.Hide)));
        Assert.Equal((true, "There is no way there!", false), (_window.activeSelf, _texts[1].text, _arrows[0].gameObject.activeSelf));

        // Closing by hand is expected to bring in the next step.
        _ui.HideTutorial();
        Assert.Equal((true, "Not enough heroes!"), (_window.activeSelf, _texts[2].text));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StepHidesOnDestroyOrCloseTrigger(bool destroy)
    {
        // The close trigger is expected to respond only to a Show event for tutorial 7.
        Build(Step(Position.Left, close: Asset<TutorialTrigger>("Close", "_tutorialIndex", 7)));
        if (destroy)
        {
            Object.Destroy(_bridge.gameObject);
            Host.RunFrames(1);
        }
        else
        {
            // A Show for index 6 does not match the close trigger and must leave the window open.
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, 6));
            Assert.True(_window.activeSelf);
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, 7));
        }
        Assert.Equal((false, "Hide 0"), (_window.activeSelf, _events.Last()));
    }

    [Fact]
    public void ANewStepHidesTheShownOneWhoseTriggersAndTimerThenLeaveItAlone()
    {
        // The first step's tags match no object, and it has a close trigger for index 7.
        Build(Step(Position.Right, close: Asset<TutorialTrigger>("Close", "_tutorialIndex", 7), tags: new TagCollection("Whithie")), Step(Position.Top, "no_heroes"));
        EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, 7));
        Host.RunFrames(501);
        // Step 1 stays shown 501 frames after Show 7, with nothing more logged, so the closed
        // step's trigger and timer no longer act.
        Assert.Equal((true, "Show 0,Hide 0,Show 1,Show 7"), (_window.activeSelf, string.Join(",", _events)));
    }

    [Theory]
    [InlineData(Position.Right, false)]
    [InlineData(Position.Top, true)]
    public void BackgroundClickHidesSideSteps(Position position, bool stays)
    {
        Build(Step(position));
        // Per the test data, a background click closes a Right step but leaves a Top step shown.
        _ui.HideTutorialByClickInBackgound();
        Assert.Equal(stays, _window.activeSelf);
    }

    [Fact]
    public void TutorialsOffShowNothing()
    {
        // A saved count of 0 for the tutorial resource turns tutorials off entirely: no window, no
        // arrow, no events.
        HeroScene.Profile.SavePersistentResourceCount("tutorial", 0);
        Build(Step(Position.Right));
        Assert.Equal((false, false, 0), (_window.activeSelf, _arrows[0].gameObject.activeSelf, _events.Count));
    }
}
