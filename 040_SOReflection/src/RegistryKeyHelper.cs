/*
 * Opens, creates, deletes, copies and exports registry keys named by full paths such as
 * "HKEY_CURRENT_USER\Software\X". The string-path methods split the path at its first backslash
 * and turn the hive name into a base key with GetHiveBaseKey. They then hand the rest to the
 * matching key-relative method, which walks the path one backslash-ended segment at a time.
 * DeleteSubKey and CopyKey build on GetSubKey, GetKey and CreateKey, and CopyKey recurses through
 * subkeys. A path that does not resolve yields null or a plain return rather than an exception.
 */
using System;
using Microsoft.Win32;
using BelvoVex;

namespace SO_Reflection
{
    public class RegistryKeyHelper
    {
        /// <summary>
        /// Maps one of the seven hive names to an opened base key. The names are matched exactly
        /// and case-sensitively, so null or any other text, such as "HKCU", gives null. The view
        /// follows the OS bitness, so a 32-bit process on 64-bit Windows still gets the 64-bit
        /// view.
        /// </summary>
        public static Microsoft.Win32.RegistryKey GetHiveBaseKey(string rootKeyName)
        {
            if (null == rootKeyName) return null;

            RegistryHive hive;
            if (rootKeyName.Equals("HKEY_CLASSES_ROOT")) hive = RegistryHive.ClassesRoot;
            else if (rootKeyName.Equals("HKEY_CURRENT_CONFIG")) hive = RegistryHive.CurrentConfig;
            else if (rootKeyName.Equals("HKEY_CURRENT_USER")) hive = RegistryHive.CurrentUser;
            else if (rootKeyName.Equals("HKEY_DYN_DATA")) hive = RegistryHive.DynData;
            else if (rootKeyName.Equals("HKEY_LOCAL_MACHINE")) hive = RegistryHive.LocalMachine;
            else if (rootKeyName.Equals("HKEY_PERFORMANCE_DATA")) hive = RegistryHive.PerformanceData;
            else if (rootKeyName.Equals("HKEY_USERS")) hive = RegistryHive.Users;
            else return null;

            return RegistryKey.OpenBaseKey(hive, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
        }
        public static Microsoft.Win32.RegistryKey GetKey(string pathToKey)
        {
            return GetKey(pathToKey, false);
        }
        /// <summary>
        /// Splits at the first backslash: "HKEY_LOCAL_MACHINE\Software\X" gives the hive
        /// "HKEY_LOCAL_MACHINE" and the relative path "Software\X". A bare hive name with no
        /// backslash returns null, not the hive root.
        /// </summary>
        public static Microsoft.Win32.RegistryKey GetKey(string pathToKey, bool isToBeWritable)
        {
            if (null == pathToKey) return null;

            int firstSlashPos = pathToKey.IndexOf(@"\");

            if (0 > firstSlashPos) return null;

            RegistryKey rootKey = GetHiveBaseKey(pathToKey.Substring(0, firstSlashPos));

            if (null == rootKey) return null;

            return GetSubKey(rootKey, pathToKey.Substring(firstSlashPos + 1), isToBeWritable);
        }
        public static Microsoft.Win32.RegistryKey GetSubKey(RegistryKey rootKey, string relativePathToSubKey)
        {
            return GetSubKey(rootKey, relativePathToSubKey, false);
        }
        public static Microsoft.Win32.RegistryKey GetSubKey(RegistryKey rootKey, string relativePathToSubKey, bool isToBeWritable)
        {
            if (null == rootKey) return null;

            // A null or blank relative path returns rootKey unchanged, so no writable reopening
            // happens for it.
            if (null == relativePathToSubKey || 1 > relativePathToSubKey.Trim().Length) return rootKey;

            string path = relativePathToSubKey.Trim();
            // One leading backslash is removed so the walk starts at the first real key name.
            if ('\\' == path.ToCharArray()[0]) path = path.Substring(1);
            path = FolderPath.EnsureDirectorySeparatorAtEnd(path);

            int currPos = -1;
            int nextPos;

            RegistryKey result = rootKey;
            string nextSubKeyName = "";

            // Each pass opens, below the key reached so far, the segment that ends at the next
            // backslash. A missing segment ends the walk with null.
            while (0 <= (nextPos = path.IndexOf('\\', currPos + 1)))
            {
                nextSubKeyName = path.Substring(currPos + 1, nextPos - currPos).Trim();
                if (1 <= nextSubKeyName.Length)
                {
                    // Intermediate keys open read-only. Write access is requested only for the
                    // segment whose backslash ends the string, which is the target key.
                    result = result.OpenSubKey(nextSubKeyName, isToBeWritable && (nextPos < 0 || nextPos == path.Length - 1));
                    if (null == result) return null;
                    currPos = nextPos;
                }
            }

            return result;
        }

        /// <summary>
        /// Does the same hive split as GetKey, but creates missing keys along the path. A path with
        /// no backslash or with an unknown hive returns null.
        /// </summary>
        public static Microsoft.Win32.RegistryKey CreateKey(string pathToKeyToCreate)
        {
            if (null == pathToKeyToCreate) return null;

            int firstSlashPos = pathToKeyToCreate.IndexOf(@"\");

            if (0 > firstSlashPos) return null;

            RegistryKey rootKey = GetHiveBaseKey(pathToKeyToCreate.Substring(0, firstSlashPos));

            if (null == rootKey) return null;

            return CreateSubKey(rootKey, pathToKeyToCreate.Substring(firstSlashPos + 1));
        }
        public static Microsoft.Win32.RegistryKey CreateSubKey(RegistryKey rootKey, string relativePathToNewSubKey)
        {
            if (null == rootKey) return null;

            // As in GetSubKey, a blank path returns rootKey and nothing is created.
            if (null == relativePathToNewSubKey || 1 > relativePathToNewSubKey.Trim().Length) return rootKey;

            string path = relativePathToNewSubKey.Trim();
            if ('\\' == path.ToCharArray()[0]) path = path.Substring(1);
            path = FolderPath.EnsureDirectorySeparatorAtEnd(path);

            int currPos = -1;
            int nextPos;

            RegistryKey result = rootKey;
            RegistryKey nextSubKey = null;
            string nextSubKeyName = "";

            while (0 <= (nextPos = path.IndexOf('\\', currPos + 1)))
            {
                nextSubKeyName = path.Substring(currPos + 1, nextPos - currPos).Trim();
                if (1 <= nextSubKeyName.Length)
                {
                    // Existing keys are opened writable so CreateSubKey can add children under
                    // them. A missing segment is created, and the walk continues from the new key.
                    nextSubKey = result.OpenSubKey(nextSubKeyName, true);
                    if (null == nextSubKey) result = result.CreateSubKey(nextSubKeyName);
                    else result = nextSubKey;
                    currPos = nextPos;
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes only the last key of the path, after the same hive split; nothing is reported
        /// when any step fails.
        /// </summary>
        public static void DeleteKey(string pathToKeyToDelete)
        {
            if (null == pathToKeyToDelete) return;

            int firstSlashPos = pathToKeyToDelete.IndexOf(@"\");

            if (0 > firstSlashPos) return;

            RegistryKey rootKey = GetHiveBaseKey(pathToKeyToDelete.Substring(0, firstSlashPos));

            if (null == rootKey) return;

            DeleteSubKey(rootKey, pathToKeyToDelete.Substring(firstSlashPos + 1));
        }
        /// <summary>
        /// The relative path must contain a backslash. "Software\X" deletes X under Software, while
        /// a single name like "X" returns without deleting. The parent is opened writable and the
        /// target is probed first, so a missing key is a silent no-op. A key that still has subkeys
        /// makes RegistryKey.DeleteSubKey throw.
        /// </summary>
        public static void DeleteSubKey(RegistryKey rootKey, string relativePathToSubKeyToDelete)
        {
            if (null == rootKey || null == relativePathToSubKeyToDelete) return;

            int lastSlashPos = relativePathToSubKeyToDelete.LastIndexOf(@"\");

            if (0 > lastSlashPos) return;

            RegistryKey parentKey = GetSubKey(rootKey, relativePathToSubKeyToDelete.Substring(0, lastSlashPos), true);

            if (null == parentKey) return;

            string subKeyName = relativePathToSubKeyToDelete.Substring(lastSlashPos + 1);

            RegistryKey subKey = parentKey.OpenSubKey(subKeyName, false);

            if (null == subKey) return;

            parentKey.DeleteSubKey(subKeyName, false);
        }

        /// <summary>
        /// The destination's last segment is dropped, and the copy keeps the source's own leaf
        /// name. For example, copying "HKEY_CURRENT_USER\Software\A" to
        /// "HKEY_CURRENT_USER\Software\B\A" yields ...\B\A, and a destination ending in \C would
        /// also yield \B\A.
        /// </summary>
        public static void CopyKey(string pathToSource, string pathToDestination, bool isToReplaceIfDestinationExists)
        {
            if (null == pathToSource || null == pathToDestination) return;

            RegistryKey sourceKey = GetKey(pathToSource);

            if (null == sourceKey) return;

            int lastPos = pathToDestination.LastIndexOf("\\");

            if (0 > lastPos) return;

            string destinationParentPath = pathToDestination.Substring(0, lastPos);

            // The parent is requested writable because the recursive CopyKey creates the new key
            // under it.
            RegistryKey destinationKey = GetKey(destinationParentPath, true);

            if (null == destinationKey) destinationKey = CreateKey(destinationParentPath);//No, that's not a mistake. pathToDestination accommodates for keyName being part of pathToDestination

            CopyKey(sourceKey, destinationKey, isToReplaceIfDestinationExists);
        }
        /// <summary>
        /// The leaf name is the part of source.Name after its last backslash, so a hive root is not
        /// copied. An existing destination is either deleted with its whole tree, or left untouched
        /// with nothing copied. Subkeys are copied recursively before the values, and each value
        /// keeps its registry kind.
        /// </summary>
        public static void CopyKey(RegistryKey source, RegistryKey destinationParent, bool isToReplaceIfDestinationExists)
        {
            if (null == source || null == destinationParent) return;

            int lastSlashPos = source.Name.LastIndexOf(@"\");

            if (0 > lastSlashPos) return;

            string destinationKeyName = source.Name.Substring(lastSlashPos + 1);

            RegistryKey destinationKey = destinationParent.OpenSubKey(destinationKeyName);
            if (isToReplaceIfDestinationExists)
            {
                if (null != destinationKey)
                {
                    // Recursive delete, so an existing destination is removed along with its subkeys.
                    destinationParent.DeleteSubKeyTree(destinationKeyName);
                    destinationKey = null;
                }
            }
            else if (null != destinationKey) return;

            // The new key takes the source's access control and is opened for read-write on its
            // subtree, so the values and subkeys added below it can be written.
            destinationKey = destinationParent.CreateSubKey(destinationKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree, source.GetAccessControl());

            foreach (string keyName in source.GetSubKeyNames())
                if (null != keyName)
                {
                    RegistryKey subKey = source.OpenSubKey(keyName);
                    if (null != subKey) CopyKey(subKey, destinationKey, isToReplaceIfDestinationExists);
                }
            foreach (string valueName in source.GetValueNames())
                if (null != valueName) destinationKey.SetValue(valueName, source.GetValue(valueName), source.GetValueKind(valueName));
        }

        /// <summary>
        /// Runs regedit.exe /e with the target file and key name, then waits for it to exit. It
        /// returns false only for null arguments or an already existing target file, and otherwise
        /// true whatever regedit did. Double quotes are stripped from the key name so they cannot
        /// end the quoted argument early.
        /// </summary>
        public static bool ExportKey(RegistryKey keyToExport, FilePath pathToTarget)
        {
            if (null == keyToExport || (FilePath)null == pathToTarget || pathToTarget.FileExists()) return false;

            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = "regedit.exe";
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Arguments = string.Format(@"/e ""{0}"" ""{1}""", pathToTarget.Path, keyToExport.Name.Replace("\"", ""));
                process.Start();
                if (null != process) process.WaitForExit();
            }

            return true;
        }
    }
}
