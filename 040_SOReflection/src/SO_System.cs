/*
 * Reports machine facts and checks write permissions for the current Windows user. The hardware
 * properties build a fresh WMI-backed object on each read. The permission checks read a folder's
 * or file's ACL, inherited rules included, and compare each rule against the user's SID and group
 * SIDs. A Deny of WriteData wins over any Allow, and no matching Allow means no access. File
 * checks also require the containing folder to pass, and TestWritePermission tries a real write
 * instead.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

using BelvoVex;

namespace SO_Reflection
{
    public class SO_System
    {
        /// <remarks>Requires using System.Management, by extension requires reference to System.Management.dll</remarks>
        public static ProcessorCharacteristics ProcessorCharacteristics { get { return ProcessorCharacteristics.Get(); } }

        /// <remarks>Requires using System.Management, by extension requires reference to System.Management.dll</remarks>
        public static OperatingSystemCharacteristics OperatingSystemCharacteristics { get { return new OperatingSystemCharacteristics(); } }

        /// <summary>Safe permission checking. Is able to test permission in either directory and subdirectory level</summary>
        public static bool DoesCurrentUserHaveWriteAccess(FolderPath pathToFolder, bool isToCheckAccessToSubfoldersOnly)
        {
            return doesUserHaveWriteAccess(WindowsIdentity.GetCurrent(), pathToFolder, isToCheckAccessToSubfoldersOnly);
        }
        /// <summary>
        /// Unlike the "does" check, a folder that does not exist yet is judged by its nearest
        /// existing ancestor.
        /// </summary>
        public static bool WouldCurrentUserHaveWriteAccess(FolderPath pathToFolder, bool isToCheckAccessToSubfoldersOnly)
        {
            return wouldUserHaveWriteAccess(WindowsIdentity.GetCurrent(), pathToFolder, isToCheckAccessToSubfoldersOnly);
        }
        /// <summary>Safe permission checking</summary>
        public static bool DoesCurrentUserHaveWriteAccess(FilePath pathToFile)
        {
            return doesUserHaveWriteAccess(WindowsIdentity.GetCurrent(), pathToFile);
        }

        /// <summary>Detects permission by actually writing to the folder</summary>
        public static void TestWritePermission(FolderPath folder)
        {
            // Returns nothing: a missing right surfaces as an exception from the file or folder
            // creation. An existing folder gets an empty GUID-named file, which is deleted right
            // away. A missing folder is created and then removed.
            if (folder.FolderExists())
            {
                FilePath testFile = new FilePath(folder, Guid.NewGuid().ToString());
                using (File.Create(testFile.Path)) { }
                File.Delete(testFile.Path);
            }
            else
            {
                SO_Folder.CreateDirectory(folder);
                Directory.Delete(folder.Path);
            }
        }

        #region Private helpers

        private static bool doesUserHaveWriteAccess(WindowsIdentity user, FolderPath pathToFolder, bool isToCheckAccessToSubfoldersOnly)
        {
            if (null == user || (FolderPath)null == pathToFolder) return false;

            // A folder that does not exist yet gives false here; wouldUserHaveWriteAccess handles
            // that case.
            if (!pathToFolder.FolderExists()) return false;

            // The read-only attribute matters only when the folder itself is checked.
            // Subfolder-only mode, which is used for an existing ancestor, skips it.
            if (!isToCheckAccessToSubfoldersOnly && FileAttributes.ReadOnly == (File.GetAttributes(pathToFolder.Path) & FileAttributes.ReadOnly)) return false;

            // Rules come with inherited entries included and as SIDs, so they can be compared by
            // value with the user's SID and group SIDs.
            AuthorizationRuleCollection rules = new DirectoryInfo(pathToFolder.Path).GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            SecurityIdentifier userIdentity = currentUser.User;
            IdentityReferenceCollection groupIdentities = currentUser.Groups; ;

            FileSystemAccessRule rule = null;
            // First pass: any Deny rule for the user or one of their groups whose rights include
            // WriteData gives false, whatever the rule order. For example, Users allowed
            // FullControl but the user denied WriteData gives false.
            foreach (AuthorizationRule authRule in rules)
                if (authRule.GetType() == typeof(FileSystemAccessRule))
                {
                    rule = (FileSystemAccessRule)authRule;
                    if (groupIdentities.Contains(authRule.IdentityReference) || userIdentity.Value == authRule.IdentityReference.Value)
                        if (AccessControlType.Deny == rule.AccessControlType)
                        {
                            if (FileSystemRights.WriteData == (rule.FileSystemRights & FileSystemRights.WriteData)) return false;
                        }
                }
            // Second pass: an Allow rule whose rights include WriteData, as FullControl and Modify
            // do, gives true; with no such rule the answer is false.
            foreach (AuthorizationRule authRule in rules)
                if (authRule.GetType() == typeof(FileSystemAccessRule))
                {
                    rule = (FileSystemAccessRule)authRule;
                    if (groupIdentities.Contains(authRule.IdentityReference) || userIdentity.Value == authRule.IdentityReference.Value)
                        if (AccessControlType.Allow == rule.AccessControlType)
                        {
                            if (FileSystemRights.WriteData == (rule.FileSystemRights & FileSystemRights.WriteData)) return true;
                        }
                }

            return false;
        }
        private static bool wouldUserHaveWriteAccess(WindowsIdentity user, FolderPath pathToFolder, bool isToCheckAccessToSubfoldersOnly)
        {
            if (null == user || (FolderPath)null == pathToFolder) return false;

            if (pathToFolder.FolderExists()) return doesUserHaveWriteAccess(user, pathToFolder, isToCheckAccessToSubfoldersOnly);

            // Walks up via Parent until a folder exists, then checks it in subfolder-only mode.
            // For example, a missing C:\Data\New\Sub with an existing C:\Data checks C:\Data. With
            // no existing ancestor the result is false.
            for (FolderPath parent = pathToFolder.Parent; (FolderPath)null != parent; parent = parent.Parent)
                if (parent.FolderExists()) return doesUserHaveWriteAccess(user, parent, true);

            return false;
        }
        /// <summary>
        /// A file counts as writable only if all four checks pass: it exists, it lacks the
        /// read-only attribute, its folder passes the full folder check, and its own ACL passes the
        /// same deny-before-allow test.
        /// </summary>
        private static bool doesUserHaveWriteAccess(WindowsIdentity user, FilePath pathToFile)
        {
            if (null == user || (FilePath)null == pathToFile) return false;

            if (!pathToFile.FileExists()) return false;

            if (FileAttributes.ReadOnly == (File.GetAttributes(pathToFile.Path) & FileAttributes.ReadOnly)) return false;

            if (!doesUserHaveWriteAccess(user, pathToFile.Directory, false)) return false;//If a folder doesn't have Write rights, the files inside can't be written to

            AuthorizationRuleCollection rules = File.GetAccessControl(pathToFile.Path).GetAccessRules(true, true, typeof(SecurityIdentifier));
            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            SecurityIdentifier userIdentity = currentUser.User;
            IdentityReferenceCollection groupIdentities = currentUser.Groups; ;

            FileSystemAccessRule rule = null;
            foreach (AuthorizationRule authRule in rules)
                if (authRule.GetType() == typeof(FileSystemAccessRule))
                {
                    rule = (FileSystemAccessRule)authRule;
                    if (groupIdentities.Contains(authRule.IdentityReference) || userIdentity.Value == authRule.IdentityReference.Value)
                        if (AccessControlType.Deny == rule.AccessControlType)
                        {
                            if (FileSystemRights.WriteData == (rule.FileSystemRights & FileSystemRights.WriteData)) return false;
                        }
                }
            foreach (AuthorizationRule authRule in rules)
                if (authRule.GetType() == typeof(FileSystemAccessRule))
                {
                    rule = (FileSystemAccessRule)authRule;
                    if (groupIdentities.Contains(authRule.IdentityReference) || userIdentity.Value == authRule.IdentityReference.Value)
                        if (AccessControlType.Allow == rule.AccessControlType)
                        {
                            if (FileSystemRights.WriteData == (rule.FileSystemRights & FileSystemRights.WriteData)) return true;
                        }
                }

            return false;
        }

        #endregion
    }
}
