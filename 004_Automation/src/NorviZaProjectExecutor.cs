/*
 * Handles "<NorviZaProject>" messages: after the base class extracts the XML and validates it
 * against NorviZaProjectAssignment.xsd, startNewProject builds a NorviZaProjectAssignment and
 * passes it whole to the NorviZa client, unless a project is already defined.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using SO.Resources;
using BelvoVex;
using Tools;

namespace Automation {
    public class NorviZaProjectExecutor : ProjectExecutor {
        /// <summary>
        /// Holds the same client as the inherited m_client under its NorviZa-specific type.
        /// </summary>
        private readonly INorviZaProjectExecutorClient m_norviZaClient;

        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public NorviZaProjectExecutor(ProjectCommunicator communicator, INorviZaProjectExecutorClient norviZaClient) : base(communicator, norviZaClient) {
            if (norviZaClient == null)
                throw new ArgumentNullException("norviZaClient", "A client must be associated with every NorviZa project executor");
            m_norviZaClient = norviZaClient;
        }

        override public String Type {
            get { return s_resources.NorviZaProjectType; }
        }

        override public String MessageOpeningTag {
            get { return "<NorviZaProject>"; }
        }

        override public void OnProjectCompleted(Boolean wasSuccessful) {
            base.OnProjectCompleted(wasSuccessful);
            logMessage(string.Format("The {0} project was completed", Type));
        }

        override protected FilePath getPathToSchema() {
            return new FilePath(ResourceDirectories.ResourcesDir, "NorviZaProjectAssignment.xsd");
        }

        override protected void startNewProject(XmlDocument assignment, Socket client) {
            if (assignment == null)
                return;

            try {
                // Parsed before the busy check, so an invalid document is logged even when another
                // project is running.
                NorviZaProjectAssignment norviZaProject = new NorviZaProjectAssignment(assignment);
                if (m_client.IsProjectDefined) {
                    // The request is dropped after the warning and is not retried.
                    MessageBox.Show(string.Format(s_resources.ProjectCannotBeStartedBecauseAnotherIsExecuting, Type),
                       s_resources.ProjectCannotBeStartedBecauseAnotherIsExecutingTitle,
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Patient name and ID come straight from the XML on this path; no title splitting
                // takes place.
                m_norviZaClient.PerformNorviZaProject(norviZaProject);
            }
            catch (Exception e) {
                // Logged, not rethrown, so ProjectCommunicator's error dialog does not appear for
                // these failures.
                logError(string.Format("A {0} project could not be started due to the following error:  {1}", Type, e.Message), e);
            }
        }
    }
}
