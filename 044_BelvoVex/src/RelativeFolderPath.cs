/*
 * Represents a folder path relative to a parent folder, held as a string that has no leading
 * directory separator and, unless empty, ends with one. Both public constructors pass through
 * initialize, which trims and normalises the input and then checks it with IsRelativePathValid
 * before storing it in myPath. Equality, hashing, ordering and the comparison operators all
 * compare that stored string with current-culture rules. Parent builds a new instance from the
 * stored string by cutting off its last segment.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace BelvoVex
{
  public class RelativeFolderPath : IComparable<RelativeFolderPath>
  {
    public RelativeFolderPath(FolderPath pathToFolder, FolderPath pathToParentFolder)
    {
      if (pathToFolder == null) {
        throw new ArgumentNullException("pathToFolder", "A path must be provided to define a relative folder path");
      }
      var relativePath = pathToFolder.Path;
      if (pathToParentFolder != null) {
        // The parent path is searched for anywhere in the folder path, not only at the start, and
        // everything up to the end of the match is dropped; if there is no match, the whole folder
        // path is used.
        var posn = pathToFolder.Path.IndexOf(pathToParentFolder.Path);
        if (posn >= 0) {
          relativePath = relativePath.Substring(posn + pathToParentFolder.Path.Length);
        }
      }

      initialize(relativePath);
    }

    public RelativeFolderPath(string relativePathToFolder)
    {
      initialize(relativePathToFolder);
    }

    private RelativeFolderPath()
    {
      myPath = "";
    }

    public string Path
    {
      get { return ToString(); }
    }

    public RelativeFolderPath Parent
    {
      get
      {
        // Searching from Length - 2 skips the trailing separator. For "a\b\" (length 5) the search
        // starts at index 3, finds the separator at 1, and gives "a\"; for "a\" nothing is found,
        // so the result is null.
        var posn = myPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar, myPath.Length - 2);
        if (posn <= 0) return null;
        return new RelativeFolderPath(myPath.Substring(0, posn + 1));
      }
    }

    public override string ToString()
    {
      return myPath;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj)) return true;
      if (obj == null) return false;
      // Any object whose ToString text matches the stored path counts as equal, not only another
      // RelativeFolderPath.
      return System.StringComparer.CurrentCulture.Compare(Path, obj.ToString()) == 0;
    }
    public override int GetHashCode()
    {
      // Uses the same culture comparer as Equals so that equal paths give equal hash codes.
      return System.StringComparer.CurrentCulture.GetHashCode(Path);
    }

    public int CompareTo(RelativeFolderPath r)
    {
      if (ReferenceEquals(this, r)) return 0;
      // A non-null instance sorts after null.
      if (ReferenceEquals(r, null)) return 1;
      return System.StringComparer.CurrentCulture.Compare(this.Path, r.Path);
    }

    public static bool operator ==(RelativeFolderPath l, RelativeFolderPath r)
    {
      if (ReferenceEquals(l, r)) return true;
      if (ReferenceEquals(l, null)) return false;
      return l.CompareTo(r) == 0;
    }

    public static bool operator !=(RelativeFolderPath l, RelativeFolderPath r)
    {
      return !(l == r);
    }

    public static bool operator <(RelativeFolderPath l, RelativeFolderPath r)
    {
      if (ReferenceEquals(l, null)) return true;
      return l.CompareTo(r) < 0;
    }

    public static bool operator <=(RelativeFolderPath l, RelativeFolderPath r)
    {
      return !(l > r);
    }

    public static bool operator >(RelativeFolderPath l, RelativeFolderPath r)
    {
      if (ReferenceEquals(l, null)) return false;
      return l.CompareTo(r) > 0;
    }

    public static bool operator >=(RelativeFolderPath l, RelativeFolderPath r)
    {
      return !(l < r);
    }

    public static bool IsRelativePathValid(string relativeFolderPathToCheck)
    {
      if (relativeFolderPathToCheck == null) return false;
      // The empty string is accepted here and stands for the parent folder itself.
      if (relativeFolderPathToCheck.Length < 1) return true;
      // The pattern expects each segment to end with a directory separator, which is why
      // initialize adds one before it validates.
      var match = getRelativeFolderPathValidator().Match(relativeFolderPathToCheck);
      if (!match.Success) return false;
      return relativeFolderPathToCheck.IndexOfAny(System.IO.Path.GetInvalidPathChars()) < 0;
    }

    public static bool IsSubDirectory(FolderPath pathToWouldBeSubDirectory, FolderPath pathToWouldBeParent)
    {
      if (pathToWouldBeSubDirectory == null || pathToWouldBeParent == null) return false;
      // A prefix test on the raw strings with culture-sensitive IndexOf; it returns false if
      // either argument is null.
      return (pathToWouldBeSubDirectory.Path.IndexOf(pathToWouldBeParent.Path) == 0);
    }

    public static string RemoveDirectorySeparatorCharacterAtBeginning(string relativePathToFolder)
    {
      if (relativePathToFolder == null || relativePathToFolder.Length < 1) return relativePathToFolder;
      var path = relativePathToFolder;
      // Only one leading separator is removed, so a second one stays at the front.
      if (System.IO.Path.DirectorySeparatorChar == path[0]) path = path.Substring(1);
      return path;
    }

    // PRIVATE ==================================
    private void initialize(string relativePathToFolder)
    {
      // Trimming happens before the leading separator is removed, so " \a" becomes "a".
      var path = RemoveDirectorySeparatorCharacterAtBeginning(relativePathToFolder != null ? relativePathToFolder.Trim() : relativePathToFolder);
      if (path != null && path.Length > 0) path = FolderPath.EnsureDirectorySeparatorAtEnd(path);
      if (!IsRelativePathValid(path)) {
        if (path == null) {
          throw new ArgumentNullException("relativePathToFolder", "A string must be provided in order to represent a relative folder path");
        }
        // The message quotes the caller's original string, not the normalised one.
        throw new ArgumentException(string.Format("The string provided to represent a relative folder path, \"{0}\" is not valid", relativePathToFolder), "relativePathToFolder");
      }
      myPath = path;
    }

    // Return a cached static regular expression object
    // If the cached static object hasn't been created for this class yet then create it now
    private static Regex getRelativeFolderPathValidator()
    {
      if (null == ourRelativeFolderPathValidator) {
        ourRelativeFolderPathValidator = new Regex("^([^\"*" + System.IO.Path.DirectorySeparatorChar + System.IO.Path.VolumeSeparatorChar + "?|<>" + System.IO.Path.DirectorySeparatorChar + System.IO.Path.DirectorySeparatorChar + ".\\x00-\\x20]([^\"*/:?|<>" + System.IO.Path.DirectorySeparatorChar + System.IO.Path.DirectorySeparatorChar + "\\x00-\\x1F]*[^\"*/:?|<>" + System.IO.Path.DirectorySeparatorChar + System.IO.Path.DirectorySeparatorChar + ".\\x00- ])?" + System.IO.Path.DirectorySeparatorChar + System.IO.Path.DirectorySeparatorChar + ")*$", RegexOptions.None);
      }
      return ourRelativeFolderPathValidator;
    }

    private static Regex ourRelativeFolderPathValidator;
    private string myPath;
  }
}
