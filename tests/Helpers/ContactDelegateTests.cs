/*
 * Checks the trigger and collision delegates using a sensor collider at the origin and a collider
 * named Other, tagged Player, that PassThrough moves in for one frame and back out. The tests
 * cover which contacts each fire mode reports, the layer and tag filters, the accept-all masks
 * restored by Reset, and TagMask's sentinel tags and order-sensitive equality. Every test starts
 * from a reset host with Other parked at x = 5, clear of the sensor.
 */
using System.Collections.Generic;
using Tests.Support;
using UnityEngine;
using ValreVo.UnityHelpers;
using Xunit;

namespace Tests.Helpers
{
    public class ContactDelegateTests
    {
        private readonly GameObject _other;
        private readonly List<string> _log = new List<string>();

        public ContactDelegateTests()
        {
            Host.Reset();
            _other = new GameObject("Other") { tag = "Player" };
            _other.AddComponent<BoxCollider>();
            _other.transform.position = new Vector3(5, 0, 0);
        }

        /// <summary>The other object comes in for one frame and leaves in the next.</summary>
        private void PassThrough()
        {
            Host.RunFrames(1);
            _other.transform.position = Vector3.zero;
            Host.RunFrames(1);
            _other.transform.position = new Vector3(5, 0, 0);
            Host.RunFrames(1);
        }

        /// <summary>
        /// Creates the sensor at the origin with a box collider, either a trigger or solid, and
        /// sets the named serialized fields.
        /// </summary>
        private T Delegate<T>(bool trigger, params (string, object)[] fields) where T : CollisionDelegateBase
        {
            var go = new GameObject("Sensor");
            go.AddComponent<BoxCollider>().isTrigger = trigger;
            return go.Add<T>(fields);
        }

        [Fact]
        public void ATaggedColliderEnteringAndLeavingReachesTheTriggerEvent()
        {
            var sensor = Delegate<TriggerDelegate>(true, ("mode", DelegateFireMode.OnEnterAndExit));
            sensor.TagMask = new TagMask("Player");
            sensor.OnTriggered.AddListener((other, entered) => _log.Add($"{other.name}:{entered}"));
            PassThrough();

            // Entering and leaving give one True followed by one False.
            Assert.Equal(new[] { "Other:True", "Other:False" }, _log);
        }

        [Fact]
        public void AColliderSwitchedOffInsideTheTriggerSendsNoExit()
        {
            var sensor = Delegate<TriggerDelegate>(true, ("mode", DelegateFireMode.OnEnterAndExit));
            sensor.OnTriggered.AddListener((other, entered) => _log.Add(entered.ToString()));
            _other.transform.position = Vector3.zero;
            Host.RunFrames(1);
            // Deactivating Other while it is inside the trigger sends no exit, and reactivating it
            // reports a second enter.
            _other.SetActive(false);
            Host.RunFrames(1);
            _other.SetActive(true);
            Host.RunFrames(1);

            Assert.Equal(new[] { "True", "True" }, _log);
        }

        [Theory]
        [InlineData(DelegateFireMode.OnEnterAndExit, "True,False")]
        [InlineData(DelegateFireMode.OnEnter, "True")]
        [InlineData(DelegateFireMode.OnExit, "False")]
        [InlineData(DelegateFireMode.Never, "")]
        public void TheFireModeChoosesWhichContactsAreReported(DelegateFireMode mode, string expected)
        {
            var sensor = Delegate<CollisionDelegate>(false);
            sensor.Mode = mode;
            // Logs ? for any other collider, so only contacts with Other can match the expected
            // text.
            sensor.OnCollision.AddListener((collision, entered) => _log.Add(collision.collider.name == "Other" ? entered.ToString() : "?"));
            PassThrough();

            Assert.Equal(expected, string.Join(",", _log));
        }

        [Theory]
        [InlineData(4, ~0, "Player", true)]
        [InlineData(4, 1 << 5, "Player", false)]
        [InlineData(0, ~0, "Enemy", false)]
        public void LayerAndTagMustBothPass(int layer, int layerMask, string tag, bool reported)
        {
            // A layer mask of ~0 accepts every layer and 1 << 5 accepts only layer 5; the tag mask
            // accepts Player or Hero.
            var sensor = Delegate<CollisionDelegate>(false, ("layerMask", (LayerMask)layerMask), ("tagMask", TagMask.GetMask("Player", "Hero")));
            _other.layer = layer;
            _other.tag = tag;
            sensor.OnCollision.AddListener((collision, entered) => _log.Add(entered.ToString()));
            PassThrough();

            // With the mode left unset only the enter is logged, and only when the layer and the
            // tag both pass.
            Assert.Equal(reported ? new[] { "True" } : new string[0], _log);
        }

        [Fact]
        public void ResetRestoresTheAcceptAllMasks()
        {
            var sensor = Delegate<ResettableSensor>(false);
            sensor.LayerMask = 0;
            sensor.TagMask = TagMask.Nothing;
            // Both masks are narrowed to nothing first, so the reset has a visible effect.
            sensor.ResetMasks();

            Assert.Equal(~0, (int)sensor.LayerMask);
            Assert.True(sensor.TagMask == TagMask.Everything);
            Assert.True(sensor.TagMask.Contains("Anything"));
        }

        [Theory]
        [InlineData(new[] { "Player", "Everything" }, ~0, true)]
        [InlineData(new[] { "Player", "Nothing" }, 0, false)]
        [InlineData(new[] { "Hero", "Player" }, 1, true)]
        public void SentinelTagsWinOverListedOnes(string[] tags, int mask, bool containsPlayer)
        {
            // Everything or Nothing in the list sets the mask regardless of the other tags listed.
            var tagMask = new TagMask(tags);

            Assert.Equal(mask, (int)tagMask);
            Assert.Equal(containsPlayer, tagMask.Contains("Player"));
        }

        [Fact]
        public void TagMasksCompareByTheirTagsInOrder()
        {
            Assert.True(new TagMask("A", "B") == new TagMask("A", "B"));
            Assert.True(new TagMask("A", "B") != new TagMask("B", "A"));
            // A mask that lists Everything equals the Everything mask regardless of the other tags
            // in it.
            Assert.True(new TagMask("Everything", "A") == TagMask.Everything);
        }

        /// <summary>
        /// Subclass that exposes the protected Reset so the test can call it.
        /// </summary>
        private class ResettableSensor : CollisionDelegate
        {
            public void ResetMasks() => Reset();
        }
    }
}
