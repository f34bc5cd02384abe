/*
 * Exercises level scene scripts by building GameObjects by hand, advancing the simulated loop with
 * Host.RunFrames and checking the components afterwards. xUnit builds a new instance for every
 * test, so the constructor runs before each one. It always places a MainCamera carrying a
 * ResizeCamera, which every test depends on. The main test starts with the hero far from a bush.
 * It then starts an icon indicator through an event, moves the hero next to the bush entry, and
 * moves it away again. At each of the three points it checks tint, transparency, zone membership,
 * icon scale and whether the GoodIcon still exists.
 */
using System.Collections.Generic;
using Level;
using Tests.Support;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.Game
{
    public class SceneScriptTests
    {
        /// <summary>
        /// Kept so tests can read the orthographicSize that ResizeCamera applies.
        /// </summary>
        private readonly Camera _camera;

        public SceneScriptTests()
        {
            Host.Reset();
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            _camera = go.AddComponent<Camera>();
            // The tests expect 6 at the default resolution and 7 at 1024x768, so these two values
            // are what the size assertions trace back to.
            go.Add<ResizeCamera>(("sizeForAspect43", 7f), ("sizeForAspect169", 6f));
        }

        [Fact]
        public void LevelSceneScriptsTintHideIndicateAndFit()
        {
            var tint = new Color(0.1f, 0.2f, 0.3f);
            var trees = new[] { new GameObject("Oak").AddComponent<SpriteRenderer>(), new GameObject("Pine").AddComponent<SpriteRenderer>() };
            // After the first frame each tree is expected to have its own distinct material with
            // this colour, opacity 0.4 and the TreeShader graph.
            new GameObject("Trees").Add<TreeShader>(("_overlayColor", tint), ("_overlayOpacity", 0.4f), ("arraySpriteRenderer", trees));
            var hero = new GameObject("Hero");
            // At x = 10 the hero is 9.5 from the Entry point, outside the radius of 1, so
            // CheckZone is expected to be false at first.
            hero.transform.position = new Vector3(10f, 0f, 0f);
            hero.AddComponent<CircleCollider2D>();
            var look = new GameObject("Look") { transform = { parent = hero.transform } }.AddComponent<SpriteRenderer>();
            var invisibility = hero.Add<HeroInvisibility>();
            var bush = new GameObject("Bush");
            bush.AddComponent<BoxCollider2D>().isTrigger = true;
            var directions = new List<Vector2> { new Vector2(0f, 1f) };
            bush.Add<InvisibleZone>(("forbiddenDirections", directions));
            // The entry point the zone measures from; with radius 1, a hero at x = 0.3 is 0.2 away
            // and counts as inside.
            new GameObject("Entry") { transform = { parent = bush.transform, position = new Vector3(0.5f, 0f, 0f) } };
            var zone = bush.Add<InvisibilityCheckZone>(("radiusZoneEntry", 1f));
            var icon = new GameObject("Icon").AddComponent<SpriteRenderer>();
            var curve = new AnimationCurve(new Keyframe(0f, 1f, 2f, 2f), new Keyframe(1f, 3f, 2f, 2f));
            var indicator = new GameObject("Indicator").Add<IconIndicator>(("spriteIcon", icon), ("curve", curve));
            var step = new MapTutorialStep { localizationKey = "map_tutorial", unityEvent = new UnityEvent() };
            // Invoking the step's event is the only thing that switches the indicator on and
            // starts the curve.
            step.unityEvent.AddListener(() => indicator.IsIndicator = true);
            var good = new GameObject("Good").AddComponent<GoodIcon>();
            Host.RunFrames(1);

            Assert.Equal(6f, _camera.orthographicSize);
            Assert.NotSame(trees[0].sharedMaterial, trees[1].sharedMaterial);
            Assert.All(trees, t => Assert.Equal((tint, 0.4f, "Shader Graphs/TreeShader"), (t.sharedMaterial.GetColor("_overlayColor"), t.sharedMaterial.GetFloat("_overlayOpacity"), t.sharedMaterial.shader.name)));
            Assert.False(zone.CheckZone(hero.transform));

            // Moving the hero and starting the indicator in the same frame lets one 13-frame run
            // check all of them together.
            hero.transform.position = new Vector3(0.3f, 0f, 0f);
            step.unityEvent.Invoke();
            Host.RunFrames(13);
            // Assert.Same requires the zone's list to be handed over by reference, not copied.
            Assert.Same(directions, invisibility.ForbiddenDirections);
            Assert.Equal(0.5f, look.color.a);
            Assert.True(zone.CheckZone(hero.transform));
            Assert.Equal(2f, icon.transform.localScale.x, 1);
            // Unity's overloaded equality reports destroyed objects as null, so this pair of
            // checks expects the GoodIcon to be destroyed between the middle and last stages.
            Assert.True(good != null);

            // Leaving the zone is expected to clear the forbidden directions and restore full
            // opacity.
            hero.transform.position = new Vector3(10f, 0f, 0f);
            Host.RunFrames(40);
            Assert.Null(invisibility.ForbiddenDirections);
            Assert.Equal(1f, look.color.a);
            Assert.Equal(3f, icon.transform.localScale.x, 2);
            Assert.True(good == null);
        }

        /// <summary>
        /// 1024x768 is 4:3, so the 4:3 size of 7 applies. 1500/1000 is exactly 1.5, and the
        /// expected 5 is Unity's default orthographicSize, so neither configured size may be
        /// applied there.
        /// </summary>
        [Theory]
        [InlineData(1024, 768, 7f)]
        [InlineData(1500, 1000, 5f)]
        public void CameraTakesTheFourThirdsSizeAndKeepsItsOwnAtExactlyOneAndAHalf(int width, int height, float size)
        {
            Screen.SetResolution(width, height, true);
            Host.RunFrames(1);
            Assert.Equal(size, _camera.orthographicSize);
        }

        [Fact]
        public void ZoneWithoutEntryPointsTakesEveryTarget()
        {
            // The zone has no Entry child and no radius set, yet a target 100 units away is
            // expected to count as inside.
            var zone = new GameObject("Zone").AddComponent<InvisibilityCheckZone>();
            var far = new GameObject("Far");
            far.transform.position = new Vector3(100f, 0f, 0f);
            Host.RunFrames(1);
            Assert.True(zone.CheckZone(far.transform));
        }
    }
}
