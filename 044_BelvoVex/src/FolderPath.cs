using SO_Text;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelvoVex
{
    /// <summary>
    /// Class used to represent folder paths for the purposes of serialization and deserialization
    /// </summary>
    public sealed class FolderPath : IComparable<FolderPath>
    {
        /// <summary>
        /// Creates an instance of a FolderPath object, to represent the path contained in the DirectoryInfo instance provided
        /// </summary>
        /// <param name="info">Object with a fully-qualified path and directories</param>
        public FolderPath(DirectoryInfo info)
        { initialize(info.FullName); }
        /// <summary>
        /// Creates an instance of a FolderPath object, to represent the path provided in the pathToFolder parameter
        /// </summary>
        /// <param name="pathToFolder">String to use to create an instance of a folder path</param>
        public FolderPath(String pathToFolder)
        { initialize(pathToFolder); }
        /// <summary>
        /// Returns a fully qualified, single-string representation of the folder path represented by the current object.
        /// </summary>
        public String Path { get { return ToString(); } }
        /// <summary>
        /// Provides an object that represents the containing folder, or parent directory, of the current folder path instance.
        /// </summary>
        public FolderPath Parent
        {
            get
            {
                // The trailing separator is dropped first because Directory.GetParent on
                // "C:\data\" returns "C:\data" itself. Trimmed to "C:\data", it returns "C:\".
                String trimmedPath = RemoveDirectorySeparatorAtEnd(m_path);
                if (null == trimmedPath)
                {
                    return null;
                }
                // GetParent works on the full path, so for a relative folder the parent is
                // resolved against the current directory. Null is returned when no parent is
                // found.
                DirectoryInfo parentInfo = Directory.GetParent(trimmedPath);
                if (null == parentInfo)
                {
                    return null;
                }
                String filepath = parentInfo.FullName;
                if ((null == filepath) || (filepath.Length < 1))
                {
                    return null;
                }
                // The parent goes through the constructor again, so its path also ends with a
                // directory separator.
                return new FolderPath(filepath);
            }
        }
        /// <summary>
        /// The name of the last folder in a path, or root folder if this object represents the root
        /// </summary>
        public String LastFolderName
        {
            get
            {
                FolderPath parent = Parent;
                if ((null != parent) && (parent.Path.Length < Path.Length) && Path.StartsWith(parent.Path, StringComparison.OrdinalIgnoreCase))
                {
                    return RemoveDirectorySeparatorAtEnd(Path.Substring(parent.Path.Length));
                }
                String trimmedPath = RemoveDirectorySeparatorAtEnd(Path);
                String name = System.IO.Path.GetFileName(trimmedPath);
                return String.IsNullOrEmpty(name) ? trimmedPath : name;
            }
        }
        /// <summary>
        /// Check on whether a valid pathname
        /// </summary>
        /// <returns>True iff the folder is already known to exist in the file system</returns>
        public Boolean FolderExists()
        { return Directory.Exists(m_path); }
        /// <summary>
        /// Creates a DirectoryInfo instance representing the same path and directory as the current one
        /// </summary>
        /// <returns>New instance that represents the same path</returns>
        public DirectoryInfo ToDirectoryInfo()
        { return new DirectoryInfo(Path); }
        /// <summary>
        /// Returns a copy of this FolderPath instance
        /// </summary>
        /// <returns>New instance that represents the same path as this one</returns>
        public FolderPath Clone()
        { return new FolderPath(m_path); }
        /// <summary>
        /// Returns a string representing the fully-qualified folder path represented by the current object
        /// </summary>
        /// <returns>THe path to the folder represented by the current instance</returns>
        public override String ToString()
        { return m_path; }
        /// <summary>
        /// Supports value equality comparison
        /// </summary>
        /// <param name="obj">FolderPath (or string) to compare against</param>
        /// <returns>True if the folderpath values are value-equal, ignoring case, or if both objects refer to the same,
        /// referenced location</returns>
        public override Boolean Equals(Object obj)
        { return ((object)this == obj) || ((null != obj ) && (0 == StringComparer.CurrentCulture.Compare(Path.ToUpper(CultureInfo.CurrentCulture), obj.ToString().ToUpper(CultureInfo.CurrentCulture)))); }
        /// <summary>
        /// Necessary to support object equality comparison in conjunction with Equals(object)
        /// </summary>
        /// <returns>value to use for identifying this object</returns>
        public override Int32 GetHashCode()
        { return StringComparer.CurrentCulture.GetHashCode(Path.ToUpper(CultureInfo.CurrentCulture)); }
        /// <summary>
        /// Supports value comparison by ordering the folder paths as strings according to case-insensitive comparison.
        /// If the references are equal or refer to the same referenced location, these are deemed identical.
        /// </summary>
        /// <param name="other">The FolderPath instance to be compared against this one</param>
        /// <returns>-1 if this is less than the other, through zero if equal, through 1 if greater than</returns>
        public Int32 CompareTo(FolderPath other)
        {
            if ((object)this == (object)other)
            {
                return 0;
            }
            if ((object)other != null)
            {
                return StringComparer.CurrentCulture.Compare(Path.ToUpper(CultureInfo.CurrentCulture), other.Path.ToUpper(CultureInfo.CurrentCulture));
            }
            return 1;
        }
        /// <summary>
        /// Searches for the first filename matching a pattern, optionally searching recursively
        /// </summary>
        /// <param name="searchPattern">Pattern to use for search, i.e. wildcard connotations</param>
        /// <param name="recursive">Whether to search nested subdirectories as well</param>
        /// <returns>First filepath encountered matching search criteria, or null if none is matched</returns>
        public FilePath FindFirst(String searchPattern, Boolean recursive = false)
        {
            // A missing folder yields null instead of the DirectoryNotFoundException that
            // EnumerateFiles would throw.
            if (!FolderExists())
            {
                return null;
            }
            // The enumeration is lazy. Any and First each start their own pass, so the folder is
            // read twice. "First" means first in the order the file system returns; no sorting is
            // done. With recursive set, the match may come from a subfolder.
            var files = FindAll(searchPattern, recursive);
            if (files.Any())
            {
                return new FilePath(files.First());
            }
            return null;
        }
        /// <summary>
        /// Searches for all filenames matching a pattern, optionally searching recursively. The pattern ignores case,
        /// as on Windows, so "*.pcm" finds the scanner's ".PCM" files on a case-sensitive file system too.
        /// </summary>
        /// <param name="searchPattern">Pattern to use for search, i.e. wildcard connotations</param>
        /// <param name="recursive">Whether to search nested subdirectories as well</param>
        /// <returns>Filepaths matching search criteria, enumerated lazily</returns>
        public IEnumerable<String> FindAll(String searchPattern, Boolean recursive = false)
        {
            var pattern = new Regex("^" + Regex.Escape(searchPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            return Directory.EnumerateFiles(Path, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(file => pattern.IsMatch(System.IO.Path.GetFileName(file)));
        }
        /// <summary>
        /// Verifies the path represented in a string is not null or representing nothing and contains no invalid
        /// characters.
        /// </summary>
        /// <param name="pathToFolderToCheck">String to evaluate.</param>
        /// <returns>true iff the string can be deemed a valid path</returns>
        public static Boolean IsValidAndFullyQualified(String pathToFolderToCheck)
        {
            // Only null, empty and characters from GetInvalidPathChars are rejected. A relative
            // path such as "data\" passes too.
            if (null == pathToFolderToCheck)
            {
                return false;
            }
            if (pathToFolderToCheck.Length < 1)
            {
                return false;
            }
            return (0 > pathToFolderToCheck.IndexOfAny(System.IO.Path.GetInvalidPathChars()));
        }
        /// <summary>
        /// Determines if the folder represented by this path is an absolute path, as opposed to relative
        /// </summary>
        /// <param name="folder">Folder path value to test for absoluteness</param>
        /// <returns>True iff the folder invokes a fully qualified URI, where that URI is determined to be an absoluteUri</returns>
        public static Boolean IsAbsolutePath(FolderPath folder)
        {
            Uri resultURI;
            // TryCreate leaves resultURI null when the path cannot be parsed, and the null check
            // covers that case. A rooted path such as "C:\data\" parses as an absolute file URI;
            // "data\" does not.
            Uri.TryCreate(folder.Path, UriKind.Absolute, out resultURI);
            return (null != resultURI) && (resultURI.IsAbsoluteUri);
        }
        /// <summary>
        /// Removes invalid pathname characters from a path name
        /// </summary>
        /// <param name="pathToFilter">Path string that may or may not contain invalid characters and/or filenames</param>
        /// <returns>New string that contains the original without any offending characters or filenames</returns>
        public static String RemoveInvalidPathCharacters(String pathToFilter)
        { return (new InvalidPathCharacterFilter()).RemoveInvalidPathCharacters(pathToFilter); }
        /// <summary>
        /// Removes invalid pathname characters from a name, which would start out as the last folder in a path
        /// </summary>
        /// <param name="nameToFilter">Folder name (or string) that may or may not contain path or invalid name characters</param>
        /// <returns>New string that contains the original without any offending characters or filenames</returns>
        public static String RemoveInvalidFilenNameCharacters(String nameToFilter)
        {
            // Both the invalid path set and the invalid file-name set are removed. On Windows the
            // latter includes the directory separators and the volume separator, so the result is
            // a single name.
            SO_Text.TextFilter filter = new SO_Text.TextFilter(System.IO.Path.GetInvalidPathChars());
            filter.AddToFilter(System.IO.Path.GetInvalidFileNameChars());
            return filter.RemoveFilterCharactersFrom(nameToFilter);
        }
        /// <summary>
        /// Determines if the path to a folder contains a final character to represent the end of the path.
        /// </summary>
        /// <param name="pathToFolder">String representing a folder path, or possibly a null or empty string</param>
        /// <returns>Possibly modified pathToFolder string value so it does contain a directory separator at the end</returns>
        public static String EnsureDirectorySeparatorAtEnd(String pathToFolder)
        {
            // Null and empty values are returned unchanged; "C:\data" becomes "C:\data\". Only
            // DirectorySeparatorChar counts, so a path ending in '/' still gets a separator
            // appended.
            if ((null != pathToFolder) &&
                (0 < pathToFolder.Length) &&
                (System.IO.Path.DirectorySeparatorChar != pathToFolder[pathToFolder.Length - 1]))
            { return pathToFolder + System.IO.Path.DirectorySeparatorChar; }
            return pathToFolder;         // if the string ends with the DirectorySeparatorChar, directory end is already represented, so nothing to do
        }
        /// <summary>
        /// Removes the directory separator at the end of the pathname, if one exists
        /// </summary>
        /// <param name="pathToFolder">Path to a folder, possibly including a directory separator at the end</param>
        /// <returns>Path to the same folder, with no directory separator at the end</returns>
        public static String RemoveDirectorySeparatorAtEnd(String pathToFolder)
        {
            if (null == pathToFolder)
            {
                return null;
            }
            if (pathToFolder.Length < 1)
            {
                return pathToFolder;
            }
            String pathWorking = pathToFolder;
            // At most one trailing separator is removed, so "C:\data\\" becomes "C:\data\".
            if (System.IO.Path.DirectorySeparatorChar == pathWorking[pathWorking.Length - 1])
            {
                pathWorking = pathWorking.Substring(0, pathWorking.Length-1);
            }
            return pathWorking;
        }
        /// <summary>
        /// Gets a FolderPath instance, to represent a path to a folder, such that the folder is unused.  Useful when saving multiple files repeatedly to a batch folder.
        /// Path will be identical to the one provided, with the addition of a numeric suffix that will increment, if necessary, until the name is not in use by any
        /// other folder.
        /// </summary>
        /// <param name="parentFolder">Folder that will represent the parent branch of the new folder path constructed with any provided by this method</param>
        /// <param name="nameStem">Start of the name to be specified for the folder included in the return folder path value</param>
        /// <returns>New folder path that is unused based on the provided parameters</returns>
        public static FolderPath GetPathToUniqueFolder(FolderPath parentFolder, String nameStem)
        {
            if (null == parentFolder)      // parameter must not be null
            {
                return null;
            }
            // As for files, the first candidate is the stem itself, then "batch_002", "batch_003"
            // and so on. A null or empty stem makes the first candidate the parent folder itself.
            // When that folder exists, the next try is "_002" inside it.
            Int32  index = 1;
            FolderPath uniquePath;
            do
            {
                uniquePath = new FolderPath(System.IO.Path.Combine(parentFolder.Path, (nameStem??"") + ((1 == index) ? "" : "_" + index.ToString("000"))));
                ++index;
            }
            while (uniquePath.FolderExists());
            return uniquePath;
        }
        /// <summary>
        /// Support for testing value equality for FolderPath objects
        /// </summary>
        /// <param name="l">Folder path instance on left side of operator</param>
        /// <param name="r">Folder path instance on right side of operator</param>
        /// <returns>True iff both are equivalently null or if the file paths are equal according to CompareTo where the comparison returns zero</returns>
        public static Boolean operator ==(FolderPath l, FolderPath r)
        { return ((object)l == (object)r) || ((null != (object)l) && (0 == l.CompareTo(r))); }
        /// <summary>
        /// Test for value inequality for FolderPath objects.
        /// </summary>
        /// <param name="l">Folder path instance on left side of operator</param>
        /// <param name="r">Folder path instance on right side of operator</param>
        /// <returns>True iff both are not null and one is not null or if the file paths are deemed unequal according to CompareTo</returns>
        public static Boolean operator !=(FolderPath l, FolderPath r)
        { return !(l == r); }
        /// <summary>
        /// Support for testing if one Folder path object is less than another
        /// </summary>
        /// <param name="l">Folder path instance on left side of operator</param>
        /// <param name="r">Folder path instance on right side of operator</param>
        /// <returns>True iff l is null or l.CompareTo(r) is a negative value</returns>
        public static Boolean operator <(FolderPath l, FolderPath r)
        { return (null == (object)l) || l.CompareTo(r) < 0; }
        /// <summary>
        /// Support for testing if one Folder path object is less than or equal to another
        /// </summary>
        /// <param name="l">Folder path instance on left side of operator</param>
        /// <param name="r">Folder path instance on right side of operator</param>
        /// <returns>True iff l is not greater than r</returns>
        public static Boolean operator <=(FolderPath l, FolderPath r)
        { return !(l > r); }
        /// <summary>
        /// Support for testing if one Folder path object is greater than another
        /// </summary>
        /// <param name="l">Folder path instance on left side of operator</param>
        /// <param name="r">Folder path instance on right side of operator</param>
        /// <returns>True iff version on left is not null and l.CompareTo(r) is a positive value</returns>
        public static Boolean operator >(FolderPath l, FolderPath r)
        { return (null != (object)l) && l.CompareTo(r) > 0; }
        /// <summary>
        /// Support for testing if one Folder path object is greater than or equal to another
        /// </summary>
        /// <param name="l">Folder path instance on left side of operator</param>
        /// <param name="r">Folder path instance on right side of operator</param>
        /// <returns>True iff l is not less than r</returns>
        public static Boolean operator >=(FolderPath l, FolderPath r)
        { return !(l < r); }


        #region Internal support methods


        /// <summary>
        /// Ensures the path meets formatting and structure standards
        /// </summary>
        /// <param name="pathToFolder">String possibly representing a path that should either be fixed or the subject of an exception thrown</param>
        /// <exception cref="ArgumentException">Thrown if the string provides is deemed unacceptable as written</exception>
        private void initialize(String pathToFolder)
        {
            // Spaces are trimmed first, then trailing periods, and then the separator is appended.
            // For example, " C:\data.. " becomes "C:\data\". A path made only of periods, such as
            // ".", trims to empty and is rejected below.
            String pathFixed = EnsureDirectorySeparatorAtEnd((null != pathToFolder) ? pathToFolder.Trim().TrimEnd('.'): pathToFolder);
            if (!IsValidAndFullyQualified(pathFixed))
            {
                if (String.IsNullOrEmpty(pathFixed))
                {
                    throw new ArgumentException("A string must be provided in order to represent a folder path", "pathToFolder");
                }
                // The message quotes the caller's original string, not the trimmed form that
                // failed the check.
                throw new ArgumentException(String.Format("The string provided to represent a folder path, \"{0}\", is not valid", pathToFolder), "pathToFolder");
            }
            // This is the only place m_path is set, and the value always ends with a directory
            // separator. FilePath depends on that when it appends a file name directly.
            m_path = pathFixed;
        }


        #endregion Internal support methods


        #region Private, internal data attributes


        /// <summary>
        /// Never null once constructed. Value equality and ordering use this text uppercased, so
        /// case alone does not tell two folders apart.
        /// </summary>
        private String m_path;


        #endregion Private, internal data attributes
    }
}
