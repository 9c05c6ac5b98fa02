/*
 * Holds the project file path and multi-die plugin name read from a validated dental assignment
 * XML document.
 */
namespace Automation {
    using BelvoVex;
    using SO_Text;
    using System;
    using System.Xml;

    public class DentalProjectAssignment {
        public readonly FilePath PathToProject;
        public readonly String MultiDiePluginName;

        public DentalProjectAssignment(XmlDocument assignment) {
            if (assignment == null || assignment.DocumentElement == null) {
                throw new ArgumentNullException("dentalProjectAssignmentNode", "A valid XML node must be provided to create a dental project!");
            }

            // Only the path text goes through MacroAssistant.ExpandPathText; the plugin name is
            // stored exactly as written in the XML.
            this.PathToProject = new FilePath(MacroAssistant.ExpandPathText(SO_XML.SearchChildren(assignment.DocumentElement, "PathToProject").InnerText));
            this.MultiDiePluginName = SO_XML.SearchChildren(assignment.DocumentElement, "MultiDiePluginName").InnerText;
        }
    }
}
