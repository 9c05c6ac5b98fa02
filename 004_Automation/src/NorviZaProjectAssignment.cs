/*
 * Describes a NorviZa project: a ".sop" file plus a title split into patient ID and name, built
 * either from command-line arguments that name a project folder or from a validated assignment XML
 * document.
 */
namespace Automation {
    using BelvoVex;
    using SO_Text;
    using System;
    using System.IO;
    using System.Xml;

    public class NorviZaProjectAssignment {
        public readonly FilePath PathToProject;
        public readonly String Title;
        public readonly String PatientName;
        public readonly String PatientID;

        public static NorviZaProjectAssignment FromCommandLineArguments(String[] cmdLineArgs) {
            // Index 1 must be the project folder and index 2 the title; any other count returns
            // null instead of throwing.
            if (cmdLineArgs == null || 3 != cmdLineArgs.Length) {
                return null;
            }

            // The added separator is used only for this validity test; the code below works from
            // the raw cmdLineArgs[1].
            var folderPath = FolderPath.EnsureDirectorySeparatorAtEnd(cmdLineArgs[1]);
            if (!FolderPath.IsValidAndFullyQualified(folderPath)) {
                return null;
            }

            String pathToProject;
            // The file is named after the folder's last segment: C:\Cases\Case7 and
            // C:\Cases\Case7\ both give C:\Cases\Case7\Case7.sop; stripping the trailing backslash
            // keeps that segment from being read as empty.
            if (cmdLineArgs[1].EndsWith("\\")) {
                String path = cmdLineArgs[1].Substring(0, cmdLineArgs[1].Length - 1);
                pathToProject = cmdLineArgs[1] + Path.GetFileNameWithoutExtension(path) + ".sop";
            } else {
                pathToProject = cmdLineArgs[1] + "\\" + Path.GetFileNameWithoutExtension(cmdLineArgs[1]) + ".sop";
            }

            if (!FilePath.CheckPathValid(pathToProject)) {
                return null;
            }

            return new NorviZaProjectAssignment(new FilePath(pathToProject), cmdLineArgs[2]);
        }

        /// <summary>
        /// Here patient name and ID come from their own XML elements and the title is not split.
        /// </summary>
        public NorviZaProjectAssignment(XmlDocument assignment) {
            if (assignment == null || assignment.DocumentElement == null) {
                throw new ArgumentNullException("norviZaProjectAssignmentNode", "A valid XML node must be provided to create an NorviZa project!");
            }

            this.PathToProject = new FilePath(MacroAssistant.ExpandPathText(SO_XML.SearchChildren(assignment.DocumentElement, "PathToProject").InnerText));
            this.Title = SO_XML.SearchChildren(assignment.DocumentElement, "Title").InnerText;
            this.PatientName = SO_XML.SearchChildren(assignment.DocumentElement, "PatientName").InnerText;
            this.PatientID = SO_XML.SearchChildren(assignment.DocumentElement, "PatientID").InnerText;
        }

        public NorviZaProjectAssignment(FilePath pathToProject, String title) {
            if (pathToProject == null) {
                throw new ArgumentNullException("pathToProject", "A project file must be associated with every NorviZa project");
            }
            if (title == null) {
                throw new ArgumentNullException("title", "A title must be associated with every NorviZa project");
            }

            this.PathToProject = pathToProject;
            this.Title = title;
            this.PatientName = null;
            this.PatientID = null;

            // Split title into patient name and id
            int indexofSeparator = this.Title.IndexOf('-');
            // Only the first dash splits, and only after index 0: "P42 - Sample" gives ID "P42"
            // and name "Sample", "P42-A-B" gives name "A-B", while "-Sample" or no dash keeps the
            // whole title as name with an empty ID.
            if (indexofSeparator > 0) {
                this.PatientName = this.Title.Substring(indexofSeparator + 1).Trim();
                this.PatientID = this.Title.Substring(0, indexofSeparator).Trim();
            } else {
                this.PatientName = this.Title;
                this.PatientID = "";
            }
        }
    }
}
