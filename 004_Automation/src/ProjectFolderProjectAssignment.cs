/*
 * Describes a folder-based project: an absolute project folder and a patient name, read from
 * "--project-dir" and "--patient-name" command-line flags or from a validated assignment XML
 * document. The flag-based path goes through the checking constructor, which insists on an
 * absolute folder that exists or can be created.
 */
using BelvoVex;
using SO_Text;
using System;
using System.Xml;

namespace Automation {
    public class ProjectFolderProjectAssignment {
        
        public readonly FolderPath PathToProject;
        public readonly String PatientName;


        /// <summary>
        /// Returns a new ProjectFolderProjectAssignment object by parsing the command line arguments provided
        /// </summary>
        /// <param name="cmdLineArgs">The command line provided to the main function</param>
        /// <returns>The newly instantiated ProjectFolderProjectAssignment, or null if the given arguments were null</returns>
        public static ProjectFolderProjectAssignment FromCommandLineArguments(String[] cmdLineArgs) {
            if (cmdLineArgs == null) {
                return null;
            }

            BelvoVex.FolderPath pathToProject = null;
            String patientName = String.Empty;
            // Flags may appear anywhere and in any order; a repeated flag keeps its last value and
            // other arguments are skipped. Example: {"app", "--project-dir", "C:\P",
            // "--patient-name", "Sample"} gives folder C:\P and name "Sample".
            for (int i = 0; i < cmdLineArgs.Length; i++) {
                switch (cmdLineArgs[i]) {
                    case "--project-dir":
                        // A trailing "--project-dir" with no value leaves the path null, so the
                        // constructor below throws.
                        pathToProject = i + 1 < cmdLineArgs.Length ? new FolderPath(cmdLineArgs[i+1]) : null;
                        break;
                    case "--patient-name":
                        // A trailing "--patient-name" yields an empty name, which the constructor
                        // accepts.
                        patientName = i + 1 < cmdLineArgs.Length ? cmdLineArgs[i+1] : String.Empty;
                        break;
                    default:
                        continue;
                }
            }

            // Only null input returns null; a missing, relative or uncreatable folder makes this
            // call throw.
            return new ProjectFolderProjectAssignment(pathToProject, patientName);
        }

        /// <summary>
        /// Skips the absolute-path and folder checks, and macro-expands the patient name as well as
        /// the path.
        /// </summary>
        public ProjectFolderProjectAssignment(XmlDocument assignment) {
            if (assignment == null || assignment.DocumentElement == null) {
                throw new ArgumentNullException("projectFolderProjectAssignmentNode", "A valid XML node must be provided to create a folder based project!");
            }

            this.PathToProject = new FolderPath(MacroAssistant.ExpandPathText(SO_XML.SearchChildren(assignment.DocumentElement, "PathToProject").InnerText));
            this.PatientName = MacroAssistant.ExpandPathText(SO_XML.SearchChildren(assignment.DocumentElement, "PatientName").InnerText);
        }

        public ProjectFolderProjectAssignment(FolderPath pathToProject, String patientName) {
            if (pathToProject == null) {
                throw new ArgumentNullException("pathToProject", "A project folder must be associated with every folder based project");
            }
            if (patientName == null) {
                throw new ArgumentNullException("patientName", "The given patient name may not be null. You can pass in an empty string.");
            }
            if ( !FolderPath.IsAbsolutePath( pathToProject ) ) {
                throw new ArgumentException( "The given project folder must be an absolute file path" );
            }

            // A missing folder is created and removed again as a test that it can be made; only
            // the final folder is deleted, and any failure is rethrown with the path in the
            // message.
            if (!pathToProject.FolderExists()) {
                try {
                    SO_Folder.CreateDirectory(pathToProject);
                    System.IO.Directory.Delete(pathToProject.Path);
                } catch (Exception e) {
                    throw(new Exception("Could not create the given project folder: " + pathToProject, e));
                }
            }

            this.PathToProject = pathToProject;
            this.PatientName = patientName;
        }
    }
}
