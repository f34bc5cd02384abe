/*
 * Runs the coroutine extension helpers on the test host and checks, by frame number, when each
 * queued action fires; each test resets the host and makes a fresh owner.
 */
using System.Collections.Generic;
using UnityEngine;
using ValreVo.UnityHelpers;
using Xunit;

namespace Tests.Helpers
{
    public class CoroutineWrapperTests
    {
        private readonly MonoBehaviour _owner;
        private readonly List<string> _log = new List<string>();

        public CoroutineWrapperTests()
        {
            Host.Reset();
            _owner = new GameObject("Owner").AddComponent<Caller>();
        }

        /// <summary>
        /// Tags each entry with Time.frameCount so the assertions check timing as well as order.
        /// </summary>
        private void Note(string entry) => _log.Add($"{entry}@{Time.frameCount}");

        [Fact]
        public void EachItemRunsOneDelayApartAndThenTheFinishedAction()
        {
            new[] { "a", "b" }.ForeachWithDelay(_owner, 0.1f, Note, () => Note("done"));
            Host.RunFrames(20);

            // The first item runs at once, the next one delay later, and the finished action one
            // delay after the last item; here 0.1 s spans five frames.
            Assert.Equal(new[] { "a@0", "b@5", "done@10" }, _log);
        }

        [Theory]
        [InlineData(0, "run@0")]
        [InlineData(3, "run@3")]
        public void WaitFramesRunsAfterThatManyFrames(int frames, string expected)
        {
            _owner.WaitFramesAndRun(frames, () => Note("run"));
            Host.RunFrames(5);

            Assert.Equal(new[] { expected }, _log);
        }

        [Fact]
        public void DelayedAndConditionalActionsRunWhenTheirWaitEnds()
        {
            bool open = false;
            _owner.RunDelayed(0.1f, () => Note("delayed"));
            _owner.WaitUntilAndRun(() => open, () => Note("until"));
            _owner.YieldAndRun(new WaitForSecondsRealtime(0.04f), () => Note("realtime"));
            _owner.YieldAndRun(new WaitForEndOfFrame(), () => Note("end"));
            Host.RunFrames(6);
            open = true;
            Host.RunFrames(1);

            // Entries follow the order in which each wait ended, not the order the calls were
            // made.
            Assert.Equal(new[] { "end@1", "realtime@2", "delayed@5", "until@7" }, _log);
        }

        private class Caller : MonoBehaviour { }
    }
}
