using System;
using System.Collections.Generic;

namespace Kit
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs action on each item in order, e.g. on the array FindObjectsOfType returns.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }
    }
}
