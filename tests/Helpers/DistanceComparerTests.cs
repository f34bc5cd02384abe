/*
 * Checks that DistanceComparer orders Vector3 points and GameObjects by distance from its
 * reference point, nearest first, and reports equal distances as equal.
 */
using System.Linq;
using UnityEngine;
using ValreVo.BuffaloJump;
using Xunit;

namespace Tests.Helpers
{
    public class DistanceComparerTests
    {
        public DistanceComparerTests() => Host.Reset();

        [Fact]
        public void PointsAndObjectsAreSortedNearestFirst()
        {
            var comparer = new DistanceComparer(new Vector3(10, 0, 0));
            Vector3[] points = { Vector3.zero, new Vector3(9, 0, 0), new Vector3(10, 3, 0) };
            GameObject[] objects = points.Select((p, i) => new GameObject("G" + i) { transform = { position = p } }).ToArray();
            Transform parent = new GameObject("Parent") { transform = { position = new Vector3(10, 0, 0) } }.transform;
            // With worldPositionStays false, G0 keeps local position zero and so sits at the
            // parent's (10,0,0), distance 0, which is why it sorts first among the objects.
            objects[0].transform.SetParent(parent, false);

            System.Array.Sort(points, comparer);
            System.Array.Sort(objects, comparer);

            Assert.Equal(new[] { new Vector3(9, 0, 0), new Vector3(10, 3, 0), Vector3.zero }, points);
            Assert.Equal(new[] { "G0", "G1", "G2" }, objects.Select(o => o.name));
            Assert.Equal(0, comparer.Compare(new Vector3(11, 0, 0), new Vector3(10, -1, 0)));
        }
    }
}
