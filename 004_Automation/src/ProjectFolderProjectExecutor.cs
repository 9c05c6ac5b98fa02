/*
 * Handles "<ProjectFolderProject>" messages: after the base class validates the XML against
 * ProjectFolderProjectAssignment.xsd, startNewProject checks whether a project is defined, builds
 * a ProjectFolderProjectAssignment and passes it to the folder client.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using SO.Resources;
using BelvoVex;
using Tools;

namespace Automation {
    public class ProjectFolderProjectExecutor : ProjectExecutor {
        
        /// <summary>
        /// The same client as the inherited m_client, kept under its folder-specific type; the two
        /// names differ only in letter case.
        /// </summary>
        private IProjectFolderProjectExecutorClient m_Client;

        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public ProjectFolderProjectExecutor(ProjectCommunicator communicator, IProjectFolderProjectExecutorClient projectFolderClient) : base( communicator, projectFolderClient ) {
            m_Client = projectFolderClient;
            if (projectFolderClient == null) {
                throw new ArgumentNullException("projectFolderClient", "A client must be associated with every project folder project executor");
            }

            // Logged on each construction, and ProjectCommunicator builds a new instance for every
            // incoming message.
            logMessage("Starting the project folder project executor...");
        }

        override public String Type {
            get { return s_resources.SelnoTiaProjectType; }
        }

        override public String MessageOpeningTag {
            get { return "<ProjectFolderProject>"; }
        }

        override public void OnProjectCompleted(Boolean wasSuccessful) {
            log.Trace("ProjectFolderProjectExecutor::OnProjectCompleted");
            base.OnProjectCompleted(wasSuccessful);
            logMessage(string.Format("The {0} project was completed", Type));
        }

        override protected FilePath getPathToSchema() {
            return new FilePath(ResourceDirectories.ResourcesDir, "ProjectFolderProjectAssignment.xsd");
        }

        override protected void startNewProject(XmlDocument assignment, Socket client) {
            if (assignment == null) {
                return;
            }

            try {
                // Unlike the other executors, the busy check comes first, so the assignment is not
                // parsed at all while a project is defined.
                if (m_client.IsProjectDefined) {
                    MessageBox.Show(string.Format(s_resources.ProjectCannotBeStartedBecauseAnotherIsExecuting, Type),
                                       s_resources.ProjectCannotBeStartedBecauseAnotherIsExecutingTitle,
                                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Built through the XML constructor, which does not check that the folder is
                // absolute or can be created.
                ProjectFolderProjectAssignment projectFolderProject = new ProjectFolderProjectAssignment(assignment);

                m_Client.PerformProjectFolderProject(projectFolderProject);
            } catch (Exception e) {
                logError(String.Format("A {0} project could not be started due to the following error:  {1}", Type, e.Message), e);
            }
        }
    }
}
