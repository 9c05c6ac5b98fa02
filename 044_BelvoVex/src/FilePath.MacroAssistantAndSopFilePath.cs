/*
 * Turns paths into and out of a %Name% macro form. Three lazily built dictionaries, kept for the
 * whole process, back it: stem macros map names to special folders, expansion-only macros hold
 * parts of the current date, and the expansion table merges both. ExpandPathText replaces
 * recognized %Name% tokens with their values. GeneralizePathText works the other way, replacing a
 * known folder inside a path with its macro name, so only folder stems and never the date values
 * are generalized. SopFilePath binds a file path to the .sop extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace BelvoVex
{
    public static class MacroAssistant
    {
        /// <summary>
        /// Built on first use by GetPathStemMacros; several names share one FolderPath, so the same
        /// folder can be written under more than one macro.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, FolderPath> ourPathStemMacros;
        /// <summary>
        /// Filled once, so the date values are fixed at the first call and are not refreshed for
        /// the rest of the process.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> ourExpansionOnlyMacros;
        /// <summary>
        /// Union of the two tables above, with folder stems stored as string paths; their keys do
        /// not overlap, so the merge never hits a duplicate Add.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> ourExpansionMacros;

        /// <summary>
        /// An empty path from Environment.GetFolderPath means the special folder is unavailable,
        /// which is treated as fatal: a message box names the folder and macro, then the process
        /// exits with code 1 instead of returning.
        /// </summary>
        private static FolderPath ToFolderPath (string path, string name, string macroName)
        {
            if (string.IsNullOrEmpty (path))
            {
                MessageBox.Show ("Critical Error: The \"" + name + "\" folder (\"" + macroName + "\") is inaccessible.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                System.Environment.Exit (1);
            }
            return new FolderPath (path);
        }

        private static System.Collections.Generic.Dictionary<string, FolderPath> GetPathStemMacros ()
        {
            if (ourPathStemMacros != null)
                return ourPathStemMacros;
            ourPathStemMacros = new System.Collections.Generic.Dictionary<string, FolderPath> ();
            FolderPath folderPath_1 = ToFolderPath (System.Environment.GetFolderPath (System.Environment.SpecialFolder.ApplicationData), "Application Data", "%AppData%");
            ourPathStemMacros.Add ("UserData", folderPath_1);
            ourPathStemMacros.Add ("AppData", folderPath_1);
            ourPathStemMacros.Add ("APPDATA", folderPath_1);
            FolderPath folderPath_2 = ToFolderPath (System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData), "Local Application Data", "%LocalAppData%");
            ourPathStemMacros.Add ("LocalAppData", folderPath_2);
            ourPathStemMacros.Add ("LOCALAPPDATA", folderPath_2);
            ourPathStemMacros.Add ("UserDocuments", ToFolderPath (System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal), "Documents", "%UserDocuments%"));
            FolderPath folderPath_3 = ToFolderPath (System.Environment.GetFolderPath (System.Environment.SpecialFolder.UserProfile), "User Profile", "%User%");
            ourPathStemMacros.Add ("User", folderPath_3);
            ourPathStemMacros.Add ("USERPROFILE", folderPath_3);
            FolderPath folderPath_4 = ToFolderPath (System.Environment.GetFolderPath (System.Environment.SpecialFolder.CommonApplicationData), "Common Application Data", "%CommonApplicationData%");
            ourPathStemMacros.Add ("CommonApplicationData", folderPath_4);
            ourPathStemMacros.Add ("ALLUSERSPROFILE", folderPath_4);
            return ourPathStemMacros;
        }

        public static System.Collections.Generic.Dictionary<string, string> GetExpansionOnlyMacros ()
        {
            if (ourExpansionOnlyMacros != null)
                return ourExpansionOnlyMacros;
            ourExpansionOnlyMacros = new System.Collections.Generic.Dictionary<string, string> ();
            // Year is padded to four digits and month and day to two, so month 5 expands to 05.
            var dateTime = System.DateTime.Now;
            ourExpansionOnlyMacros.Add ("Year", dateTime.Year.ToString ("0000"));
            ourExpansionOnlyMacros.Add ("Month", dateTime.Month.ToString ("00"));
            ourExpansionOnlyMacros.Add ("Day", dateTime.Day.ToString ("00"));
            return ourExpansionOnlyMacros;
        }

        private static System.Collections.Generic.Dictionary<string, string> GetExpansionMacros ()
        {
            if (ourExpansionMacros != null)
                return ourExpansionMacros;
            ourExpansionMacros = new System.Collections.Generic.Dictionary<string, string> ();
            var macros_1 = GetPathStemMacros ();
            using (System.Collections.Generic.Dictionary<string, FolderPath>.Enumerator enumerator = macros_1.GetEnumerator ())
            {
                while (enumerator.MoveNext ())
                    ourExpansionMacros.Add (enumerator.Current.Key, enumerator.Current.Value.Path);
            }
            var macros_2 = GetExpansionOnlyMacros ();
            using (System.Collections.Generic.Dictionary<string, string>.Enumerator enumerator = macros_2.GetEnumerator ())
            {
                while (enumerator.MoveNext ())
                    ourExpansionMacros.Add (enumerator.Current.Key, enumerator.Current.Value);
            }
            return ourExpansionMacros;
        }

        public static string ExpandPathText (string orgPathText)
        {
            return ExpandPathText (orgPathText, GetExpansionMacros ());
        }

        /// <summary>
        /// Finds the first pair of % signs and compares the text between them with each key. On a
        /// match the token is replaced by the value; otherwise the token is kept verbatim. In both
        /// cases the remainder after the closing % is expanded recursively. Text with no % or a
        /// single unmatched % is returned as is, and null input or a null table returns the input
        /// unchanged.
        /// </summary>
        public static string ExpandPathText (string orgPathText, System.Collections.Generic.Dictionary<string, string> macrosToRecognize)
        {
            if (orgPathText == null || macrosToRecognize == null)
                return orgPathText;
            int index_1 = orgPathText.IndexOf ('%');
            if (index_1 < 0)
                return orgPathText;
            int index_2 = orgPathText.IndexOf ('%', index_1 + 1);
            if (index_2 < 0)
                return orgPathText;
            string str_1 = orgPathText.Substring (index_1 + 1, index_2 - (index_1 + 1));
            using (System.Collections.Generic.Dictionary<string, string>.Enumerator enumerator = macrosToRecognize.GetEnumerator ())
            {
                while (enumerator.MoveNext ())
                {
                    // Example: with Month = "05", "log%Month%.txt" gives "log" + "05" + expansion
                    // of ".txt"; the separator test skips an extra character only when the key
                    // itself ends in a directory separator.
                    if (str_1.Equals (enumerator.Current.Key))
                        return orgPathText.Substring (0, index_1) + enumerator.Current.Value + ExpandPathText (orgPathText.Substring (index_2 + (Path.DirectorySeparatorChar == str_1[str_1.Length - 1] && Path.DirectorySeparatorChar == orgPathText[index_2 + 1] ? 2 : 1)), macrosToRecognize);
                }
            }
            // An unknown token such as %Foo% keeps both % signs, and scanning resumes right after
            // the closing one, so "%Foo%%Day%" still expands its %Day% part.
            return orgPathText.Substring (0, index_2 + 1) + ExpandPathText (orgPathText.Substring (index_2 + 1), macrosToRecognize);
        }

        /// <summary>
        /// Scans the stem folders in enumeration order and rewrites the first one found in the
        /// text; where several names share a folder, the name the enumeration reaches first is
        /// used. Null returns null, empty returns empty, and text matching no folder is returned
        /// unchanged.
        /// </summary>
        public static string GeneralizePathText (string orgPathText)
        {
            if (orgPathText == null)
                return (string)null;
            if (orgPathText.Length < 1)
                return "";
            var macros = GetPathStemMacros ();
            using (System.Collections.Generic.Dictionary<string, FolderPath>.Enumerator enumerator_1 = macros.GetEnumerator ())
            {
                while (enumerator_1.MoveNext ())
                {
                    int num_1;
                    System.Collections.Generic.KeyValuePair<string, FolderPath> current_1 = enumerator_1.Current;
                    FolderPath folderPath = enumerator_1.Current.Value;
                    // The search uses the stored path without its final character, so text that
                    // names the folder without that character can still be found.
                    if ((FolderPath)null != folderPath && (num_1 = orgPathText.IndexOf (folderPath.Path.Substring (0, folderPath.Path.Length - 1))) >= 0)
                    {
                        // Full-path match at that position: for a stored path "C:\Data\",
                        // "C:\Data\a.txt" becomes "%Key%" plus the generalization of "a.txt"; any
                        // text before the match is kept as is.
                        if (num_1 + folderPath.Path.Length <= orgPathText.Length && orgPathText.Substring (num_1, folderPath.Path.Length).Equals (folderPath.Path))
                            return orgPathText.Substring (0, num_1) + "%" + current_1.Key + "%" + GeneralizePathText (orgPathText.Substring (num_1 + folderPath.Path.Length));
                        // Only when the whole text equals the trimmed path, as "C:\Data" above,
                        // does it become just %Key%; a partial match that fits neither case falls
                        // through to the next folder.
                        if (orgPathText.Equals (folderPath.Path.Substring (0, folderPath.Path.Length - 1)))
                            return orgPathText.Substring (0, num_1) + "%" + current_1.Key + "%";
                    }
                }
            }
            return orgPathText;
        }
    }

    public sealed class SopFilePath : FilePathWithRestrictedExtension
    {

        /// <summary>
        /// The static Extension and Description are passed to the base, so every instance is bound
        /// to the .sop extension.
        /// </summary>
        public SopFilePath (string pathToSopFile) : base (pathToSopFile, Extension, Description)
        {
        }

        public static string Extension { get { return ".sop"; } }
        public static string Description { get { return "Brightlens project file"; } }
    }
}
