using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Level.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    public class DialogTests
    {
        private readonly DialogConfig _after, _before;
        private readonly List<int> _hidden = new List<int>();
        private DialogsMapUI _ui;
        private GameObject _window, _canvas;
        private Image[] _heroes;
        private Button[] _buttons;
        private Transform _lines;
        private Button _level2;

        public DialogTests()
        {
            MapLevelScene.Services();
            var robin = Set(new DialogMap(), "_hero", Hero.ROBIN, "_text", "no_path");
            var john = Set(new DialogMap(), "_hero", Hero.JOHN, "_heroPos", HeroPos.hero21, "_text", "no_heroes");
            DialogsSet Lines() => Set(new DialogsSet(), "hero11", Hero.ROBIN, "hero21", Hero.JOHN, "dialogs", new List<DialogMap> { robin, john, robin });
            _after = Asset<DialogConfig>("After", "activate", Activate.AFTER_LEVEL, "levelNum", "3", "dialogSet", Lines());
            _before = Asset<DialogConfig>("Before", "levelNum", "2", "dialogSet", Lines());
            Host.RegisterScene("level_2", () => { });
            Host.RegisterScene("Map", Build);
            SceneSingleton<EventManager>.Instance.AddEventListener<DialogEvent>(e => _hidden.Add(e.Target));
        }

        private void Build()
        {
            (_window, _canvas, _lines) = (Inactive("Window"), new GameObject("Canvas"), new GameObject("Lines").AddComponent<RectTransform>());
            var prefab = Inactive("Line");
            prefab.AddComponent<RectTransform>();
            T Part<T>() where T : Component { var go = new GameObject("Part"); go.transform.SetParent(prefab.transform); return go.AddComponent<T>(); }
            Add<DialogText>(prefab, "left", Part<Image>().gameObject, "right", Part<Image>().gameObject, "leftTextName", Part<TextMeshProUGUI>(),
                "leftTextDialog", Part<TextMeshProUGUI>(), "rightTextName", Part<TextMeshProUGUI>(), "rightTextDialog", Part<TextMeshProUGUI>());
            _heroes = Enumerable.Range(0, 4).Select(i => MapLevelScene.Image()).ToArray();
            _buttons = Enumerable.Range(0, 3).Select(i => new GameObject("Button").AddComponent<Button>()).ToArray();
            var level2 = Active(Add<LevelButton>(Inactive("level_2"), "levelScene", Set(new SceneField(), "_sceneName", "level_2"), "_activeAfterLevel", "level_1"));
            _level2 = level2.GetComponent<Button>();
            var map = Add<Map.Map>(Inactive("Map"), "_levelButtons", new List<LevelButton> { level2 });
            _ui = Active(Add<DialogsMapUI>(Inactive("Dialogs"), "dialogConfigs", new List<DialogConfig> { _after, _before }, "_dialogImages", _heroes.ToList(),
                "uiCanvas", _canvas, "map", map, "back1", Inactive("Back"), "prevButton", _buttons[0], "nextButton", _buttons[1], "lastButton", _buttons[2],
                "_window", _window, "textPrefab", prefab, "parentText", _lines));
            Active(Set(map, "_dialogs", _ui));
        }

        private DialogText Line(int i) => _lines.GetChild(i).GetComponent<DialogText>();

        private static void Load(params string[] completed)
        {
            foreach (var level in completed)
            {
                MapLevelScene.Profile.GetLevelResult(level).Complete = true;
            }
            SceneManager.LoadScene("Map");
            Host.RunFrames(70);
        }

        [Fact]
        public void AfterLevelDialogOpensOnceStepsThroughItsLinesWithTheSpeakerLitAndSavesSeenOnClose()
        {
            Load("level_3");
            Assert.Equal((true, false), (_window.activeSelf, _canvas.activeSelf));
            Assert.Equal(("Robin", "There is no way there!", 1f), (Line(0).LeftTextName.text, Line(0).LeftTextDialog.text, Line(0).LeftTextDialog.color.a));
            Assert.Equal((Color.white, 0.6f, 0.5f), (_heroes[0].color, _heroes[0].transform.localScale.x, _heroes[2].transform.localScale.x));
            Assert.Equal(new[] { false, true }, _buttons.Take(2).Select(b => b.interactable));

            _ui.ShowNextDialog();
            Host.RunFrames(70);
            Assert.Equal(("John", 0.7f), (Line(1).RightTextName.text, Line(0).LeftTextDialog.color.a));
            Assert.Equal((0.5f, 0.6f), (_heroes[0].transform.localScale.x, _heroes[2].transform.localScale.x));
            _ui.ShowPrevDialog();
            Host.RunFrames(70);
            Assert.Equal((0.6f, 0.5f, 0f), (_heroes[0].transform.localScale.x, _heroes[2].transform.localScale.x, Line(1).RightTextDialog.color.a));

            _ui.ShowLastDialog();
            Assert.Equal(new[] { true, false }, _buttons.Take(2).Select(b => b.interactable));
            _ui.ShowLastDialog();
            Assert.Equal((false, true, 1f), (_window.activeSelf, _canvas.activeSelf, MapLevelScene.Profile.GetPersistentResourceCount("dialog 3")));
            Assert.Equal(new[] { 0 }, _hidden);
            Load();
            Assert.False(_window.activeSelf);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SelectedLevelPlaysAfterItsBeforeLevelDialogOrAtOnceWithout(bool previousComplete)
        {
            Load(previousComplete ? new[] { "level_1" } : new string[0]);
            _level2.onClick.Invoke();
            Assert.Equal(previousComplete, _window.activeSelf);
            if (previousComplete)
            {
                _ui.ShowLastDialog();
                _ui.ShowLastDialog();
            }
            Host.RunFrames(3);
            Assert.Equal(("level_2", 0f), (SceneManager.GetActiveScene().name, MapLevelScene.Profile.GetPersistentResourceCount("dialog 2")));
        }

        [Fact]
        public void DialogButtonIsEnabledOnlyWhenItsLevelAllowsAndOpensItsDialogUnsaved()
        {
            Load("level_1");
            var fields = new[] { _after, _before }.Select(c => Add<DialogConfigField>(Active(new GameObject("Field").AddComponent<Button>()).gameObject, "dialogConfig", c)).ToArray();
            Host.RunFrames(1);
            Assert.Equal(new[] { false, true }, fields.Select(f => f.GetComponent<Button>().interactable));

            fields[0].OnPointerClick(null);
            Assert.False(_window.activeSelf);
            fields[1].OnPointerClick(null);
            Assert.True(_window.activeSelf);
            _ui.CloseDialogWithView();
            Host.RunFrames(3);
            Assert.Equal(("Map", 0f), (SceneManager.GetActiveScene().name, MapLevelScene.Profile.GetPersistentResourceCount("dialog 2")));

            MapLevelScene.Profile.GetLevelResult("level_3").Complete = true;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new Map.LevelUnlockEvent(Map.LevelUnlockEventType.Unlocked, "level_3"));
            Assert.True(fields[0].GetComponent<Button>().interactable);
        }
    }
}
