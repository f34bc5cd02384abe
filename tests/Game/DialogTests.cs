/*
 * Tests the map's dialog window by rebuilding the "Map" scene on every load and driving it from
 * the profile. The constructor makes two dialog configs over equal three-line Robin, John, Robin
 * sets and registers Build as the Map builder. Each test marks levels complete, loads Map through
 * Load, then steps, closes or opens a dialog. It checks the window and canvas flags, line texts
 * and alphas, hero image scales, the saved "dialog N" counts and which DialogEvent targets were
 * raised.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils;
using Level.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.UiScene;

namespace Tests.Game;

public class DialogTests
{
    /// <summary>
    /// _after activates AFTER_LEVEL for level "3", while _before sets no activate value and belongs
    /// to level "2"; the tests expect it to open when level_2's button is pressed.
    /// </summary>
    private readonly DialogConfig _after, _before;
    /// <summary>
    /// Targets of every DialogEvent in arrival order; the listener is added once in the
    /// constructor, so the list spans the whole test.
    /// </summary>
    private readonly List<int> _hidden = new List<int>();
    /// <summary>
    /// Build reassigns these scene fields on each Map load, so after a reload they point at the new
    /// scene's objects.
    /// </summary>
    private DialogsMapUI _ui;
    private GameObject _window, _canvas;
    private Image[] _heroes;
    private Button[] _buttons;
    private Transform _lines;

    public DialogTests()
    {
        Services();
        var robin = Set(new DialogMap(), "_hero", Hero.ROBIN, "_text", "no_path");
        var john = Set(new DialogMap(), "_hero", Hero.JOHN, "_heroPos", HeroPos.hero21, "_text", "no_heroes");
        // A local function, so each config gets its own DialogsSet and list, while the two
        // DialogMap lines are shared and robin is listed twice.
        DialogsSet Lines() => Set(new DialogsSet(), "hero11", Hero.ROBIN, "hero21", Hero.JOHN, "dialogs", new List<DialogMap> { robin, john, robin });
        _after = Asset<DialogConfig>("After", "activate", Activate.AFTER_LEVEL, "levelNum", "3", "dialogSet", Lines());
        _before = Asset<DialogConfig>("Before", "levelNum", "2", "dialogSet", Lines());
        // level_2 gets an empty builder only so a level button can switch to it and the active
        // scene name can be checked.
        Host.RegisterScene("level_2", () => { });
        Host.RegisterScene("Map", Build);
        EventManager.Instance.AddEventListener<DialogEvent>(e => _hidden.Add(e.Target));
    }

    /// <summary>
    /// Builds the Map scene: window, canvas, line container, four hero images, a line prefab with a
    /// "Back" sprite sibling, one level button and the DialogsMapUI wired to all of them.
    /// </summary>
    private void Build()
    {
        (_window, _canvas, _lines, _heroes) = (Inactive("Window"), new GameObject("Canvas"), new GameObject("Lines").AddComponent<RectTransform>(), Many(4, Img));
        var prefabs = Inactive("Prefabs");
        var line = HeroScene.Child(prefabs, "Line");
        line.AddComponent<RectTransform>();
        HeroScene.Child(prefabs, "Back").AddComponent<SpriteRenderer>();
        var (images, texts) = (Many(2, Img), Many(4, Txt));
        // Two images and four texts go under the line prefab, then become the DialogText's
        // left/right portraits and name/dialog texts in that order.
        foreach (Component c in images.Concat<Component>(texts))
        {
            c.transform.SetParent(line.transform);
        }
        Add<DialogText>(line, "left", images[0].gameObject, "right", images[1].gameObject, "leftTextName", texts[0], "leftTextDialog", texts[1],
            "rightTextName", texts[2], "rightTextDialog", texts[3]);
        // The level_2 button unlocks after level_1 and ends up as _buttons[2], after the prev and
        // next buttons.
        var level2 = Active(Add<LevelButton>(Inactive("level_2"), "levelScene", Set(new SceneField(), "_sceneName", "level_2"), "_activeAfterLevel", "level_1"));
        var map = Add<Map.Map>(Inactive("Map"), "_levelButtons", new List<LevelButton> { level2 });
        _buttons = Many(2, () => new GameObject("Button").AddComponent<Button>()).Append(level2.GetComponent<Button>()).ToArray();
        // The config list starts with an "Unset" asset given no fields; back1 is prefab child 1,
        // the "Back" object, because "Line" was added first.
        _ui = Active(Add<DialogsMapUI>(Inactive("Dialogs"), "dialogConfigs", new List<DialogConfig> { Asset<DialogConfig>("Unset"), _after, _before }, "_dialogImages", _heroes.ToList(),
            "uiCanvas", _canvas, "map", map, "back1", prefabs.transform.GetChild(1).gameObject, "prevButton", _buttons[0], "nextButton", _buttons[1],
            "_window", _window, "textPrefab", line, "parentText", _lines));
        // The map gets its _dialogs reference only after the UI exists, and is activated last.
        Active(Set(map, "_dialogs", _ui));
    }

    private DialogText Line(int i) => _lines.GetChild(i).GetComponent<DialogText>();

    /// <summary>
    /// X scales of hero images 0 and 2, which swap between (0.6, 0.5) and (0.5, 0.6) as the speaker
    /// changes.
    /// </summary>
    private (float, float) Scales => (_heroes[0].transform.localScale.x, _heroes[2].transform.localScale.x);

    /// <summary>
    /// Completes the named levels, loads Map and runs 70 frames, so time-based dialog steps have
    /// run before the asserts.
    /// </summary>
    private static void Load(params string[] completed)
    {
        foreach (var level in completed)
        {
            HeroScene.Profile.GetLevelResult(level).Complete = true;
        }
        SceneManager.LoadScene("Map");
        Host.RunFrames(70);
    }

    [Fact]
    public void AfterLevelDialogOpensOnceStepsLinesAndSavesSeen()
    {
        using var logged = new Support.LoggedErrors();
        Load("level_3");
        // After level_3 the AFTER_LEVEL dialog opens by itself: window on, map canvas off, first
        // line fully opaque.
        Assert.Equal((true, false, Color.white, (0.6f, 0.5f)), (_window.activeSelf, _canvas.activeSelf, _heroes[0].color, Scales));
        Assert.Equal(("Robin", "There is no way there!", 1f), (Line(0).LeftTextName.text, Line(0).LeftTextDialog.text, Line(0).LeftTextDialog.color.a));
        Assert.Equal((true, "UIParticles"), (Line(0).gameObject.activeInHierarchy, Object.FindObjectOfType<SpriteRenderer>().sortingLayerName));

        _ui.ShowNextDialog();
        Host.RunFrames(70);
        Assert.Equal(("John", 0.7f, (0.5f, 0.6f)), (Line(1).RightTextName.text, Line(0).LeftTextDialog.color.a, Scales));
        _ui.ShowPrevDialog();
        Host.RunFrames(70);
        Assert.Equal(((0.6f, 0.5f), 0f, 1f, 0), (Scales, Line(1).RightTextDialog.color.a, Line(0).LeftTextDialog.color.a, logged.Messages.Count));

        // The second ShowLastDialog closes the dialog; the asserts expect "dialog 3" saved as 1
        // and one DialogEvent with target 0.
        _ui.ShowLastDialog();
        _ui.ShowLastDialog();
        Assert.Equal((false, true, 1f), (_window.activeSelf, _canvas.activeSelf, HeroScene.Profile.GetPersistentResourceCount("dialog 3")));
        Assert.Equal(new[] { 0 }, _hidden);
        // A reload with no new completions keeps the window shut because the dialog is saved as
        // seen.
        Load();
        Assert.False(_window.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SelectedLevelPlaysAfterItsDialog(bool previousComplete)
    {
        // Completing level_1 is what makes level_2's dialog show; with level_0 the press goes
        // straight on.
        Load(previousComplete ? "level_1" : "level_0");
        _buttons[2].onClick.Invoke();
        Assert.Equal(previousComplete, _window.activeSelf);
        if (previousComplete)
        {
            _ui.CloseDialogWithView();
        }
        Host.RunFrames(3);
        // Both paths reach level_2, and "dialog 2" stays 0 after CloseDialogWithView.
        Assert.Equal(("level_2", 0f), (SceneManager.GetActiveScene().name, HeroScene.Profile.GetPersistentResourceCount("dialog 2")));
    }

    [Fact]
    public void DialogButtonFollowsItsLevel()
    {
        Load("level_1");
        // Each DialogConfigField sits on a new Button; after one frame only _before (level 2,
        // reachable once level_1 is done) is interactable.
        var fields = new[] { _after, _before }.Select(c => Add<DialogConfigField>(new GameObject("Field").AddComponent<Button>().gameObject, "dialogConfig", c)).ToArray();
        Host.RunFrames(1);
        Assert.Equal(new[] { false, true }, fields.Select(f => f.GetComponent<Button>().interactable));

        // Opening from the field and closing it leaves the active scene as Map, unlike the
        // level-button path.
        fields[1].OnPointerClick(null);
        Assert.True(_window.activeSelf);
        _ui.CloseDialogWithView();
        Host.RunFrames(3);
        Assert.Equal(("Map", 0f), (SceneManager.GetActiveScene().name, HeroScene.Profile.GetPersistentResourceCount("dialog 2")));
    }
}
