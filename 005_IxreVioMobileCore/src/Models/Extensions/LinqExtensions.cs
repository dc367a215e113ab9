/*
 * General collection helpers: adding and removing many items on an IList one at a time, joining
 * strings into an English list, deduplicating by key, a null-tolerant emptiness check, and finding
 * an endpoint by type.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Models.Extensions
{
    public static class LinqExtensions
    {
        #region Commas
        public static void AddRange<TSource>(this IList<TSource> source, IEnumerable<TSource> itemsToAdd)
        {
            foreach (var tSource in itemsToAdd)
            {
                source.Add(tSource);
            }
        }

        public static string CommaJoin(this List<string> list)
        {
            // With zero items the code reaches the loop, which runs no times and returns empty.
            // For three or more, earlier items get ", ", the next-to-last gets a space and the
            // last gets "and ", so [a, b, c] gives "a, b and c".
            var result = string.Empty;

            if (list.Count == 1)
            {
                result = list[0];
            }
            else if (list.Count == 2)
            {
                result = $"{list[0]} and {list[1]}";
            }
            else
            {
                var stringBuilder = new System.Text.StringBuilder();
                for (var i = 0; i < list.Count; i++)
                {
                    if (i == list.Count - 1)
                    {
                        stringBuilder.Append("and " + list[i]);
                    }
                    else if (i == list.Count - 2)
                    {
                        stringBuilder.Append(list[i] + " ");
                    }
                    else
                    {
                        stringBuilder.Append(list[i] + ", ");
                    }
                }

                result = stringBuilder.ToString();
            }

            return result;
        }
        #endregion Commas

        #region Contains
        public static bool Contains(this IEnumerable<MobileEndpoint> mobileEndpoints, Enums.MobileEndpointType mobileEndpointTypeToFind)
        {
            return mobileEndpoints.Any(mobileEndPoint => mobileEndPoint.Type == mobileEndpointTypeToFind);
        }
        #endregion Contains

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector)
        {
            // Lazy: keys are recorded as elements are enumerated and the first element for each
            // key is kept. Each enumeration starts with a fresh set.
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                    yield return element;
            }
        }

        public static bool HasData<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
            {
                return false;
            }

            return source.Any();
        }

        public static void RemoveAll<TType>(this IList<TType> list, IList<TType> objectsToRemove)
        {
            // IList.Remove drops only the first match, so each entry removes one occurrence, and
            // entries not in the list are ignored.
            foreach (var objectToRemove in objectsToRemove)
            {
                list.Remove(objectToRemove);
            }
        }

        public static void RemoveRange<TSource>(this IList<TSource> source, IEnumerable<TSource> itemsToRemove)
        {
            // Same one-by-one removal as RemoveAll, but it accepts any sequence.
            foreach (var tSource in itemsToRemove)
            {
                source.Remove(tSource);
            }
        }
    }
}
