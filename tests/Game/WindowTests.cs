using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using GameCursor;
using Profile;
using TMPro;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Game
{
    public class WindowOptionsTests
    {
        public WindowOptionsTests()
        {
            J3.Services();
            Window.CurrentWindow = null;
        }

        private static T Win<T>(string name, params (string, object)[] fields) where T : Window
        {
            var go = new GameObject(name);
            var panel = new GameObject(name + "Panel");
            panel.transform.SetParent(go.transform);
            panel.SetActive(false);
            var list = new List<(string, object)>(fields) { ("_window", panel) };
            return go.Add<T>(list.ToArray());
        }

        private static void Escape()
        {
            Host.SetKey(KeyCode.Escape, true);
            Host.RunFrames(1);
            Host.SetKey(KeyCode.Escape, false);
            Host.RunFrames(10);
        }

        [Fact]
        public void OneWindowAtATimeTheOneBelowReturnsAndEscapeClosesThenPressesTheEscapeButton()
        {
            var a = Win<Window>("A");
            var b = Win<Window>("B");
            var pressed = 0;
            var button = new GameObject("Menu").AddComponent<Button>();
            button.gameObject.AddComponent<EscapeButton>();
            button.onClick.AddListener(() => pressed++);
            a.Show();
            Host.RunFrames(10);
            b.Show();
            Host.RunFrames(10);
            Assert.Equal((false, true), (a.transform.GetChild(0).gameObject.activeSelf, b.transform.GetChild(0).gameObject.activeSelf));
            Assert.Same(b, Window.CurrentWindow);

            Escape();
            Assert.Equal((true, false), (a.transform.GetChild(0).gameObject.activeSelf, b.transform.GetChild(0).gameObject.activeSelf));
            Assert.Same(a, Window.CurrentWindow);
            Assert.Equal(Vector3.one, a.transform.GetChild(0).localScale);
            Escape();
            Assert.Null(Window.CurrentWindow);
            Assert.Equal(0, pressed);
            Escape();
            Assert.Equal(1, pressed);
        }

        [Fact]
        public void OptionsApplyAndSaveEachSettingAndDiscardRestoresThem()
        {
            var normal = new Texture2D(1, 1);
            new GameObject("Cursor").Add<CursorManager>(("_normalCursor", normal));
            new GameObject("Screen").AddComponent<ScreensizeManager>();
            var music = new GameObject("Music").AddComponent<AudioSource>();
            Host.SetField(AudioManager.Instance, "_musicSource", music);
            var sliders = new[] { J3.Ui<Slider>("Sound"), J3.Ui<Slider>("Music") };
            var toggles = new[] { J3.Ui<Toggle>("Fullscreen"), J3.Ui<Toggle>("Tutorial"), J3.Ui<Toggle>("Cursor") };
            var o = Win<Options>("Options", ("_soundSlider", sliders[0]), ("_musicSlider", sliders[1]), ("_fullscreenToggle", toggles[0]), ("_tutorialToggle", toggles[1]), ("_cursorToggle", toggles[2]));
            sliders[0].onValueChanged.AddListener(o.OnSoundChange);
            sliders[1].onValueChanged.AddListener(o.OnMusicChange);
            toggles[0].onValueChanged.AddListener(_ => o.OnFullscreenChange());
            toggles[1].onValueChanged.AddListener(_ => o.OnTutorialChange());
            toggles[2].onValueChanged.AddListener(_ => o.OnCursorChange());
            var clip = J3.Asset<AudioData>("Click", ("_clip", AudioClip.Create("clip", 1, 1, 1000, false)));
            o.Show();
            Host.RunFrames(10);
            Assert.Equal(new[] { true, true, true }, System.Array.ConvertAll(toggles, t => t.isOn));

            sliders[0].value = 0.3f;
            sliders[1].value = 0.4f;
            foreach (var t in toggles) t.isOn = false;

            AudioManager.Instance.PlaySound(null, clip);
            Assert.Equal(0.3f, AudioManager.Instance.GetComponent<AudioSource>().Played[0].Volume);
            Assert.Equal((0.4f, false, null), (music.volume, Screen.fullScreen, Cursor.CurrentTexture));
            var saved = J3.Saved();
            Assert.Equal((0.3f, 0.4f, false, 0f, true), (saved.SoundVolume, saved.MusicVolume, saved.Fullscreen, saved.GetPersistentResourceCount("tutorial"), saved.SystemCursor));

            o.Discard();
            Host.RunFrames(10);
            Assert.Equal((1f, true, normal), (music.volume, Screen.fullScreen, Cursor.CurrentTexture));
            saved = J3.Saved();
            Assert.Equal((1f, 1f, true, 1f, false), (saved.SoundVolume, saved.MusicVolume, saved.Fullscreen, saved.GetPersistentResourceCount("tutorial"), saved.SystemCursor));
            Assert.False(o.transform.GetChild(0).gameObject.activeSelf);
        }
    }

    public class WindowTextTests
    {
        public WindowTextTests() => J3.Services();

        [Theory]
        [InlineData("UI_your_score", "Your score:")]
        [InlineData("missing", "")]
        [InlineData("", "")]
        public void LocalizedTextComesFromTheStringsTable(string key, string text)
        {
            var label = J3.Ui<TextMeshProUGUI>("Label");
            label.text = "old";
            label.gameObject.Add<LocalizedTextMesh>(("_localizationKey", key));
            Assert.Equal(text, label.text);
        }

        [Fact]
        public void ButtonTooltipShowsRightOfTheButtonUntilHidden()
        {
            var text = J3.Ui<TextMeshProUGUI>("Text");
            var tooltip = J3.Ui<RectTransform>("Tooltip").gameObject.Add<TooltipButtons>(("tooltipText", text));
            tooltip.gameObject.SetActive(false);
            var button = new GameObject("Button");
            button.transform.position = new Vector3(3, 4, 0);

            tooltip.Show("Options", button);
            Assert.Equal(("Options", new Vector3(4, 4, 0), true), (text.text, tooltip.transform.position, tooltip.gameObject.activeSelf));
            tooltip.Hide();
            Assert.False(tooltip.gameObject.activeSelf);
        }
    }

    public class WindowCursorTests
    {
        private readonly Texture2D _normal = new Texture2D(1, 1), _active = new Texture2D(1, 1);
        private readonly GameObject _button;

        public WindowCursorTests()
        {
            J3.Services();
            _button = J3.Ui<CursorButton>("Button").gameObject;
        }

        private void Manager() => new GameObject("Cursor").Add<CursorManager>(("_normalCursor", _normal), ("_activeCursor", _active));

        private static void Thing(string name, float x, params Task[] tasks)
        {
            var go = ModelScene.Inactive(name, x);
            go.AddComponent<BoxCollider2D>();
            ModelScene.Active(ModelScene.Add<LevelObject>(go, "_states", new List<LevelObjectState> { ModelScene.State("S", tasks) }, "_currentStateName", "S"));
        }

        [Fact]
        public void HoverOverObjectsWithTasksAndCursorButtonsShowsTheActiveCursor()
        {
            Manager();
            Thing("Chest", 0, J3.Asset<Task>("Open"));
            Thing("Rock", 3);
            var seen = new List<Texture2D>();
            foreach (var (x, ui) in new (float, GameObject)[] { (-5, null), (0, null), (3, null), (-5, _button), (-5, null) })
            {
                J3.Mouse(new Vector3(x, 0));
                Host.SetPointer(ui);
                Host.RunFrames(1);
                seen.Add(Cursor.CurrentTexture);
            }
            Assert.Equal(new[] { _normal, _active, _normal, _active, _normal }, seen);
        }

        [Fact]
        public void TheSystemCursorSettingLeavesTheSystemCursorAlone()
        {
            J3.Profile.SystemCursor = true;
            Manager();
            Thing("Chest", 0, J3.Asset<Task>("Open"));
            J3.Mouse(Vector3.zero);
            Host.SetPointer(_button);
            Host.RunFrames(1);
            Assert.Null(Cursor.CurrentTexture);
        }
    }
}
