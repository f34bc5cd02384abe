/*
 * Tests RenderedUnit, which shows a 3D model through a pooled RendererCamera on its sprite's
 * material. BuildLevel makes a knight model with an animator, stated sword and axe objects and an
 * AnimationSetter, and a plain peasant model. It also makes two cameras at x 100 and 200 with
 * their own render textures. The knight's unit has no Animator of its own, while the peasant's
 * does. The test loads the level through SceneSwitcher and checks completion events, camera
 * claims, texture binding, model position, rotation and animation, and the stated objects.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.SceneManagement;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;
using static ModelScene;

namespace Tests.Game
{
    public class RenderedUnitTests
    {
        private RendererCamera[] _cameras;
        private RenderedUnit _knight, _peasant;

        /// <summary>
        /// Only Host.Reset runs here; the test adds its own EventManager.
        /// </summary>
        public RenderedUnitTests() => Host.Reset();

        private static GameObject Child(string name, GameObject parent) => new GameObject(name) { transform = { parent = parent.transform } };

        private RenderedUnit Unit(string name, GameObject model, bool ownAnimator)
        {
            var unit = Inactive(name);
            if (ownAnimator) unit.AddComponent<Animator>();
            var sprite = unit.AddComponent<SpriteRenderer>();
            sprite.sharedMaterial = new Material(Shader.Find("Unit"));
            // LevelObject states map to animator states: Idle to "idle", Fight to "fight".
            var states = new List<LevelObjectState> { Set(State("Idle"), "_animatorStateName", "idle"), Set(State("Fight"), "_animatorStateName", "fight") };
            var levelObject = Add<LevelObject>(unit, "_states", states, "_currentStateName", "Idle");
            unit.AddComponent<RunnerComponent>();
            // Rotation is on with rotationY 180, so each model is expected at y angle 180.
            return Active(Add<RenderedUnit>(unit, "sprite", sprite, "prefab", model, "levelObject", levelObject, "rotate", true, "rotationY", 180f));
        }

        private void BuildLevel()
        {
            var prefabs = Inactive("Prefabs");
            var knight = Child("Knight", prefabs);
            var body = Child("Body", knight);
            body.AddComponent<Animator>();
            body.AddComponent<Rotator>();
            body.AddComponent<Stated3DObjectsGroup>();
            // The sword shows only in "fight"; the axe shows in "idle" and "chop".
            body.Add<Stated3DObject>(("_targetObjects", new List<GameObject> { Child("Sword", body) }), ("states", new[] { "fight" }));
            body.Add<Stated3DObject>(("_targetObjects", new List<GameObject> { Child("Axe", body) }), ("states", new[] { "idle", "chop" }));
            body.Add<AnimationSetter>().id = 2;
            var peasant = Child("PeasantModel", prefabs);
            peasant.AddComponent<Animator>();

            var pool = Inactive("Pool");
            _cameras = new RendererCamera[2];
            for (int i = 0; i < 2; i++)
            {
                var camera = Child("RenderCamera" + i, pool);
                camera.SetActive(false);
                // Camera i sits at x = 100 × (i + 1), 100 then 200, and each unit's model is
                // expected at its camera's x.
                camera.transform.position = new Vector3(100f * (i + 1), 0f, 0f);
                camera.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 16);
                _cameras[i] = camera.AddComponent<RendererCamera>();
            }
            Active(Add<RendererCameraPool>(pool, "cameras", new List<RendererCamera>(_cameras)));
            _knight = Unit("Knight", knight, false);
            _peasant = Unit("Peasant", peasant, true);
        }

        [Fact]
        public void OnLoadEachUnitTakesAFreeCameraAndHandsItsModelsAnimatorOn()
        {
            Active(Add<EventManager>(Inactive("Events")));
            var switcher = Active(Add<SceneSwitcher>(Inactive("Switcher")));
            Host.RegisterScene("Level", BuildLevel);
            var completed = new List<Animator>();
            System.Action<Animator> onComplete = completed.Add;
            // The handler is static, so it is removed after the run and cannot reach later tests.
            RenderedUnit.RenderUnitCompleteHandler += onComplete;
            switcher.SwitchScene("Level");
            Host.RunFrames(1);
            // Only the knight is forced; completion is still expected in knight, peasant order.
            _knight.ForceInit();
            Host.RunFrames(3);
            RenderedUnit.RenderUnitCompleteHandler -= onComplete;

            Assert.Equal(new[] { _knight.Animator3D, _peasant.Animator3D }, completed);
            for (int i = 0; i < 2; i++)
            {
                var unit = i == 0 ? _knight : _peasant;
                var model = unit.Animator3D.transform;
                Assert.True(_cameras[i].gameObject.activeSelf && !_cameras[i].IsFree);
                // The unit's material is expected to bind texture "RenTexture2D" to its camera's
                // target texture.
                Assert.Same(_cameras[i].GetComponent<Camera>().targetTexture, unit.GetComponent<SpriteRenderer>().material.GetTexture("RenTexture2D"));
                Assert.Equal(100f * (i + 1), model.position.x, 3);
                Assert.Equal(180f, model.eulerAngles.y, 3);
            }
            // AnimationSetter id 2 is expected to set the model's "Animation" integer to 2.
            Assert.Equal(2, _knight.Animator3D.GetInteger("Animation"));
            Assert.Equal("idle", _knight.Animator3D.LastPlayedState);
            // The peasant's model animator plays nothing; the unit's own Animator takes "idle".
            Assert.Null(_peasant.Animator3D.LastPlayedState);
            Assert.Equal("idle", _peasant.GetComponent<Animator>().LastPlayedState);

            // Skip(1) drops the body itself, leaving the sword and axe in creation order.
            var tools = _knight.Animator3D.GetComponentsInChildren<Transform>(true).Skip(1).Select(t => t.gameObject).ToArray();
            Assert.Equal(new[] { false, true }, tools.Select(t => t.activeSelf));
            _knight.GetComponent<LevelObject>().CurrentStateName = "Fight";
            Assert.Equal(new[] { true, false }, tools.Select(t => t.activeSelf));
            Assert.Equal("fight", _knight.Animator3D.LastPlayedState);
            // After the model is turned off and on, returning to Idle is expected to restore the
            // axe again.
            _knight.Animator3D.gameObject.SetActive(false);
            _knight.Animator3D.gameObject.SetActive(true);
            _knight.GetComponent<LevelObject>().CurrentStateName = "Idle";
            Assert.Equal(new[] { false, true }, tools.Select(t => t.activeSelf));
        }
    }
}
