/*
 * Drives the Basics and Sequences tween scenes frame by frame and checks positions, rotations and
 * scales at set frame counts. Each script is added to an inactive GameObject and its targets are
 * assigned before activation, so its start-up code sees them. Near compares vectors within 0.05,
 * which allows for tween easing and frame timing.
 */
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class TweenSceneTests
    {
        public TweenSceneTests() => Host.Reset();

        /// <summary>
        /// Passes when the vectors are less than 0.05 apart, and the message shows both values
        /// otherwise.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"{expected} != {actual}");

        [Fact]
        public void BasicsCubesMoveByTheOffsetAndYoyoForever()
        {
            var a = new GameObject("CubeA").transform;
            var b = new GameObject("CubeB").transform;
            a.position = new Vector3(1f, 0f, 0f);
            b.position = new Vector3(0f, 1f, 0f);
            var go = new GameObject("Basics");
            go.SetActive(false);
            var basics = go.AddComponent<Basics>();
            basics.cubeA = a;
            basics.cubeB = b;
            go.SetActive(true);

            Host.RunFrames(50);
            // After 50 frames both cubes are shifted by (-2, 2) from where they started.
            Near(new Vector3(-1f, 2f, 0f), a.position);
            Near(new Vector3(-2f, 3f, 0f), b.position);
            Host.RunFrames(250);
            // 250 frames later both cubes are back at their start, and 50 more frames shift them
            // again, so the motion repeats both ways.
            Near(new Vector3(1f, 0f, 0f), a.position);
            Near(new Vector3(0f, 1f, 0f), b.position);
            Host.RunFrames(50);
            Near(new Vector3(-1f, 2f, 0f), a.position);
        }

        [Fact]
        public void SequenceMovesRotatesScalesAndEndsBackAtTheStart()
        {
            var target = new GameObject("Target").transform;
            target.position = new Vector3(1f, 0f, 0f);
            var go = new GameObject("Sequences");
            go.SetActive(false);
            go.AddComponent<Sequences>().target = target;
            go.SetActive(true);

            Host.RunFrames(50);
            // After 50 frames the target has risen to y = 2 and turned 135 degrees about y, with
            // its scale unchanged.
            Assert.Equal(2f, target.position.y, 2);
            Near(new Vector3(0f, 135f, 0f), target.eulerAngles);
            Near(Vector3.one, target.localScale);
            Host.RunFrames(50);
            // By frame 100 it is at (5, 2) and squashed to a y scale of 0.2.
            Near(new Vector3(5f, 2f, 0f), target.position);
            Near(new Vector3(1f, 0.2f, 1f), target.localScale);
            Host.RunFrames(100);
            // By frame 200 it is back at its start, and 400 frames later it has not moved again
            // and its rotation and scale are reset.
            Near(new Vector3(1f, 0f, 0f), target.position);
            Host.RunFrames(400);
            Near(new Vector3(1f, 0f, 0f), target.position);
            Near(Vector3.zero, target.eulerAngles);
            Near(Vector3.one, target.localScale);
        }
    }
}
