using System.Collections.Generic;
using Belmera.Game.Resources;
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
        private readonly SpriteRenderer _unit = new GameObject("Unit").AddComponent<SpriteRenderer>();
        private readonly TextMeshProUGUI _hint = J3.Ui<TextMeshProUGUI>("Hint");
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public SkinWardrobeTests()
        {
            J3.Services();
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
