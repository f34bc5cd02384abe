using System.Linq;
using Belmera.Game.Resources;
using Belmera.Utils;
using Level;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    public class MapTests
    {
        private readonly Sprite[] _stars;
        private readonly CountryHeroesLevelConfig[] _configs;
        private Button[] _buttons;
        private GameObject _tooltip, _icon;
        private Map.Map _map;
        private TextMeshProUGUI[] _texts;

        public MapTests()
        {
            MapLevelScene.Services();
            _stars = Enumerable.Range(0, 4).Select(i => Sprite.Create(null, default, default)).ToArray();
            _configs = new[]
            {
                Asset<CountryHeroesLevelConfig>("One", "_levelNum", "1", "_goldOnLevel", 2000),
                Asset<CountryHeroesLevelConfig>("Two", "_levelNum", "2", "_numForHobs", "2", "_bestScore", 50, "_hobResource", Asset<Resource>("HOB", "_sprite", _stars))
            };
            foreach (var scene in new[] { "level_1", "level_2", "Meta" })
            {
                Host.RegisterScene(scene, () => { });
            }
            Host.RegisterScene("Map", BuildMap);
            SceneManager.LoadScene("Map");
            Host.RunFrames(1);
        }

        private void BuildMap()
        {
            var camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            _tooltip = Inactive("Tooltip");
            _tooltip.AddComponent<RectTransform>();
            _tooltip.transform.SetParent(canvas.transform);
            _texts = Enumerable.Range(0, 5).Select(i => MapLevelScene.Text()).ToArray();
            var tooltip = Active(Add<LevelButtonTooltip>(_tooltip, "lvlName", _texts[0], "setting", _texts[1], "score", _texts[2], "devScore", _texts[3], "hobs", _texts[4]));
            _icon = Inactive("Icon");
            _icon.AddComponent<Image>();
            _icon.AddComponent<HiddenObjectIcon>();
            _buttons = new[] { "level_1", "level_2" }.Select((scene, i) =>
            {
                var go = Inactive(scene);
                go.AddComponent<Image>();
                if (i == 1) _icon.transform.SetParent(go.transform);
                Add<LevelButton>(go, "levelScene", Set(new SceneField(), "_sceneName", scene), "_activeAfterLevel", "level_1", "levelConfig", _configs[i],
                    "levelButtonTooltip", tooltip, "_stars0Sprite", _stars[0], "_stars1Sprite", _stars[1], "_stars2Sprite", _stars[2], "_stars3Sprite", _stars[3]);
                return Active(go.GetComponent<Button>());
            }).ToArray();
            _map = Active(Add<Map.Map>(Inactive("Map"), "_levelButtons", _buttons.Select(b => b.GetComponent<LevelButton>()).ToList()));
        }

        private static void Click(GameObject target)
        {
            Host.SetPointer(target);
            Host.SetMouseButton(0, true);
            Host.RunFrames(1);
            Host.SetMouseButton(0, false);
            Host.RunFrames(2);
        }

        [Fact]
        public void ButtonUnlocksAfterItsLevelAndShowsTheSavedStarsSprite()
        {
            Assert.Equal(new[] { true, false }, _buttons.Select(b => b.interactable));
            Click(_buttons[0].gameObject);
            Assert.Equal("level_1", SceneManager.GetActiveScene().name);

            var result = MapLevelScene.Profile.GetLevelResult("level_1");
            (result.Complete, result.StarsCount) = (true, 2);
            MapLevelScene.Profile.SavePersistentResourceCount("HOB2ABC", 3);
            SceneManager.LoadScene("Map");
            Host.RunFrames(1);
            Assert.Equal(new[] { true, true }, _buttons.Select(b => b.interactable));
            Assert.Same(_stars[2], _buttons[0].image.sprite);
            Assert.False(_icon.activeSelf);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(3)]
        public void CompletedLevelShowsTheSpriteOfItsStars(int stars)
        {
            var result = MapLevelScene.Profile.GetLevelResult("level_2");
            (result.Complete, result.StarsCount) = (true, stars);
            SceneManager.LoadScene("Map");
            Assert.Same(_stars[stars], _buttons[1].image.sprite);
        }

        [Fact]
        public void TooltipShowsNameSettingScoresAndFindsThenHidesHalfASecondAfterLeaving()
        {
            MapLevelScene.Profile.GetLevelResult("level_1").Gold = 300;
            MapLevelScene.Profile.GetLevelResult("level_2").Score = 120;
            MapLevelScene.Profile.SavePersistentResourceCount("HOB2A", 2);
            SceneManager.LoadScene("Map");
            Host.RunFrames(1);
            Assert.True(_icon.activeSelf);
            Assert.Same(_stars[1], _icon.GetComponent<Image>().sprite);

            Host.SetPointer(_buttons[1].gameObject);
            Host.RunFrames(1);
            Assert.Equal(new[] { "Level 2", "Sherwood Forest", "Your score: 120", "Developers' score: 50", "Hidden objects found: 2/3" }, _texts.Select(t => t.text));

            Host.SetPointer(_buttons[0].gameObject);
            Host.RunFrames(30);
            Assert.True(_tooltip.activeSelf);
            Assert.Equal(("Level 1", "Gold found: 300/2000"), (_texts[0].text, _texts[4].text));

            Host.SetPointer(null);
            Host.RunFrames(20);
            Assert.True(_tooltip.activeSelf);
            Host.RunFrames(10);
            Assert.False(_tooltip.activeSelf);
        }

        [Fact]
        public void FogBlockerHidesAndContentShowsWhenItsLevelIsUnlocked()
        {
            var fogs = new[] { true, false }.Select(blocker => Active(Add<FogLevelCheck>(Inactive("Fog"), "_activeAfterLevel", "level_1", "isBlocker", blocker)).gameObject).ToArray();
            Host.RunFrames(1);
            Assert.Equal(new[] { true, false }, fogs.Select(f => f.activeSelf));

            MapLevelScene.Profile.GetLevelResult("level_1").Complete = true;
            _map.gameObject.SetActive(false);
            _map.gameObject.SetActive(true);
            Assert.Equal(new[] { false, true }, fogs.Select(f => f.activeSelf));
        }

        [Fact]
        public void MenuButtonsLoadTheMetaAndMapScenes()
        {
            var menu = new GameObject("Menu");
            var map = menu.AddComponent<MetaMenuUI>();
            menu.AddComponent<MetaLoader>().LoadMeta();
            Assert.Equal("Meta", SceneManager.GetActiveScene().name);
            map.LoadMapScene();
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
        }
    }
}
