// FLUX core (own code, namespace Tizen.TV.FLUX.ExtensionLINQ): set operations of the FLUX lists that avoid
// LINQ's extra copies: set difference/intersection against a set (or a dictionary's keys), union into a
// set, and the last element of a list by index.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.ExtensionLINQ
{
    public static class OptimizedLinq
    {
        /// <summary>The elements of the source that are not in the other collection (each once, in source order).</summary>
        public static IEnumerable<T> OptimizedExcept<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            var skip = other as ISet<T> ?? new HashSet<T>(other);
            var seen = new HashSet<T>();
            foreach (T item in source)
            {
                if (!skip.Contains(item) && seen.Add(item))
                {
                    yield return item;
                }
            }
        }

        /// <summary>The elements of the source that are not keys of the dictionary.</summary>
        public static IEnumerable<TKey> OptimizedExcept<TKey, TValue>(this IEnumerable<TKey> source, IDictionary<TKey, TValue> other)
        {
            foreach (TKey item in source)
            {
                if (!other.ContainsKey(item))
                {
                    yield return item;
                }
            }
        }

        /// <summary>The elements of the source that are also in the other collection.</summary>
        public static IEnumerable<T> OptimizedIntersect<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            var keep = other as ISet<T> ?? new HashSet<T>(other);
            foreach (T item in source)
            {
                if (keep.Contains(item))
                {
                    yield return item;
                }
            }
        }

        /// <summary>Adds every element of the other collection to the set.</summary>
        public static void OptimizedUnionWith<T>(this HashSet<T> set, IEnumerable<T> other)
        {
            foreach (T item in other)
            {
                set.Add(item);
            }
        }

        /// <summary>The last element of the list (throws on an empty list, as Last does).</summary>
        public static T OptimizedLast<T>(this IList<T> list)
        {
            if (list.Count == 0)
            {
                throw new global::System.InvalidOperationException("Sequence contains no elements");
            }
            return list[list.Count - 1];
        }
    }
}
