/*
 * Exercises the UnityHelpers extensions one group at a time: hierarchy walks, enable toggling,
 * per-renderer materials, numeric and vector helpers, signed angles, closest-vertex search, event
 * subscription and layer masks.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.Events;
using ValreVo.UnityHelpers;
using Xunit;

namespace Tests.Helpers
{
    public class UnityHelpersTests
    {
        public UnityHelpersTests() => Host.Reset();

        /// <summary>
        /// Creates a named GameObject and parents its transform; a null parent leaves it at the
        /// scene root.
        /// </summary>
        private static Transform Child(string name, Transform parent)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent);
            return t;
        }

        [Fact]
        public void HierarchyHelpersListChildrenAndParentsRootFirst()
        {
            Transform root = new GameObject("Root").transform;
            Transform middle = Child("Middle", root);
            Transform leaf = Child("Leaf", middle);
            Child("Sibling", middle);

            Assert.Equal(new[] { "Leaf", "Sibling" }, middle.GetAllChildren().Select(t => t.name));
            // Parents are listed from the root down and exclude the transform itself; a root
            // yields an empty array.
            Assert.Equal(new[] { root, middle }, leaf.GetParentsToRoot());
            Assert.Empty(root.GetParentsToRoot());
        }

        [Fact]
        public void TheParentWalkStopsAtOneHundredWithAnError()
        {
            Transform leaf = new GameObject("Leaf").transform;
            Transform top = leaf;

            // Each pass parents the current root under a new top, so P0 ends up nearest the leaf
            // and P119 topmost.
            for (int i = 0; i < 120; i++)
            {
                top = Child("P" + i, null);
                leaf.root.SetParent(top);
            }

            using var errors = new LoggedErrors();
            Transform[] parents = leaf.GetParentsToRoot();

            // The walk keeps only the nearest 100 parents, P0 to P99, and still returns them
            // farthest first.
            Assert.Equal(100, parents.Length);
            Assert.Equal("P99", parents[0].name);
            Assert.Equal("P0", parents[99].name);
            Assert.Equal(new[] { "Search depth == 100, breaking loop" }, errors.Messages);
        }

        [Fact]
        public void FlipFlopDisablesAndEnablesOnceEach()
        {
            var go = new GameObject("Flipped");
            var probe = go.AddComponent<EnableProbe>();
            // AddComponent already logged the first OnEnable; the flip-flop adds one disable and
            // one enable and leaves the object active.
            go.FlipFlopEnabled();

            Assert.True(go.activeSelf);
            Assert.Equal(new[] { "OnEnable", "OnDisable", "OnEnable" }, probe.Calls);
        }

        [Fact]
        public void ReinstantiatedMaterialIsTheRenderersOwn()
        {
            var shared = new Material(Shader.Find("Standard"));
            shared.SetFloat("_Glow", 1);
            var renderers = new[] { new GameObject("A").AddComponent<MeshRenderer>(), new GameObject("B").AddComponent<MeshRenderer>() };
            renderers[0].sharedMaterial = renderers[1].sharedMaterial = shared;

            // The returned copy becomes renderer A's shared material only; B keeps the original,
            // whose _Glow stays 1.
            Material own = renderers[0].ReinstantiateSharedMaterial();
            own.SetFloat("_Glow", 5);

            Assert.Same(own, renderers[0].sharedMaterial);
            Assert.Same(shared, renderers[1].sharedMaterial);
            Assert.Equal(1, shared.GetFloat("_Glow"));
        }

        [Theory]
        [InlineData(-1.0, 0.0)]
        [InlineData(0.5, 0.5)]
        [InlineData(3.0, 1.0)]
        public void ClampKeepsDoublesInRange(double value, double expected) => Assert.Equal(expected, value.Clamp(0, 1));

        [Fact]
        public void NumberHelpersFollowTheirEdges()
        {
            // Inclusive bounds accept an endpoint, exclusive ones reject it.
            Assert.True(1f.InBoundsInc(1, 2));
            Assert.False(1f.InBoundsExc(1, 2));
            Assert.Equal(-1, (-2f).Sign());
            Assert.Equal(3.14f, 3.14159f.RoundToDigits(2));
            // Each component is clamped to plus or minus its range: 4 to 1, -9 to -2, and 0.5
            // stays within 3.
            Assert.Equal(new Vector3(1, -2, 0.5f), new Vector3(4, -9, 0.5f).ClampByHalfRange(new Vector3(1, 2, 3)));

            Vector3 random = UnityHelpers.RandomByHalfRange(new Vector3(1, 2, 0));
            // A zero range component can only give 0.
            Assert.True(random.x.InBoundsInc(-1, 1) && random.y.InBoundsInc(-2, 2) && random.z == 0);
        }

        [Theory]
        [InlineData(0, 0, 1, 90)]
        [InlineData(0, 0, -1, -90)]
        [InlineData(4, 1, 4, 0)]
        [InlineData(4, -1, -4, 180)]
        public void SignedAngleTakesItsSignFromTheNormal(float ay, float x, float y, float expected)
        {
            // With the normal along forward, (1,0,0) to (0,1,0) gives 90 and to (0,-1,0) gives
            // -90; (1,4,0) to itself gives 0 and to its opposite 180, checked to three decimal
            // places.
            Assert.Equal(expected, UnityHelpers.SignedAngle(new Vector3(1, ay, 0), new Vector3(x, y, 0), Vector3.forward), 3);
        }

        [Fact]
        public void ClosestVertexLooksInTheMeshsOwnSpace()
        {
            var filter = new GameObject("Mesh").AddComponent<MeshFilter>();
            filter.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
            filter.transform.position = new Vector3(10, 0, 0);
            filter.transform.localScale = new Vector3(2, 1, 1);

            // The world point minus the position (10,0,0) and divided by scale (2,1,1) gives local
            // (0.6,0.9,0), nearest to vertex 2 at about 0.61 against 0.98 and 1.08.
            Assert.Equal(2, filter.ClosestVertex(new Vector3(11.2f, 0.9f, 0)));
            // Called on the mesh directly the point is used as given: (1.2,0.9,0) is nearest
            // vertex 1, about 0.92 away.
            Assert.Equal(1, filter.sharedMesh.ClosestVertex(new Vector3(1.2f, 0.9f, 0)));
            // A mesh with no vertices returns index 0.
            Assert.Equal(0, new Mesh().ClosestVertex(Vector3.one));
        }

        [Fact]
        public void SubscribeReturnsTheActionThatRemovesTheListener()
        {
            var plain = new UnityEvent();
            var typed = new UnityEvent<int>();
            var calls = new List<string>();
            // Subscribe returns the delegate it added, so removing that same delegate stops later
            // invokes.
            UnityAction action = plain.Subscribe(() => calls.Add("plain"));
            UnityAction<int> typedAction = typed.Subscribe(i => calls.Add("typed" + i));
            plain.Invoke();
            typed.Invoke(1);
            plain.RemoveListener(action);
            typed.RemoveListener(typedAction);
            plain.Invoke();
            typed.Invoke(2);

            Assert.Equal(new[] { "plain", "typed1" }, calls);
        }

        [Theory]
        [InlineData(5, 2, true)]
        [InlineData(5, 1, false)]
        public void LayerMaskContainsTheLayersOfItsBits(int mask, int layer, bool expected)
        {
            // Mask 5 sets bits 0 and 2, so layer 2 is contained and layer 1 is not.
            Assert.Equal(expected, ((LayerMask)mask).ContainsLayer(layer));
        }

        private class EnableProbe : MonoBehaviour
        {
            public List<string> Calls { get; } = new List<string>();

            private void OnEnable() => Calls.Add("OnEnable");

            private void OnDisable() => Calls.Add("OnDisable");
        }
    }
}
