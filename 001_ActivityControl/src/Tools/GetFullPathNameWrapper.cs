using System.IO;

namespace Tools
{
    /// <summary>
    /// Full path names, as the operating system's GetFullPathName gives them.
    /// </summary>
    public static class GetFullPathNameWrapper
    {
        /// <summary>
        /// The absolute path of path, relative paths taken from the current directory.
        /// </summary>
        public static string GetFullPathWrapped(string path)
        {
            return Path.GetFullPath(path);
        }
    }
}
