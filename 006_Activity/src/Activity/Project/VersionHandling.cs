using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using BelvoVex;
using SO.Version;

namespace Activity.Project;

internal static class VersionHandling
{
    /// <summary>
    /// Handle project version compatibility with Dentalscanner version. To make changes to a newer project version, it may need to be converted.
    /// Show a popup to ask the user, if he wants to convert the project from its version to this version of the DS.
    /// If confirmed, this method will also backup the project form before conversion.
    /// </summary>
    /// <param name="owner">form of the calling window for ShowDialog</param>
    /// <param name="pathToProjectFile">Path to the relevant project file.</param>
    /// <param name="sopXmlDocument">The sop xml document loaded from pathToProjectFile.</param>
    /// <param name="abortText">Abort text of the last popup the user sees .</param>
    /// <returns><see langword="true"/> if the version is compatible, <see langword="false"/> otherwise.</returns>
    public static bool HandleProjectVersion(Form owner, FilePath pathToProjectFile, XmlDocument sopXmlDocument, string abortText)
    {
        var xml = new XmlInterface(sopXmlDocument);
        SoftwareVersion projectVersion = ParseInternalVersion(xml);

        // If the project version is older, offer conversion to the current version
        if (projectVersion == null || projectVersion.IsOlderThan(VersionProvider.FromCurrentVersion(), false))
        {
            String projectVersionString = ReadResellerVersionString(xml, SO.ApplicationSettings.Properties.Settings.Default.OEM);
            if (projectVersionString == null)
            {
                projectVersionString = projectVersion != null
                    ? projectVersion.ToString()
                    : "Unknown Version";
            }

            // The backup name combines the project name and source version, e.g. "Crown_from_1.4",
            // and throws if the Name node is missing.
            var projectName = sopXmlDocument.SelectSingleNode("ActivityProject/DentalProject/Name").InnerText + "_from_" + projectVersionString;
            // Remove all invalid characters from the filename
            var invalid = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            var re = new Regex($"[{invalid}]");
            projectName = re.Replace(projectName, "");

            // Start backup to project From Project screen.
            if (Activity.Dialogs.AskContinueUpgradeProject.Show(owner, abortText, projectName))
            {
                if (!ProjectIO.BackupProject(pathToProjectFile, projectName))
                {
                    // A failed backup can still go on to conversion if the user agrees.
                    if (!Activity.Dialogs.AskHowToProceedAfterProjectBackupFailed.Show(owner, abortText))
                    {
                        return false;
                    }
                }

                // Conversion starts from a null version when none could be parsed.
                ProjectConverter.Convert(projectVersion, pathToProjectFile);
                return true;
            }

            return false;
        }

        // Show a popup in case the project has been created with a newer scanner version than installed
        if (projectVersion.IsNewerThan(VersionProvider.FromCurrentVersion(), false))
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(
                SO.Resources.ResourceManager.Instance.ProjectLoadingFailedDueToErrorTitle,
                SO.Resources.ResourceManager.Instance.PROJECT_CREATED_WITH_NEWER_VERSION).ShowModal(owner);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Read the reseller version from the ReSeller dependent node.
    /// </summary>
    /// <param name="xml"></param>
    /// <param name="oemType"></param>
    /// <returns>returns the version string written in the XML node if available and null otherwise</returns>
    private static String ReadResellerVersionString(XmlInterface xml, SO.ApplicationSettings.Enumerations.OemTypes oemType)
    {
        XmlNode resellerNode = xml.findNode("SoftwareVersion/OEM");

        if (resellerNode == null)
        {
            // no reseller information available.
            return null;
        }

        // A version string from another reseller is ignored, and the internal version is shown
        // instead.
        if (oemType != SO.ApplicationSettings.Oem.OemSettings.GetOemType(XmlInterface.getAttribute(resellerNode, "Name").Value))
        {
            // not the same reseller
            return null;
        }

        return XmlInterface.getAttribute(resellerNode, "Version").Value;
    }

    /// <summary>
    /// Parse the internal version from the XML document.
    /// </summary>
    /// <param name="xml">The XML interface to parse the version from.</param>
    /// <returns>The parsed version or "null" if no version could be parsed.</returns>
    private static SoftwareVersion ParseInternalVersion(XmlInterface xml)
    {
        XmlNode node = xml.findNode("SoftwareVersion/InternalVersion");
        if (node != null)
        {
            // Since version 1.2, the file is updated to contain the version twice, one for backward compatibility, and once with parsable version numbers.
            int major = int.Parse(XmlInterface.getAttribute(node, "Major").Value, NumberStyles.Integer, new CultureInfo("en-US"));
            int patch = int.Parse(XmlInterface.getAttribute(node, "Patch").Value, NumberStyles.Integer, new CultureInfo("en-US"));
            return new SoftwareVersion(major, patch);
        }

        try
        {
            string fullVersionString = xml.get_Value("SoftwareVersion");
            if (fullVersionString.StartsWith("v"))
            {
                fullVersionString = fullVersionString.Substring(1);
            }

            // The legacy string splits on dots and spaces, e.g. "v3.1.2" becomes [3,1,2], and only
            // the second and third numbers are used.
            List<int> numbers = fullVersionString.Split(". ".ToCharArray(), 4)
                .Take(3)
                .Select(a => Convert.ToInt32(a)).ToList();

            return new SoftwareVersion(numbers[1], numbers[2]);
        }
        catch { }

        return null;
    }
}
