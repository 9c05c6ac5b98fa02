using SO_Text;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace BelvoVex
{
    public class FilePath : IComparable<FilePath>
    {
        /// <summary>
        /// Provides a FilePath to represent the provided pathToFile, internally represented as FolderPath object 
        /// and filename string object
        /// </summary>
        /// <param name="pathToFile">String to represent a file path</param>
        /// <exception cref="ArgumentException">Thrown if the value provided will not be deemed valid as a pathname.</exception>
        public FilePath(string pathToFile)
        {
            // A null argument stays null through the trim and is rejected by
            // enforceProperFilePath.
            string sPath = pathToFile?.Trim();
            enforceProperFilePath(sPath);
            // GetDirectoryName returns an empty string for a bare name such as "data.xml". In that
            // case Directory is left null instead of being built from an empty string, which the
            // FolderPath constructor would reject.
            Directory = 0 < System.IO.Path.GetDirectoryName(sPath).Length ? new FolderPath(System.IO.Path.GetDirectoryName(sPath)) : null;
            // Only the last period splits the name. For example, "C:\data\report.v2.xml" gives the
            // stem "report.v2" and the extension ".xml".
            m_filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(sPath);
            m_extension = System.IO.Path.GetExtension(sPath);
        }
        /// <summary>
        /// Provides a FilePath to represent the provided pathToFolder and fileName values, internally represented as separate
        /// folderPath and filename string objects
        /// </summary>
        /// <param name="pathToFolder">String to represent a file path</param>
        /// <param name="fileName">Name of file without the path</param>
        /// <exception cref="ArgumentException">Thrown if the values provided will result in an invalid filename</exception>
        public FilePath(FolderPath pathToFolder, string fileName)
        {
            // A FolderPath always ends with a directory separator, so appending the file name
            // directly yields a well-formed path. With no folder, the name alone is checked.
            string sPath = null == pathToFolder ? fileName : pathToFolder.ToString() + fileName;
            enforceProperFilePath(sPath);
            Directory = pathToFolder;
            m_filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(sPath);
            m_extension = System.IO.Path.GetExtension(sPath);
        }
        /// <summary>
        /// Returns the entire path to the file, represented by the current object, as one string
        /// </summary>
        public string Path { get { return ToString(); } }
        /// <summary>
        /// Attribute used to express the filepath's directory
        /// </summary>
        public FolderPath Directory { get; set; }
        /// <summary>
        /// Attribute used to express the file's name
        /// </summary>
        public virtual String Filename
        {
            // The stored extension carries its own period, so joining the two parts needs no
            // separator.
            get { return m_filenameWithoutExtension + m_extension; }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "A filename must be provided in order to represent a file path");
                }
                // Only the file-name part of value is used. Any folder part in it is dropped and
                // the current Directory stays. The full candidate path is checked before either
                // field changes.
                enforceProperFilePath(System.IO.Path.Combine((null == Directory) ? "" : Directory.ToString(),
                                                   System.IO.Path.GetFileNameWithoutExtension(value) + System.IO.Path.GetExtension(value) ));
                // The stem is assigned first and checked against the current extension, then the
                // extension is set. A value that is only an extension, such as ".config", has an
                // empty stem. The FilenameWithoutExtension setter rejects it before anything
                // changes.
                FilenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(value);
                Extension = System.IO.Path.GetExtension(value);
            }
        }
        /// <summary>
        /// Attribute used to express the filepath's name, excluding the period and extension at the end, if any
        /// </summary>
        public String FilenameWithoutExtension
        {
            get { return m_filenameWithoutExtension; }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "A filename must be provided in order to represent a file path");
                }
                // An empty stem is refused, so a name set through this property always has
                // characters before its extension.
                if (value.Length < 1)
                {
                    throw new ArgumentException("A filename must be provided in order to represent a file path", "value");
                }
                // The new stem is checked as part of the whole path, with the current folder and
                // extension, before the field is assigned. A rejected value leaves the object
                // unchanged.
                enforceProperFilePath(System.IO.Path.Combine((null == Directory) ? "" : Directory.ToString(), value + m_extension));
                m_filenameWithoutExtension = value;
            }
        }
        /// <summary>
        /// Attribute used to express the filepath's extension value, including the period
        /// </summary>
        public virtual String Extension
        {
            get { return m_extension; }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "A value must be provided in order to update a file path extension");
                }
                // A value without a leading period gets one, so "txt" and ".txt" both store
                // ".txt". An empty string clears the extension, and the file name becomes the stem
                // alone.
                enforceProperFilePath(System.IO.Path.Combine((null == Directory) ? "" : Directory.ToString(), m_filenameWithoutExtension + ensurePeriodAtBegin(value)));
                m_extension = ensurePeriodAtBegin(value);
            }
        }
        /// <summary>
        /// Check on the existence of the file represented by this object
        /// </summary>
        /// <returns>true iff the file's contents exist</returns>
        public bool FileExists()
        { return SO_File.FileExists(this); }
        /// <summary>
        /// Returns a copy of this FilePath instance
        /// </summary>
        /// <returns>New instance that represents the same path as this one</returns>
        public FilePath Clone()
        { return new FilePath(ToString()); }
        /// <summary>
        /// String representation of this file path, constructed from the individual folder path and filename data
        /// </summary>
        /// <returns>String representing this file path</returns>
        public override String ToString()
        { return System.IO.Path.Combine((null != Directory) ? Directory.ToString() : "", m_filenameWithoutExtension + m_extension); }
        /// <summary>
        /// Supports value equality comparison
        /// </summary>
        /// <param name="obj">FilePath (or string) to compare against</param>
        /// <returns>True if the filepath values are value-equal, ignoring case, or if both objects refer to the same,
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
        /// Supports value comparison by ordering the file paths as strings according to case-insensitive comparison.
        /// If the references are equal or refer to the same referenced location, these are deemed identical.
        /// </summary>
        /// <param name="other">The FilePath instance to be compared against this one</param>
        /// <returns>-1 if this is less than the other, through zero if equal, through 1 if greater than</returns>
        public Int32 CompareTo(FilePath other)
        {
            if ((object)this == (object)other)
            {
                return 0;
            }
            if ((object)this != null)
            {
                if ((object)other != null)
                {
                    // Both paths are uppercased with the current culture and then compared with
                    // the culture-aware comparer. So "C:\Data\a.txt" and "c:\data\A.TXT" compare
                    // equal. The order of unequal paths can vary with the current culture.
                    return StringComparer.CurrentCulture.Compare(Path.ToUpper(CultureInfo.CurrentCulture), other.Path.ToUpper(CultureInfo.CurrentCulture));
                }
                // A null other sorts before any instance.
                return 1;
            }
            return -1;
        }
        /// <summary>
        /// Check on a file name for validity
        /// </summary>
        /// <param name="filenameToCheck">Filename to check, without path information perhaps obtained via Path.GetFileNameWithoutExtension()</param>
        /// <returns>True iff the filename contains no unacceptable characters according to the current platform standard as obtained by Path.GetInvalidFileNameChars()</returns>
        public static Boolean CheckFilenameValid(String filenameToCheck)
        { return (!String.IsNullOrEmpty(filenameToCheck)) && (0 > filenameToCheck.IndexOfAny(System.IO.Path.GetInvalidFileNameChars())); }
        /// <summary>
        /// Check on whether a valid pathname with respect to folders and directories and such.  Does not attempt to check whether file exists.
        /// </summary>
        /// <param name="pathToCheck">Full pathname to check, but can match just a filename</param>
        /// <returns>True iff the path contains no unacceptable characters according to the current platform standard as obtained by Path.GetInvalidPathChars()</returns>
        public static Boolean CheckPathValid(String pathToCheck)
        { return (!String.IsNullOrEmpty(pathToCheck)) && (0 > pathToCheck.IndexOfAny(System.IO.Path.GetInvalidPathChars())); }
        /// <summary>
        /// Gets a qualified path, based on the parameter provided so it can be used, such that there is no file with a matching path currently.  Useful for creating backup files.
        /// Path will be identical to the one provided, with the addition of a numeric suffix or additional numeric suffix before the extension that will increment, if necessary,
        /// until an unused filename is determined.
        /// </summary>
        /// <param name="stemPathname">Path to existing file that will be used as the base for the new path returned</param>
        /// <returns>New pathname that is unused, based on the provided path name</returns>
        public static FilePath GetPathToUniqueFile(FilePath stemPathname)
        {
            // A null stem yields null rather than an exception.
            if (null == stemPathname)      // parameter must not be null
            {
                return null;
            }
            // Index 1 tries the stem's own name; later tries put "_" and a three-digit count
            // before the extension. For example, "log.txt" is followed by "log_002.txt" and
            // "log_003.txt". Past 999 the count simply grows to four digits.
            Int32  index = 1;
            FilePath uniquePath;
            do {
                uniquePath = new FilePath(stemPathname.Directory,
                                          stemPathname.FilenameWithoutExtension + ((1 == index) ? "" : "_" + index.ToString("000")) + stemPathname.Extension);
                ++index;
            } while (uniquePath.FileExists());
            return uniquePath;
        }
        /// <summary>
        /// Support for testing value equality for FilePath objects
        /// </summary>
        /// <param name="l">File path instance on left side of operator</param>
        /// <param name="r">File path instance on right side of operator</param>
        /// <returns>True iff both are equivalently null or if the file paths are equal according to CompareTo where the comparison returns zero</returns>
        public static Boolean operator ==(FilePath l, FilePath r)
        { return ((object)l == (object)r) || (((object)l != null) && (0 == l.CompareTo(r))); }
        /// <summary>
        /// Test for value inequality for FilePath objects.
        /// </summary>
        /// <param name="l">File path instance on left side of operator</param>
        /// <param name="r">File path instance on right side of operator</param>
        /// <returns>True iff both are not null and one is not null or if the file paths are deemed unequal according to CompareTo</returns>
        public static Boolean operator !=(FilePath l, FilePath r)
        { return !(l == r); }
        /// <summary>
        /// Support for testing if one File path object is less than another
        /// </summary>
        /// <param name="l">File path instance on left side of operator</param>
        /// <param name="r">File path instance on right side of operator</param>
        /// <returns>True iff l is null or l.CompareTo(r) is a negative value</returns>
        public static Boolean operator <(FilePath l, FilePath r)
        { return ((object)l == null) || l.CompareTo(r) < 0; }
        /// <summary>
        /// Support for testing if one File path object is less than or equal to another
        /// </summary>
        /// <param name="l">File path instance on left side of operator</param>
        /// <param name="r">File path instance on right side of operator</param>
        /// <returns>True iff l is not greater than r</returns>
        public static Boolean operator <=(FilePath l, FilePath r)
        { return !(l > r); }
        /// <summary>
        /// Support for testing if one File path object is greater than another
        /// </summary>
        /// <param name="l">File path instance on left side of operator</param>
        /// <param name="r">File path instance on right side of operator</param>
        /// <returns>True iff version on left is not null and l.CompareTo(r) is a positive value</returns>
        public static Boolean operator >(FilePath l, FilePath r)
        { return ((object)l != null) && l.CompareTo(r) > 0; }
        /// <summary>
        /// Support for testing if one File path object is greater than or equal to another
        /// </summary>
        /// <param name="l">File path instance on left side of operator</param>
        /// <param name="r">File path instance on right side of operator</param>
        /// <returns>True iff l is not less than r</returns>
        public static Boolean operator >=(FilePath l, FilePath r)
        { return !(l < r); }


        #region Internal support methods


        /// <summary>
        /// Provides initial period at the start of an extension that is missing one, if the string is non-empty
        /// </summary>
        /// <param name="extension">String of characters that represent an extension of a path name, with or without the leading period that commonly goes first</param>
        /// <returns>String with first character matching one expected for a filename's extension, most often a period char</returns>
        internal static String ensurePeriodAtBegin(String extension)
        {
            // Null and empty values are returned unchanged. Only a non-empty value that lacks a
            // leading period gets one prepended.
            if ((null == extension) || (extension.Length < 1) || ('.' == extension[0]))
            {
                return extension;
            }
            return "." + extension;
        }
        /// <summary>
        /// Tests the filePath provided to ensure it can be deemed properly formatted and structured, as str
        /// </summary>
        /// <param name="pathToFile">Path value to validate for proper filename and path structure</param>
        private static void enforceProperFilePath(String pathToFile)
        {
            if (!isFilePathProper(pathToFile))
            {
                // Null or empty input gets its own message. Any other rejected string is quoted in
                // the message so the caller can see it.
                if ((String.IsNullOrEmpty(pathToFile)) || (0 == pathToFile.Length))
                {
                    throw new ArgumentException("A string must be provided in order to represent a file path", "pathToFile");
                }
                throw new ArgumentException(String.Format("The string provided to represent a file path, \"{0}\" is not valid", pathToFile), "pathToFile");
            }
        }
        /// <summary>
        /// Tests the pathToFileToCheck provided to ensure it can be deemed properly formatted and structured, allowing
        /// for the possibility that the file or one or more of its directories do not exist at this time.  
        /// </summary>
        /// <param name="pathToFileToCheck">Path value to validate for proper filename and path structure</param>
        /// <returns>True iff the filePath and its directories, if formatted and named in a proper and valid way, are determined to be
        /// acceptable candidates to represent a valid, fully-qualified filename path</returns>
        /// <remarks>Test is primarily based on the Uri.TryCreate static method.  If the path is deemed "absolute," it's acceptable
        /// and fully-qualified.  If it is "RelativeOrAbsolute," the path works out to being fully fully-qualified and valid, but
        /// will not be so after a change in the current directory.</remarks>
        private static Boolean isFilePathProper(String pathToFileToCheck)
        {
            if (null == pathToFileToCheck)
            {
                return false;
            }
            // A string naming a directory that already exists is accepted at once. DirectoryInfo
            // may itself throw ArgumentException for a string it cannot parse, and that exception
            // reaches the caller in place of a false result.
            DirectoryInfo dirInfo = new DirectoryInfo(pathToFileToCheck);
            if (dirInfo.Exists)              // if it exists, it can absolutely be deemed fully-qualified and valid
            {
                return true;
            }
            Uri uriToCheck;
            // RelativeOrAbsolute accepts bare names and relative paths as well as rooted ones.
            // This step mainly turns away strings that Uri cannot parse at all.
            return Uri.TryCreate(pathToFileToCheck, UriKind.RelativeOrAbsolute, out uriToCheck);  // even if folder does not exist, may be fine
        }
        /// <summary>
        /// Gets an object used to check filenames for validity
        /// </summary>
        /// <returns>Object capable of validating folder paths</returns>
        internal static Regex getFilePathValidator()
        {
            // The validator is built once and cached. If construction throws, the cache stays
            // null, so each later call tries again.
            if (null == s_filePathValidator)
            {
                String charVolAsStr, charDirAsStr;
                // The separators come from the platform, so the pattern follows the current
                // platform's volume and directory separators.
                Char charVol = System.IO.Path.VolumeSeparatorChar;
                charVolAsStr = charVol.ToString();
                Char charDir = System.IO.Path.DirectorySeparatorChar;
                charDirAsStr = charDir.ToString();
                try
                {
                    s_filePathValidator = new Regex(@"^" +
                                                      @"(([a-zA-Z]" + charVolAsStr + "|" + charDirAsStr + charDirAsStr + ")" + charDirAsStr + charDirAsStr + ")?" +          // optional volume
                                                      @"(((" + charDirAsStr + @".)|(" + charDirAsStr + @"." + charDirAsStr + @".)|" +                                         // intermediate dirs
                                                            "([^" + charDirAsStr + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>" + charDirAsStr + @". ]" +                  // cname / sname
                                                               "(([^" + charDirAsStr + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>" + charDirAsStr + @". ])|" +
                                                                "([^" + charDirAsStr + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>]*" +
                                                                   "[^" + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>" + charDirAsStr + @". ]))?))" + charDirAsStr + charDirAsStr + ")*" +
                                                              "[^" + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + @"|<>" + charDirAsStr + @". ]" +                  // last name
                                                                "(([^" + charDirAsStr + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>" + charDirAsStr + @". ])|" +
                                                                "([^" + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>]*" +
                                                                   "[^" + charDirAsStr + charDirAsStr + "/" + charVolAsStr + charDirAsStr + "*" + charDirAsStr + "?\"" + charDirAsStr + "|<>" + charDirAsStr + @". ]))?$",
                                                          RegexOptions.None);
                }
                catch(Exception)
                { // most likely can only receive a reargument exception, meaning something went wrong with the portion of the regex match
                  // constructor that is meant to validate the string we've constructed based on path separators and other characters that
                  // can't be used in filenames.  In this case, the validator stays null.
                }
            }
            return s_filePathValidator;
        }


        #endregion Internal support methods


        #region Private, internal data attributes


        /// <summary>
        /// Shared by all instances. It stays null until getFilePathValidator builds a pattern
        /// successfully.
        /// </summary>
        private static Regex s_filePathValidator = null;
        private String m_filenameWithoutExtension;
        /// <summary>
        /// Either empty or starting with a period, whether it is set from GetExtension or through
        /// ensurePeriodAtBegin.
        /// </summary>
        private String m_extension;


        #endregion Private, internal data attributes
    }
}
