/*
 * Holds the ".sop" project file of a SelnoTia project, built from a validated assignment XML
 * document or from a command line whose only argument after index 0 is the file path.
 */
using System;
using System.Xml;
using Tools;

using BelvoVex;
using SO_Text;

namespace Automation {
    public class SelnoTiaProjectAssignment {
        public FilePath PathToProject { get; private set; }

        /// <summary>
        /// Returns a new SelnoTiaProjectAssignment object by parsing the command line arguments provided
        /// </summary>
        /// <param name="cmdLineArgs">The command line provided to the main function</param>
        /// <returns>The newly instantiated SelnoTiaProjectAssignment, or null if the given arguments were 
        /// empty or otherwise not consistent with creating a SelnoTiaProjectAssignment object</returns>
        public static SelnoTiaProjectAssignment FromCommandLineArguments(String[] cmdLineArgs) {
            // Exactly two entries are required: {"app", "D:\Cases\a.SOP"} yields an assignment,
            // while {"app", "a.txt"} or three entries yield null.
            if (cmdLineArgs == null || 2 != cmdLineArgs.Length) {
                return null;
            }

            FilePath pathToProject = null;
            try {
                // The extension test ignores case, so ".sop" and ".SOP" both pass.
                if (System.IO.Path.GetExtension(cmdLineArgs[1]).ToUpperInvariant().ToUpperInvariant().Equals(".SOP")) {

                    if (!FilePath.CheckPathValid(cmdLineArgs[1])) {
                        return null;
                    }

                    pathToProject = new FilePath(cmdLineArgs[1]);

                }
            }
            catch (Exception) {
            }

            if (pathToProject == null) {
                return null;
            }

            return new SelnoTiaProjectAssignment(pathToProject);
        }

        public SelnoTiaProjectAssignment(XmlDocument assignment) {
            if (assignment == null || assignment.DocumentElement == null) {
                throw new ArgumentNullException("selnoTiaProjectAssignmentNode", "A valid XML node must be provided to create a selnotia project!");
            }

            // The element text is macro-expanded before it becomes a FilePath.
            this.PathToProject = new FilePath(MacroAssistant.ExpandPathText(SO_XML.SearchChildren(assignment.DocumentElement, "PathToProject").InnerText));

        }

        public SelnoTiaProjectAssignment(FilePath pathToProject) {
            // Assigned before the null check, but a null argument still throws, so no object with
            // a null path is returned.
            this.PathToProject = pathToProject;

            if (pathToProject == null) {
                throw new ArgumentNullException("pathToProject", "A project file must be associated with every selnotia project");
            }

         }
    }
}
