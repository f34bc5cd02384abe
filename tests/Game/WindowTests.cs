/*
 * Checks the menu windows and UI helpers. Only one Window shows at a time, and Escape closes the
 * current one or, with none open, presses the EscapeButton. Options applies settings live and
 * restores them on discard. Click sounds, button tooltips, localized labels and the cursor's
 * switch between normal and active textures are covered too. Window.CurrentWindow is static, so
 * each constructor starts the services and clears it.
 */
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using GameCursor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ModelScene;
using static Tests.Game.LevelScene;

namespace Tests.Game;

public class WindowTests
{
    public WindowTests()
    {
        Services();
        // CurrentWindow is static and would otherwise carry a window over from an earlier test.
        Window.CurrentWindow = null;
    }

    /// <summary>
    /// Creates T on an inactive object that has a child panel, and sets that panel as _window, so
    /// showing and hiding the window toggles the child.
    /// </summary>
    private static T Win<T>(params object[] fields) where T : Window
    {
        var go = Inactive(typeof(T).Name);
        new GameObject("Panel").transform.SetParent(go.transform);
        return Active(Set(Add<T>(go, fields), "_window", go.transform.GetChild(0).gameObject));
    }

    private static bool Shown(Window w) => w.transform.GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// Reads the saved profile rather than the live one, so the asserts see what was written.
    /// </summary>
    private static (float, float, bool, float, bool) Settings()
    {
        var s = Saved();
        return (s.SoundVolume, s.MusicVolume, s.Fullscreen, s.GetPersistentResourceCount("tutorial"), s.SystemCursor);
    }

    /// <summary>
    /// Holds Escape for one frame, releases it, then runs ten frames so that window transitions
    /// finish.
    /// </summary>
    private static void Escape()
    {
        Host.SetKey(KeyCode.Escape, true);
        Host.RunFrames(1);
        Host.SetKey(KeyCode.Escape, false);
        Host.RunFrames(10);
    }

    [Fact]
    public void OneWindowAtATimeAndEscapeClosesOrPresses()
    {
        Window a = Win<Window>(), b = Win<Window>();
        var button = new GameObject("Menu", typeof(Button), typeof(EscapeButton)).GetComponent<Button>();
        var pressed = 0;
        button.onClick.AddListener(() => pressed++);
        a.Show();
        Host.RunFrames(10);
        b.Show();
        Host.RunFrames(10);
        // Showing b hides a and makes b the current window.
        Assert.Equal((false, true, b), (Shown(a), Shown(b), Window.CurrentWindow));

        Escape();
        // Escape closes b and brings back a at full scale.
        Assert.Equal((true, false, a, Vector3.one), (Shown(a), Shown(b), Window.CurrentWindow, a.transform.GetChild(0).localScale));
        Escape();
        // The second Escape closes a. While a window is open, Escape does not reach the menu
        // button.
        Assert.Equal((false, null, 0), (Shown(a), Window.CurrentWindow, pressed));
        Escape();
        // With no window left, Escape presses the EscapeButton once.
        Assert.Equal(1, pressed);
    }

    [Fact]
    public void OptionsApplySaveAndDiscard()
    {
        var normal = new Texture2D(1, 1);
        Active(Add<CursorManager>(Inactive("Cursor"), "_normalCursor", normal));
        var music = new GameObject("Music").AddComponent<AudioSource>();
        Set(AudioManager.Instance, "_musicSource", music);
        (HeroScene.Profile.SoundVolume, HeroScene.Profile.MusicVolume) = (0.6f, 0.7f);
        new GameObject("Screen", typeof(ScreensizeManager));
        var played = AudioManager.Instance.GetComponent<AudioSource>().Played;
        AudioManager.Instance.PlaySound(null, HeroScene.Sound("c"));
        // The profile volumes already drive sound and music before the options window opens.
        Assert.Equal((0.6f, 0.7f), (played[0].Volume, music.volume));
        Slider sound = Ui<Slider>("Sound"), volume = Ui<Slider>("Music");
        var toggles = new[] { Ui<Toggle>("Tutorial"), Ui<Toggle>("Cursor"), Ui<Toggle>("Fullscreen") };
        var o = Win<Options>("_soundSlider", sound, "_musicSlider", volume, "_tutorialToggle", toggles[0], "_cursorToggle", toggles[1], "_fullscreenToggle", toggles[2]);
        sound.onValueChanged.AddListener(o.OnSoundChange);
        volume.onValueChanged.AddListener(o.OnMusicChange);
        toggles[0].onValueChanged.AddListener(_ => o.OnTutorialChange());
        toggles[1].onValueChanged.AddListener(_ => o.OnCursorChange());
        toggles[2].onValueChanged.AddListener(_ => o.OnFullscreenChange());
        o.Show();

        sound.value = 0.3f;
        volume.value = 0.4f;
        // Switching each toggle off sets tutorial to 0, turns fullscreen off and selects the
        // system cursor, whose texture is null.
        foreach (var t in toggles) t.isOn = false;

        AudioManager.Instance.PlaySound(null, HeroScene.Sound("c"));
        Assert.Equal((0.3f, 0.4f, false, null), (played[1].Volume, music.volume, Screen.fullScreen, Cursor.CurrentTexture));
        // Changes are saved as soon as they are made, not only when the window closes.
        Assert.Equal((0.3f, 0.4f, false, 0f, true), Settings());
        o.Discard();
        Host.RunFrames(10);
        // Discard restores and saves the values from before the window opened, and closes the
        // window.
        Assert.Equal((0.7f, true, normal, false), (music.volume, Screen.fullScreen, Cursor.CurrentTexture, Shown(o)));
        Assert.Equal((0.6f, 0.7f, true, 1f, false), Settings());
    }

    [Fact]
    public void ClicksSoundOnce()
    {
        foreach (var go in new[] { new GameObject("Button", typeof(Button)), new GameObject("Image", typeof(Image)) })
        {
            Add<ButtonClickSound>(go, "_audioData", HeroScene.Sound("c"));
            // A plain Image plays the click sound just as a Button does, and each click plays it
            // exactly once, giving two in all.
            Click(go);
        }
        Assert.Equal(2, HeroScene.Played().Count);
    }

    [Fact]
    public void ButtonTooltipShowsBesideTheButtonAndHides()
    {
        var text = Ui<TextMeshProUGUI>("Text");
        var tip = Add<TooltipButtons>(Inactive("Tip"), "tooltipText", text);
        // A button at (2, 3) puts the tooltip one unit to its right, at (3, 3).
        tip.Show("Hint", Inactive("Button", 2, 3));
        Assert.Equal((true, "Hint", new Vector3(3, 3)), (tip.gameObject.activeSelf, text.text, tip.transform.position));
        tip.Hide();
        Assert.False(tip.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("UI_your_score", "Your score:")]
    [InlineData("missing", "")]
    public void TextsComeFromTheTable(string key, string text)
    {
        var go = Inactive("Label");
        var label = go.AddComponent<TextMeshProUGUI>();
        label.text = "old";
        Active(Add<LocalizedTextMesh>(go, "_localizationKey", key));
        // A missing key replaces the old text with an empty string.
        Assert.Equal(text, label.text);
    }
}

public class WindowCursorTests
{
    private readonly Texture2D _normal = new Texture2D(1, 1), _active = new Texture2D(1, 1);
    private readonly GameObject _button;

    public WindowCursorTests()
    {
        Services();
        _button = Ui<CursorButton>("Button").gameObject;
        var go = Inactive("Chest");
        go.AddComponent<BoxCollider2D>();
        // The chest at the origin has a state carrying a task. The rock at x = 3 names a state but
        // is given no state list.
        Add<LevelObject>(go, "_states", new List<LevelObjectState> { State("S", Asset<Task>("Open")) }, "_currentStateName", "S");
        go.SetActive(true);
        Active(Add<LevelObject>(Inactive("Rock", 3), "_currentStateName", "S")).gameObject.AddComponent<BoxCollider2D>();
        Active(Add<CursorManager>(Inactive("Cursor"), "_normalCursor", _normal, "_activeCursor", _active));
    }

    [Fact]
    public void HoverOnTasksAndButtonsShowsActiveCursor()
    {
        var seen = new List<Texture2D>();
        // The pointer moves from empty space to the chest, to the rock, onto the UI button and
        // back out.
        foreach (var (x, ui) in new (float, GameObject)[] { (-5, null), (0, null), (3, null), (-5, _button), (-5, null) })
        {
            Mouse(new Vector3(x, 0));
            Host.SetPointer(ui);
            Host.RunFrames(1);
            seen.Add(Cursor.CurrentTexture);
        }
        // Only the chest with its task and the UI button switch to the active cursor.
        Assert.Equal(new[] { _normal, _active, _normal, _active, _normal }, seen);
    }

    [Fact]
    public void SystemCursorIsLeftAlone()
    {
        HeroScene.Profile.SystemCursor = true;
        // Once the system cursor is chosen, no texture is set, even over the button.
        CursorManager.Instance.UpdateSystemCursor();
        Mouse(Vector3.zero);
        Host.SetPointer(_button);
        Host.RunFrames(1);
        Assert.Null(Cursor.CurrentTexture);
    }
}
