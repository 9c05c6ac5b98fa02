using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SO.Version
{
	/// <summary>
	/// Static class that allows to get the version information of the application. The information is read from
	/// the assembly metadata attributes that are written at build time: the version number in the form of
	/// <c>&lt;int&gt;.&lt;int&gt;</c> (major and patch number), the git commit hash, the git branch name and
	/// the build date and time.
	/// </summary>
	public static class VersionProvider
	{
		#region major and patch number retrieval

		/// <summary>
		/// Extracts the current application version from information provided at compile time.
		/// </summary>
		/// <returns>An instance of class <see cref="SoftwareVersion"/>.</returns>
		public static SoftwareVersion FromCurrentVersion()
		{
			return new SoftwareVersion(
				GetMajorVersionNumber(),
				GetPatchNumber());
		}

		/// <summary>
		/// Extracts the major version number of the current application version from information provided at compile time.
		/// </summary>
		public static int GetMajorVersionNumber()
		{
			// Re-reads and re-parses the metadata on each call. A version string without a '.'
			// makes index [1] throw ArgumentOutOfRangeException.
			return SplitVersionString(GetVersionNumberString())[0];
		}

		/// <summary>
		/// Extracts the patch number of the current application version from information provided at compile time.
		/// </summary>
		public static int GetPatchNumber()
		{
			return SplitVersionString(GetVersionNumberString())[1];
		}

		#endregion major and patch number retrieval

		#region string retrieval (for display)

		/// <summary>
		/// Returns the complete version string, i.e. <c>&lt;version&gt; (internal) - commit &lt;commitsha&gt; - branch &lt;branch&gt;</c>.
		/// </summary>
		public static string GetCompleteInternalVersionString()
		{
			return GetVersionNumberString() +
			       " (internal) - commit " +
			       GetCommitHashString() +
			       " - branch " +
			       GetBranchName();
		}

		/// Returns only the major and patch version and the first nine chars of the commit hash to get a somewhat
		/// unverbose version number for the user.
		public static string GetPrettyVersionString()
		{
			string version = GetVersionNumberString();
			// Throws ArgumentOutOfRangeException if the commit hash is shorter than nine
			// characters.
			string hash = GetCommitHashString().Substring(0, 9);
			return version + " (" + hash + ")";
		}

		#region underlying string commit getters

		/// <summary>
		/// Get the version number in "major.patch" format, e.g. "3.3" to display in the GUI.
		/// </summary>
		/// <see cref="GetPrettyVersionString"/> includes a unique ID in its output.
		public static string GetVersionNumberString()
		{
			return GetAssemblyMetadataAttribute("InternalVersionNumber");
		}

		/// <summary>
		/// Returns a git commit hash.
		/// </summary>
		public static string GetCommitHashString()
		{
			return GetAssemblyMetadataAttribute("CommitHash");
		}

		/// <summary>
		/// Returns the full name of the git branch.
		/// For example: "feature/some-cool-feature", "hotfix/alpha", "release/1.0", "master", "develop".
		/// </summary>
		public static string GetBranchName()
		{
			return GetAssemblyMetadataAttribute("BranchName");
		}

		/// <summary>
		/// Returns the type of a git branch, that is the first part of its name.
		/// For example
		/// - branch "hotfix/critical-bug" returns "hotfix"
		/// - branch "master" returns "master" (this one has no prefix)
		/// </summary>
		/// <returns>The branch type, probably "master", "develop", "release", "hotfix", "feature", "testing" or "docs"</returns>
		public static string GetBranchType()
		{
			string fullBranchName = GetBranchName();
			// These two are checked first because they carry no "prefix/" part.
			if (fullBranchName == "master" || fullBranchName == "develop")
			{
				return fullBranchName;
			}

			// extract the prefix without the "/" at the end
			int firstPathDelimiterPos = fullBranchName.IndexOf('/');
			// Only the first '/' counts, so "feature/a/b" gives "feature"; a leading '/' gives an
			// empty type.
			if (firstPathDelimiterPos >= 0)
			{
				return fullBranchName.Substring(0, firstPathDelimiterPos);
			}

			throw new InvalidOperationException("Could not determine the branch type: The branch name is neither 'master' nor 'develop' nor does it contain a branch prefix.");
		}

		/// <summary>
		/// Parses and returns the compile date and time of the application in the format "Nov 18 2016 - 13:51:45".
		/// </summary>
		public static string GetBuildDateTimeString()
		{
			string dateTimeString = GetAssemblyMetadataAttribute("BuildTime");
			string dtFormatString = "MMM dd yyyy - HH:mm:ss";
			// Throws FormatException unless the stamp matches the format exactly; "dd" expects a
			// two-digit day.
			DateTime buildDate = DateTime.ParseExact(dateTimeString, dtFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None);
			// Unlike the parse, this uses the current culture, so the month abbreviation can
			// differ from the stamped text.
			return buildDate.ToString(dtFormatString);
		}

		#endregion underlying string commit getters

		#endregion string retrieval

		#region private junk functions

		/// <returns>a list containing the major and patch version number</returns>
		private static List<int> SplitVersionString(string productVersion)
		{
			// Convert.ToInt32 throws FormatException on a non-numeric part; extra parts such as
			// "1.2.3" are kept but ignored by callers.
			return productVersion.Split('.').Select(a => Convert.ToInt32(a)).ToList();
		}
		private static string GetAssemblyMetadataAttribute(string metadataKey)
		{
			// Reads this library's assembly, not the entry assembly. First throws
			// InvalidOperationException if the key is missing, and picks the first match if the
			// key repeats.
			return Assembly.GetExecutingAssembly()
				.GetCustomAttributes<AssemblyMetadataAttribute>()
				.First(x => x.Key == metadataKey).Value;
		}

		#endregion private junk functions
	}
}
