using System.Linq;

namespace MelbeRix
{
    /// <summary>
    /// Static helpers for building strings.
    /// </summary>
    public static class TextUtils
    {
        /// <summary>
        /// Concatenates all non-empty elements in the elements array together by the separator. Elements which are null, empty or whitespace are skipped.
        /// </summary>
        public static string JoinNonEmpty(string separator, params string[] elements)
        {
            // Null, empty and whitespace-only parts are dropped, so no doubled separators appear;
            // e.g. (", ", "a", " ", null, "b") gives "a, b", and all blank parts give an empty
            // string.
            return string.Join(separator, elements.Where(s => !string.IsNullOrWhiteSpace(s)));
        }
    }
}
