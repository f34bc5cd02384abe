/*
 * Exercises the ValreVo array helpers: building arrays by concatenation and unique adds, trimming
 * with clamped or rejected ranges, removal, index lookups with fallbacks, string formatting and
 * shuffling. Each test resets the host first. LoggedErrors captures the errors logged for
 * out-of-range trims.
 */
using System.Linq;
using Tests.Support;
using UnityEngine;
using ValreVo.UnityHelpers;
using Xunit;

namespace Tests.Helpers
{
    public class ArrayExtensionsTests
    {
        public ArrayExtensionsTests() => Host.Reset();

        [Fact]
        public void ArraysAreBuiltAndEditedThroughTheHelpers()
        {
            int[] numbers = new[] { 1, 2 }.ConcatOne(3).ConcatMany(4, 5).ConcatArrays(new[] { 6 });
            // 6 is already present and is skipped, 7 is added, and ConcatUniq adds 8 only once.
            numbers = numbers.AddUniq(6).AddUniq(7).ConcatUniq(new[] { 7, 8, 8 });

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, numbers);
            // TrimToIndex(2) keeps indices 0 to 2, so 1, 2, 3 become 10, 20, 30.
            Assert.Equal(new[] { 10, 20, 30 }, numbers.TrimToIndex(2).Select(n => n * 10));
            // Remove drops the value 5, then RemoveAt(1) drops the 2.
            Assert.Equal(new[] { 1, 3, 4, 6, 7, 8 }, numbers.Remove(5).RemoveAt(1));
            Assert.Equal(new[] { "1", "2" }, numbers.GetWithIndices(0, 1).Select(n => n.ToString()));
            Assert.Equal(3, numbers.IndexOf(4));
            Assert.True(numbers.Contains(8));
            Assert.Equal("{ 1, 2, 3 }", numbers.TrimToIndex(2).MergeToString(", "));
            Assert.Contains(numbers.Random(), numbers);

            int[] shuffled = (int[])numbers.Clone();
            shuffled.Shuffle();
            // Shuffling only reorders the values, so sorting the result gives the original.
            Assert.Equal(numbers, shuffled.OrderBy(n => n));
        }

        [Theory]
        [InlineData(-2, 1, new[] { 10, 20 })]
        [InlineData(3, 9, new[] { 40, 50 })]
        public void TrimKeepsBothEndsAndClampsPartlyOutOfRangeEnds(int start, int end, int[] expected)
        {
            // Both ends are inclusive and a partly outside range is clamped: −2..1 keeps 10, 20
            // and 3..9 keeps 40, 50.
            Assert.Equal(expected, new[] { 10, 20, 30, 40, 50 }.Trim(start, end));
        }

        [Theory]
        [InlineData(5, 9)]
        [InlineData(-3, -1)]
        [InlineData(3, 1)]
        public void TrimOutOfRangeLogsAnErrorAndReturnsEmpty(int start, int end)
        {
            using var errors = new LoggedErrors();

            // A range wholly outside the array, or one whose start is after its end, gives an
            // empty array and exactly one logged error.
            Assert.Empty(new[] { 10, 20, 30 }.Trim(start, end));
            Assert.Equal(new[] { "Start or End index was out of range, returning empty array" }, errors.Messages);
        }

        [Theory]
        [InlineData(0, new[] { 2, 3 })]
        [InlineData(2, new[] { 1, 2 })]
        [InlineData(3, new[] { 1, 2, 3 })]
        public void RemoveAtDropsOneItemAndIgnoresIndicesOutside(int index, int[] expected)
        {
            // Index 3 is past the end and leaves the array unchanged.
            Assert.Equal(expected, new[] { 1, 2, 3 }.RemoveAt(index));
        }

        [Fact]
        public void IndicesOutsideGiveDefaultsAndMissingSlotsFallBack()
        {
            string[] words = { "a", null, "c" };

            // Index 7 yields null instead of throwing, and on an empty source the call itself
            // returns null.
            Assert.Equal(new[] { "c", null }, words.GetWithIndices(2, 7));
            Assert.Null(new string[0].GetWithIndices(0));
            // A null slot and a negative index both give the fallback.
            Assert.Equal("x", words.GetWithDefault(1, "x"));
            Assert.Equal("x", words.GetWithDefault(-1, "x"));
            // Setting index 4 of a three-item array grows it and fills the gap with null.
            Assert.Equal(new[] { "a", null, "c", null, "e" }, words.ForceSetValue(4, "e"));
            Assert.Same(words, words.ConcatArrays(null));
        }

        [Theory]
        [InlineData(null, "{ null }")]
        [InlineData(new string[0], "{ }")]
        public void MergeToStringNamesNullAndEmptyLists(string[] items, string expected)
        {
            Assert.Equal(expected, items.MergeToString());
        }
    }
}
