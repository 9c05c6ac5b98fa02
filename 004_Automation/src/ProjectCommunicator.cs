/*
 * Listens on a socket, picks a project executor for each message by its outer tags, cuts out the
 * assignment body and hands it over. It also forwards executor log output to the automation client
 * and routes completion notices to the executor chosen for the last accepted message. A busy flag
 * makes it drop a message that arrives while an earlier one is still being parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using System.ComponentModel;
using SO.Resources;

using JalviRa;
using SO.SocketCommunication;
using Tools;

namespace Automation {
    public class ProjectCommunicator : ISocketListenerClient, ISocketCommunicationClient, IDisposable {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        private SocketCommunicator m_listener;
        /// <summary>
        /// Set while a message is matched and its body extracted, and until an error from those
        /// steps is reported.
        /// </summary>
        private Boolean m_isProcessingMessage;
        /// <summary>
        /// Executor of the last accepted message; null after a message matches no executor, which
        /// makes OnProjectCompleted do nothing.
        /// </summary>
        private ProjectExecutor m_executor;

        protected readonly IAutomationClient m_client;
        protected static Logger log = Logger.GetLogger("Automation");

        public ProjectCommunicator(String ipAddress, Int32 portNo, IAutomationClient client) {
            if (client == null) {
                throw new ArgumentNullException("client", "A client must be associated with every project communicator");
            }

            m_client = client;
            m_isProcessingMessage = false;
            m_listener = new SocketCommunicator(ipAddress, portNo, this);
            m_executor = new DentalProjectExecutor(this, m_client);  // Simply to make sure this field is not null if we receive an error before choosing the appropriate executor
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IDisposable reference; listening
        /// stops before the listener is released.
        /// </summary>
        void IDisposable.Dispose() {
            this.Stop();
            m_listener?.Dispose();
            m_listener = null;
        }

        public virtual void Start() {
            if (m_listener.IsListening)
                return;

            startListening();
        }

        public virtual void Stop() {
            if (!m_listener.IsListening)
                return;

            // A failure to stop is logged, not rethrown, so Dispose still goes on to release the
            // listener.
            try {
                m_listener.StopListening();
            }
            catch (Exception e) {
                this.LogError(String.Format("The following error occurred when closing the project transferor: {0}", e.Message), e);
            }
        }

        public Boolean IsListening {
            get { return m_listener?.IsListening ?? false; }
        }

        virtual public void OnClientMessage(String messageReceived, Socket client) {
            if (messageReceived == null)
                return;

            log.Debug("ProjectCommunicator::OnClientMessage() message received: [{0}]", messageReceived);

            // Messages are not queued: one arriving while the flag is set is logged and dropped.
            if (m_isProcessingMessage) {
                this.LogMessage(String.Format("The following message was ignored because the project communicator was busy processing an earlier message: \"{0}\"", messageReceived));
                return;
            }

            try {
                m_isProcessingMessage = true;
                this.LogMessage(String.Format("Received the following message:  {0}", messageReceived));

                // Runs for every accepted message before its tags are examined; the result is not
                // checked.
                m_client.RestoreFromStandBy();

                m_executor = chooseExecutorFromMessage(messageReceived);

                // No executor's tags enclose the message, so it is dropped with no error reported.
                if (m_executor == null) {
                    m_isProcessingMessage = false;
                    return;
                }

                // The body lies between the first opening and first closing tag: for
                // "<DentalProject><A/></DentalProject>" the 15-character opening tag is at 0 and
                // the closing tag at 19, so Substring(15, 4) gives "<A/>".
                Int32 messageBodyStartIndex = messageReceived.IndexOf(m_executor.MessageOpeningTag);
                Int32 messageBodyEndIndex = messageReceived.IndexOf(m_executor.MessageClosingTag);
                String assignmentDescription = messageReceived.Substring(messageBodyStartIndex + m_executor.MessageOpeningTag.Length, messageBodyEndIndex - m_executor.MessageOpeningTag.Length - messageBodyStartIndex);

                // Cleared before the assignment runs, so the busy check covers only matching and
                // extraction, not the project start.
                m_isProcessingMessage = false;

                m_executor.FulfillAssignment(assignmentDescription, client, new HandledEventArgs(false));
            } catch (Exception e) {
                String errorMessage = String.Format(s_resources.ProjectExecutionErrorMessageBase, messageReceived);
                this.LogError(errorMessage + e.Message, e);
                // The dialog appears only for executors that present errors to the user;
                // interpretAssignment rethrows its failures in exactly that case, so they are
                // shown here.
                if (m_executor != null && m_executor.IsToPresentProjectExecutionErrorMessagesToUser)
                    MessageBox.Show($"{errorMessage}\n\n    {e.Message}", s_resources.ProjectExecutionErrorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            m_isProcessingMessage = false;
        }

        virtual public void LogMessage(String messageToLog) {
            m_client?.LogMessage(messageToLog);
        }

        virtual public void LogError(String errorMessageToLog, Exception e) {
            m_client?.LogError(errorMessageToLog, e);
        }

        virtual public void OnProjectCompleted(Boolean wasSuccessful) {
            m_executor?.OnProjectCompleted(wasSuccessful);
        }

        /// <summary>
        /// New executors are built for every message, so constructor side effects such as the
        /// folder executor's log line repeat each time.
        /// </summary>
        virtual protected ProjectExecutor[] getPossibleExecutors() {
            List<ProjectExecutor> executors = new List<ProjectExecutor>();

            executors.Add(new DentalProjectExecutor(this, m_client));
            executors.Add(new NorviZaProjectExecutor(this, m_client));
            executors.Add(new SelnoTiaProjectExecutor(this, m_client));
            executors.Add(new ProjectFolderProjectExecutor(this, m_client));

            return executors.ToArray();
        }

        private void startListening() {
            m_listener.StartListening();
        }

        private ProjectExecutor chooseExecutorFromMessage(String messageReceived) {
            if (messageReceived == null)
                return null;

            ProjectExecutor[] possibleExecutors = getPossibleExecutors();
            String messageBodyOpeningTag;
            String messageBodyClosingTag;
            foreach (ProjectExecutor executor in possibleExecutors) {
                messageBodyOpeningTag = executor.MessageOpeningTag;
                messageBodyClosingTag = executor.MessageClosingTag;
                // The first executor whose tags start and end the whole message wins; leading or
                // trailing whitespace makes every test fail.
                if (messageReceived.StartsWith(messageBodyOpeningTag) &&
                    messageReceived.EndsWith(messageBodyClosingTag)) {
                    return executor;
                }
            }

            return null;
        }
    }
}
