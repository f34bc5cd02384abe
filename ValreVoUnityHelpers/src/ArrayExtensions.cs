/*
 * Extension helpers for arrays and lists. The array methods return a result array rather than
 * changing the caller's variable, and several are built on the others: RemoveAt and Remove go
 * through Trim and ConcatArrays, AddUniq goes through Contains and ConcatOne, and ConcatUniq goes
 * through ConcatMany. Index checks funnel into the InBounds pair at the end, where the lower bound
 * is inclusive and the upper bound is exclusive. Shuffle draws from one static System.Random,
 * while Random uses Unity's global generator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq; 

using UnityEngine;

namespace ValreVo.UnityHelpers
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Created once and shared by all Shuffle calls, so seeding UnityEngine.Random does not
        /// change the shuffle order.
        /// </summary>
        private static System.Random random = new System.Random();

        public static bool IsNullOrEmpty(this IList list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// Maps each element through the function in index order into a new array of the same
        /// length, eagerly rather than as a lazy query; a null array gives null.
        /// </summary>
        public static Y[] Select<T, Y>(this T[] array, Func<T, Y> predicate)
        {
            if (array == null)
            {
                return null;
            }

            var result = new Y[array.Length];

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = predicate(array[i]);
            }

            return result;
        }
        
        /// <summary>
        /// The result has one slot per index, and an out-of-range index yields default(T):
        /// ["a","b"] with indices 1 and 5 gives ["b", null]. A null or empty source returns null
        /// rather than an array of defaults.
        /// </summary>
        public static T[] GetWithIndices<T>(this T[] array, params int[] indices)
        {
            if (array.IsNullOrEmpty())
            {
                return null;
            }

            T[] result = new T[indices.Length];

            for (int i = 0; i < indices.Length; i++)
            {
                int index = indices[i];

                result[i] = index.InBounds(array) ? array[index] : default(T);
            }

            return result;
        }

        /// <summary>
        /// If either argument is null, the first array comes back as the same reference. Otherwise
        /// a new array of the summed length is filled in order, so lengths 2, then 3 and 1, give 6.
        /// </summary>
        public static T[] ConcatArrays<T>(this T[] array, params T[][] other)
        {
            if (array == null || other == null)
            {
                return array;
            }

            int newSize = array.Length;

            foreach (T[] item in other)
            {
                newSize += item.Length;
            }

            T[] result = new T[newSize];

            for (int i = 0; i < array.Length; i++)
            {
                result[i] = array[i];
            }

            int currentIndex = array.Length;

            foreach (T[] otherArray in other)
            {
                for (int i = 0; i < otherArray.Length; i++)
                {
                    result[currentIndex] = otherArray[i];
                    currentIndex++;
                }
            }

            return result;
        }

        public static T[] ConcatOne<T>(this T[] array, T item)
        {
            // Array.Resize swaps a new, longer copy into this parameter only; the caller's
            // variable still points at the old array, so the return value must be used, as with
            // ConcatMany and ForceSetValue.
            System.Array.Resize(ref array, array.Length + 1);
            array[array.Length - 1] = item;

            return array;
        }

        public static T[] ConcatMany<T>(this T[] array, params T[] items)
        {
            // Saved before the resize because it marks where the appended items begin.
            int oldTotal = array.Length;
            System.Array.Resize(ref array, array.Length + items.Length);

            for (int i = 0; i < items.Length; i++)
            {
                array[oldTotal + i] = items[i];
            }

            return array;
        }

        public static int IndexOf<T>(this T[] array, T item)
        {
            return System.Array.IndexOf(array, item);
        }

        /// <summary>
        /// False for a negative or past-end index and for a null element; for value types the null
        /// check never fails.
        /// </summary>
        public static bool HasValue<T>(this T[] array, int index)
        {
            return index >= 0 && index < array.Length && array[index] != null;
        }

        public static T GetWithDefault<T>(this T[] array, int index, T defaultValue)
        {
            if (array.HasValue(index))
            {
                return array[index];
            }

            return defaultValue;
        }

        /// <summary>
        /// An index past the end grows the array to index + 1, so index 5 on length 3 gives length
        /// 6, with slots 3 and 4 left at default(T).
        /// </summary>
        public static T[] ForceSetValue<T>(this T[] array, int index, T value)
        {
            if (!index.InBounds(array))
            {
                System.Array.Resize(ref array, index + 1);
            }

            array[index] = value;

            return array;
        }

        /// <summary>
        /// Joins the copy before the index with the copy after it. For [a,b,c,d] at 1,
        /// TrimToIndex(0) is [a] and TrimFromIndex(2) is [c,d], giving [a,c,d]; an out-of-range
        /// index returns the same array.
        /// </summary>
        public static T[] RemoveAt<T>(this T[] array, int index)
        {
            if (index.InBounds(array))
            {
                T[] result;

                if (index > 0)
                {
                    result = array.TrimToIndex(Mathf.Clamp(index - 1, 0, array.Length - 1));
                }
                else
                {
                    result = new T[0];
                }

                // Needed for the last index: without it, index + 1 would clamp back to Length - 1
                // and put the removed element back.
                if (index < array.Length - 1)
                {
                    T[] rightPart = array.TrimFromIndex(Mathf.Clamp(index + 1, 0, array.Length - 1));
                    result = result.ConcatArrays(rightPart);
                }

                return result;
            }

            return array;
        }

        /// <summary>
        /// Both ends are inclusive. A range wholly outside the array, or a reversed one, logs an
        /// error and gives an empty array; partial overlaps are clamped, so Trim(-2, 10) on length
        /// 5 copies indices 0 to 4.
        /// </summary>
        public static T[] Trim<T>(this T[] array, int startIndex, int endIndex)
        {
            if (startIndex >= array.Length || endIndex < 0 || startIndex > endIndex)
            {
                Debug.LogError("Start or End index was out of range, returning empty array");

                return new T[0];
            }

            startIndex = Mathf.Clamp(startIndex, 0, array.Length - 1);
            endIndex = Mathf.Clamp(endIndex, 0, array.Length - 1);
            int resultSize = endIndex - startIndex + 1;

            T[] result = new T[resultSize];

            for (int i = 0; i < resultSize; i++)
            {
                result[i] = array[startIndex + i];
            }

            return result;
        }

        public static T[] TrimFromIndex<T>(this T[] array, int startIndex)
        {
            return array.Trim(startIndex, array.Length - 1);
        }

        public static T[] TrimToIndex<T>(this T[] array, int endIndex)
        {
            return array.Trim(0, endIndex);
        }

        public static T[] Remove<T>(this T[] array, T item)
        {
            // Array.IndexOf finds only the first match and gives -1 when the item is absent, which
            // then fails the bounds check.
            int itemIndex = System.Array.IndexOf(array, item);

            if (itemIndex.InBounds(0, array.Length))
            {
                return array.RemoveAt(itemIndex);
            }

            return array;
        }

        public static bool Contains<T>(this T[] array, T item)
        {
            int itemIndex = System.Array.IndexOf(array, item);

            if (itemIndex.InBounds(0, array.Length))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the same array when the item is already present, otherwise a new array with the
        /// item appended.
        /// </summary>
        public static T[] AddUniq<T>(this T[] array, T item)
        {
            if (!array.Contains(item))
            {
                return array.ConcatOne(item);
            }

            return array;
        }

        public static T[] ConcatUniq<T>(this T[] array, T[] items)
        {
            // Except yields a distinct set difference, so repeats inside items collapse too: [1,2]
            // with [2,3,3,4] appends [3,4].
            T[] newItems = items.Except(array).ToArray();

            return array.ConcatMany(newItems);
        }

        public static T Random<T>(this IList<T> list)
        {
            // The int overload of Range excludes its upper bound, so the index falls in 0 to Count
            // - 1.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// An in-place Fisher–Yates shuffle run from the end. Each slot n swaps with a random k in
        /// 0..n, so an element may stay where it is; a list of 0 or 1 items is left untouched.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;

            while (n > 1)
            {
                n--;

                int k = random.Next(n + 1);

                T value = list[k];

                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Elements are joined by the separator inside braces: [1,2,3] with ", " gives "{ 1, 2, 3
        /// }", and the default empty separator gives "{ 123 }".
        /// </summary>
        public static string MergeToString(this IList list, string separator = "")
        {
            if (list == null)
            {
                return "{ null }";
            }

            if (list.Count == 0)
            {
                return "{ }";
            }

            string result = "{ ";

            for (int i = 0; i < list.Count - 1; i++)
            {
                result += list[i].ToString() + separator;
            }

            result += list[list.Count - 1].ToString() + " }";

            return result;
        }
        
        public static bool InBounds(this int value, IList list)
        {
            return value.InBounds(0, list.Count);
        }

        private static bool InBounds(this int value, int left, int right)
        {
            return value >= left && value < right;
        }
    }
}
