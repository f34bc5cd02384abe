using System.Collections.Generic;

namespace Belmera.Utils
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
