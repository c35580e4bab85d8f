using System;
using System.Collections.Generic;

namespace QuestPlayer
{
    public static class ListExtensions
    {
        /// <summary>
        /// A single shared generator, so quick successive calls do not repeat a time-based seed.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// Pick a random element from the list
        /// </summary>
        /// <typeparam name="T">Element type</typeparam>
        /// <param name="list">The list</param>
        /// <returns>Random item from the list</returns>
        public static T PickRandomItem<T>(this IList<T> list)
        {
            // Throws on an empty list, because Next(0) returns 0 and index 0 does not exist.
            var index = Random.Next(list.Count);
            return list[index];
        }

        /// <summary>
        /// Shuffle the content of the list in place
        /// </summary>
        /// <typeparam name="T">Element type</typeparam>
        /// <param name="list">The list</param>
        /// <returns>The shuffled list</returns>
        public static IList<T> Shuffle<T>(this IList<T> list)
        {
            // Fisher-Yates: each position n swaps with a random index in 0..n, so every ordering
            // is equally likely.
            var n = list.Count;
            // Lists of zero or one item come back unchanged.
            while (n > 1)
            {
                n--;
                var k = Random.Next(n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
            return list;
        }

        /// <summary>
        /// Swap to items in list
        /// </summary>
        /// <param name="list">The list</param>
        /// <param name="indexA">First index to swap</param>
        /// <param name="indexB">Second index to swap</param>
        /// <returns>The editables list</returns>
        public static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB)
        {
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
            return list;
        }
    }
}
