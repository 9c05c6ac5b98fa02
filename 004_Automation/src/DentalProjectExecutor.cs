/*
 * Handles "<DentalProject>" messages: the base class extracts the XML and validates it against
 * DentalProjectAssignment.xsd, then startNewProject turns it into a DentalProjectAssignment and
 * hands the path and plugin name to the dental client unless a project is already defined.
 */
using SO.Resources;
using BelvoVex;
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using Tools;

namespace Automation {
    public class DentalProjectExecutor : ProjectExecutor {
        /// <summary>
        /// Same object as the inherited m_client, kept under its dental-specific type so
        /// PerformDentalProject can be called.
        /// </summary>
        private readonly IDentalProjectExecutorClient m_dentalClient;

        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public DentalProjectExecutor(ProjectCommunicator communicator, IDentalProjectExecutorClient dentalClient) : base(communicator, dentalClient) {
            if (dentalClient == null) {
                throw new ArgumentNullException("dentalClient", "A client must be associated with every dental project executor");
            }
            m_dentalClient = dentalClient;
        }

        override public String Type {
            get {
                return s_resources.DentalProjectType;
            }
        }

        override public String MessageOpeningTag {
            get {
                return "<DentalProject>";
            }
        }

        override public void OnProjectCompleted(Boolean wasSuccessful) {
            base.OnProjectCompleted(wasSuccessful);
            // Runs after the base step, which writes a debug line and the memory status.
            logMessage(string.Format("The {0} project was completed", Type));
        }

        override protected FilePath getPathToSchema() {
            return new FilePath(ResourceDirectories.ResourcesDir, "DentalProjectAssignment.xsd");
        }

        override protected void startNewProject(XmlDocument assignment, Socket client) {
            if (assignment == null) {
                return;
            }

            try {
                // The assignment is parsed before the busy check, so a malformed document is
                // reported even while another project is running.
                DentalProjectAssignment dentalProject = new DentalProjectAssignment(assignment);

                if (m_client.IsProjectDefined) {
                    // The user is warned and the request is dropped; nothing is kept for later.
                    MessageBox.Show(string.Format(s_resources.ProjectCannotBeStartedBecauseAnotherIsExecuting, Type),
                                       s_resources.ProjectCannotBeStartedBecauseAnotherIsExecutingTitle,
                                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                m_dentalClient.PerformDentalProject(dentalProject.PathToProject, dentalProject.MultiDiePluginName);
            }
            catch (Exception e) {
                // Failures are logged here rather than rethrown, so ProjectCommunicator's error
                // dialog is not shown for problems raised in this block.
                logError(String.Format("A {0} project could not be started due to the following error:  {1}", Type, e.Message), e);
            }
        }
    }
}
