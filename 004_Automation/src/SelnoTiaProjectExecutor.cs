/*
 * Handles "<SelnoTiaProject>" messages: after the base class validates the XML against
 * SelnoTiaProjectAssignment.xsd, startNewProject builds a SelnoTiaProjectAssignment and passes it
 * to the SelnoTia client unless a project is already defined.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using SO.Resources;
using BelvoVex;
using Tools;

namespace Automation {
    public class SelnoTiaProjectExecutor : ProjectExecutor {
        /// <summary>
        /// Same object as the inherited m_client, typed so PerformSelnoTiaProject can be called.
        /// </summary>
        private readonly ISelnoTiaProjectExecutorClient m_selnoTiaClient;

        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public SelnoTiaProjectExecutor(ProjectCommunicator communicator, ISelnoTiaProjectExecutorClient selnoTiaClient) : base(communicator, selnoTiaClient) {
            if (selnoTiaClient == null) {
                throw new ArgumentNullException("selnoTiaClient", "A client must be associated with every selnotia project executor");
            }
            m_selnoTiaClient = selnoTiaClient;
        }

        override public String Type {
            get { return s_resources.SelnoTiaProjectType; }
        }

        override public String MessageOpeningTag {
            get { return "<SelnoTiaProject>"; }
        }

        override public void OnProjectCompleted(Boolean wasSuccessful) {
            // Traces entry, then the base adds a debug line and memory status before the
            // completion message is logged.
            log.Trace("SelnoTiaProjectExecutor::OnProjectCompleted");
            base.OnProjectCompleted(wasSuccessful);
            logMessage(string.Format("The {0} project was completed", Type));
        }

        override protected FilePath getPathToSchema() {
            // Looked up in the resources directory each time an assignment is interpreted.
            return new FilePath(ResourceDirectories.ResourcesDir, "SelnoTiaProjectAssignment.xsd");
        }

        override protected void startNewProject(XmlDocument assignment, Socket client) {
            if (assignment == null) {
                return;
            }

            try {
                // Parsed before the busy check, so a bad document is reported even while another
                // project runs.
                SelnoTiaProjectAssignment selnoTiaProject = new SelnoTiaProjectAssignment(assignment);

                if (m_client.IsProjectDefined) {
                    // The user is warned and the request is dropped.
                    MessageBox.Show(string.Format(s_resources.ProjectCannotBeStartedBecauseAnotherIsExecuting, Type),
                                       s_resources.ProjectCannotBeStartedBecauseAnotherIsExecutingTitle,
                                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                m_selnoTiaClient.PerformSelnoTiaProject(selnoTiaProject);
            }
            catch (Exception e) {
                // Exceptions stop here and are logged, so ProjectCommunicator's error dialog is
                // not shown for them.
                logError(String.Format("A {0} project could not be started due to the following error:  {1}", Type, e.Message), e);
            }
        }
    }
}
