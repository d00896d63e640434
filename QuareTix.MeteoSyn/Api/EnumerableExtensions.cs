using System;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The elements with distinct keys, each the first of its key, in their order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
                if (seen.Add(keySelector(item)))
                    yield return item;
        }
    }
}
