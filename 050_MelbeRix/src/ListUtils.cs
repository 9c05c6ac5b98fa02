using System.Collections.Generic;

namespace MelbeRix
{
    /// <summary>
    /// Static helpers for building lists.
    /// </summary>
    public static class ListUtils
    {
        /// <summary>
        /// Creates a new list holding the given elements in the given order.
        /// </summary>
        public static List<T> createList<T>(params T[] elements)
        {
            return new List<T>(elements);
        }
    }
}
