using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Level;
using Profile;
using TMPro;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Game
{
    public class SkinWardrobeTests
    {
        private readonly Resource _thief = J3.Asset<Resource>("RobinThief", ("_persistent", true));
        private readonly Resource _rich = J3.Asset<Resource>("RobinRich", ("_persistent", true));
        private readonly SpriteRenderer _unit;
        private readonly TextMeshProUGUI _hint;
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public SkinWardrobeTests()
        {
            J3.Services();
            _unit = new GameObject("Unit").AddComponent<SpriteRenderer>();
            _hint = J3.Ui<TextMeshProUGUI>("Hint");
            J3.Profile.SavePersistentResourceCount("RobinThief", 1);
            J3.Profile.Skins = new Skins { robin = SkinType.THIEF, flag = SkinType.RICH };
        }

        private GameObject Wardrobe<TSet>() where TSet : ClothesSet
        {
            J3.Ui<RectTransform>("Tooltip").gameObject.Add<Tooltip>(("_text", _hint));
            var root = J3.Ui<RectTransform>("Wardrobe").gameObject;
            root.SetActive(false);
            root.AddComponent<LocalizationKeyTooltip>();
            Host.SetField(root.GetComponent<LocalizationKeyTooltip>(), "key", "ROBIN");
            var group = root.AddComponent<ToggleGroup>();
            foreach (var (skin, resource) in new[] { (SkinType.STANDART, null), (SkinType.THIEF, _thief), (SkinType.RICH, _rich) })
            {
                var t = J3.Ui<Image>(skin.ToString());
                t.transform.SetParent(root.transform);
                _toggles.Add(t.gameObject.Add<Toggle>(("_group", group)));
                var set = t.gameObject.Add<TSet>(("skinType", skin), ("sprite", J3.Sprite(skin + "Sprite")), ("resource", resource));
                if (set is WhiteySet)
                {
                    Host.SetField(set, "spriteDogBed", J3.Sprite(skin + "Bed"));
                    Host.SetField(set, "dish", skin == SkinType.RICH);
                }
            }
            return root;
        }

        [Fact]
        public void WardrobeRestoresTheSavedSkinAndChoosingAnOwnedOneSavesIt()
        {
            var root = Wardrobe<ClothesSet>();
            root.Add<Wardrobe>(("hero", HeroSkinType.ROBIN), ("unit", _unit));
            root.SetActive(true);
            Host.RunFrames(1);
            Assert.Equal(new[] { false, true, false }, _toggles.ConvertAll(t => t.isOn));
            Assert.Equal("THIEFSprite", _unit.sprite.name);
            Assert.Equal(new[] { true, true, false }, _toggles.ConvertAll(t => t.interactable && t.GetComponent<Image>().enabled));

            J3.Press(_toggles[2].gameObject);
            Assert.Equal("Robin", _hint.text);
            Assert.True(Tooltip.Instance.gameObject.activeSelf);
            J3.Press(_toggles[0].gameObject);
            Assert.False(Tooltip.Instance.gameObject.activeSelf);

            Assert.Equal("STANDARTSprite", _unit.sprite.name);
            J3.Services(false);
            Assert.Equal(new Skins { robin = SkinType.STANDART, flag = SkinType.RICH }, J3.Profile.Skins);
        }

        [Fact]
        public void WhiteysOutfitAlsoChangesBedAndDish()
        {
            J3.Profile.SavePersistentResourceCount("RobinRich", 1);
            var root = Wardrobe<WhiteySet>();
            var bed = new GameObject("Bed").AddComponent<SpriteRenderer>();
            var dish = new GameObject("Dish");
            root.Add<WardrobeWhitey>(("hero", HeroSkinType.WHITHEY), ("unit", _unit), ("dogBed", bed), ("dish", dish));
            root.SetActive(true);
            Host.RunFrames(1);
            Assert.Equal(("STANDARTSprite", "STANDARTBed", false), (_unit.sprite.name, bed.sprite.name, dish.activeSelf));

            J3.Press(_toggles[2].gameObject);

            Assert.Equal(("RICHSprite", "RICHBed", true), (_unit.sprite.name, bed.sprite.name, dish.activeSelf));
            Assert.Equal(SkinType.RICH, J3.Profile.Skins.whitey);
        }

        [Fact]
        public void FlagsAndTexturesFollowTheSavedSkin()
        {
            var flags = new[] { new GameObject("Standart"), new GameObject("Thief"), new GameObject("Rich") };
            new GameObject("Flag").Add<ChangeFlagSkin>(("standartSkin", flags[0]), ("thiefSkin", flags[1]), ("richSkin", flags[2]));
            var icon = J3.Ui<Image>("FlagIcon");
            icon.gameObject.Add<ChangeFlagSkinUI>(("standartSkin", J3.Sprite("s")), ("thiefSkin", J3.Sprite("t")), ("richSkin", J3.Sprite("r")));
            var shared = new Material(Shader.Find("Lit"));
            var mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
            var skinned = new GameObject("Skinned").AddComponent<SkinnedMeshRenderer>();
            mesh.sharedMaterial = skinned.sharedMaterial = shared;
            var thief = new Texture2D(1, 1);
            new GameObject("Robin").Add<ChangeTexture3D>(("hero", HeroSkinType.ROBIN), ("standartTexture", new Texture2D(1, 1)), ("thiefTexture", thief), ("richTexture", new Texture2D(1, 1)),
                ("meshRenderers", new List<MeshRenderer> { mesh }), ("skinnedMeshRenderers", new List<SkinnedMeshRenderer> { skinned }));

            Host.RunFrames(1);

            Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(flags, f => f.activeSelf));
            Assert.Equal("r", icon.sprite.name);
            foreach (Renderer r in new Renderer[] { mesh, skinned })
            {
                Assert.Same(thief, r.sharedMaterial.GetTexture("_BaseMap"));
                Assert.Same(thief, r.sharedMaterial.GetTexture("_EmissionMap"));
                Assert.True(r.sharedMaterial.IsKeywordEnabled("_NORMALMAP") && r.sharedMaterial.IsKeywordEnabled("_EMISSION"));
            }
            Assert.Null(shared.GetTexture("_BaseMap"));
        }
    }
}

namespace Tests.Game
{
    public class SkinFoundTests
    {
        private readonly Resource _sword = J3.Asset<Resource>("Sword", ("_persistent", true), ("_sprite", new[] { J3.Sprite("s0"), J3.Sprite("s1") }));
        private readonly Resource _hat = J3.Asset<Resource>("Hat", ("_persistent", true));

        public SkinFoundTests() => J3.Services();

        [Fact]
        public void EnteringTheFoundStateGrantsUnownedSkinsOnceAndTheNoticeSlidesIn()
        {
            J3.Profile.SavePersistentResourceCount("Hat", 1);
            var icon = new GameObject("SwordIcon").Add<SwordResourceIcon>(("resouce", _sword)).gameObject;
            var notice = J3.Ui<Image>("NoticeIcon");
            var window = J3.Ui<RectTransform>("Notice");
            window.anchoredPosition = new Vector2(200, 0);
            window.gameObject.Add<SkinWindow>(("msgKey", "UI_skin_win_window"), ("icon", notice), ("msgText", J3.Ui<TextMeshProUGUI>("Msg")), ("speed", 1000f), ("skinResources", new List<Resource> { _sword }));
            var chest = new GameObject("Chest");
            chest.SetActive(false);
            var lo = chest.Add<LevelObject>(("_currentStateName", "Closed"));
            chest.Add<SkinResourceFound>(("resources", new List<Resource> { _hat, _sword }), ("stateFound", "Open"));
            chest.SetActive(true);
            var added = new List<string>();
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(e => added.Add(e.EventSubtype + " " + e.Target.Resource.name));
            Host.RunFrames(1);
            Assert.False(icon.activeSelf);

            lo.CurrentStateName = "Open";
            lo.CurrentStateName = "Closed";
            lo.CurrentStateName = "Open";

            Assert.Equal(new[] { "ResourceAdded Sword" }, added);
            Assert.Equal(1, J3.Profile.GetPersistentResourceCount("Sword"));
            Assert.True(icon.activeSelf);
            Assert.Equal("s1", notice.sprite.name);
            Host.RunFrames(10);
            Assert.Equal(0, window.anchoredPosition.x, 1);
            Host.RunFrames(70);
            Assert.Equal(200, window.anchoredPosition.x, 1);
        }

        [Fact]
        public void MetaObjectGrantsItsLevelsResourceOnce()
        {
            var meta7 = J3.Asset<Resource>("meta7");
            var level = J3.Level(("_levelNum", "7"));
            var spot = J3.Road();
            J3.Hero("Robin").SetActive(true);
            var collect = J3.Asset<Task>("Collect", ("_workTime", 0.1f), ("_state", "AddResource"));
            var chest = J3.Workplace("Meta", spot, ModelScene.State("Hidden", collect), ModelScene.State("AddResource"));
            chest.gameObject.Add<MetaObject>(("resourceName", "meta"), ("metaResources", new List<Resource> { J3.Asset<Resource>("meta3"), meta7 }));
            chest.gameObject.SetActive(true);
            Host.RunFrames(1);

            SceneSingleton<TaskManager>.Instance.AddTask(chest, collect);
            Host.RunFrames(20);

            Assert.True(chest == null);
            Assert.Equal(1, level.GetResourceCount(meta7));
            var again = new GameObject("Again").Add<MetaObject>(("resourceName", "meta"), ("metaResources", new List<Resource> { meta7 }));
            Host.RunFrames(1);
            Assert.True(again == null);
        }
    }
}
