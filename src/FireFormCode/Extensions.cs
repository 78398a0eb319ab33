using System.Collections.Generic;
using System.Linq;

namespace FireFormCode
{
    public static class Extensions
    {
        /// <summary>
        /// The first max characters, or the string itself when it is shorter.
        /// </summary>
        public static string Truncate(this string value, int max)
        {
            return value.Length <= max ? value : value.Substring(0, max);
        }

        /// <summary>
        /// Splits a list into consecutive lists of at most size items, in order.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(this List<T> source, int size)
        {
            return source.Chunk(size).Select(chunk => chunk.ToList()).ToList();
        }
    }
}
