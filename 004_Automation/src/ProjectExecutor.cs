/*
 * Base for all project executors: it takes the assignment text cut from a socket message,
 * optionally strips a prefix and suffix, parses and schema-validates it as XML, and passes the
 * document to the subclass's startNewProject. Subclasses supply the opening tag, type name, schema
 * path and start logic; the closing tag is derived from the opening one. Logging goes through the
 * owning ProjectCommunicator, and sendMessage writes a framed, zero-terminated reply to a socket
 * and then shuts it down.
 */
namespace Automation { 
using Microsoft.Win32;
using SO.Resources;
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Tools;
using DalroTec;
using BelvoVex;
using SO_Text;
using System.Threading;
using System.Xml.Xsl;


    public abstract class ProjectExecutor {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        protected static Logger log = Logger.GetLogger("Automation");

        /// <summary>
        /// The owner that receives all logMessage and logError output.
        /// </summary>
        private readonly ProjectCommunicator Communicator;
        /// <summary>
        /// The client every subclass consults through IsProjectDefined before starting a project.
        /// </summary>
        protected readonly IProjectExecutorClient m_client;

        public ProjectExecutor(ProjectCommunicator communicator, IProjectExecutorClient client) {
            if (communicator == null) {
                throw new ArgumentNullException("communicator", "A project communicator must be associated with every project executor");
            }
            if (client == null) {
                throw new ArgumentNullException("client", "A client must be associated with every project executor");

            }
            this.Communicator = communicator;
            this.m_client = client;
        }
        abstract public String Type { get; }
        abstract public String MessageOpeningTag { get; }

        public String MessageClosingTag {
            // Inserts a slash after the angle bracket: "<DentalProject>" becomes
            // "</DentalProject>".
            get { return MessageOpeningTag.Insert(1, "/"); }
        }
        /// <summary>
        /// Compared exactly against args[1] by CliCommandDeterminator.
        /// </summary>
        public static String BeginStandbyCommandLineArgument
        {
            get { return "-beginstandby"; }
        }
        public static String DisableOpeningFromStandbyCommandLineArgument
        {
            get { return "-disableopening"; }
        }

        virtual public Encoding OutgoingMessageEncoding {
            // A new UnicodeEncoding on each read; sendMessage writes its byte order mark before
            // the body.
            get { return new UnicodeEncoding(); }
        }

        /// <summary>
        /// When true, interpretAssignment rethrows failures so ProjectCommunicator shows them in a
        /// dialog; when false they are only logged.
        /// </summary>
        virtual public Boolean IsToPresentProjectExecutionErrorMessagesToUser { get { return true; } }

        virtual public void FulfillAssignment(String assignmentDescription, Socket client, HandledEventArgs e) {
            if (assignmentDescription == null) {
                return;
            }

            logMessage(string.Format("Received the following {0} executor message:  {1}", Type, assignmentDescription));

            // Skipped unless a subclass overrides getProjectPrefix. The text must start with the
            // prefix or the assignment is silently ignored; with prefix "[" and suffix "]", "[x]"
            // gives start 0 and end 2, so Substring(1, 1) keeps "x".
            if (getProjectPrefix() != null) {
                Int32 projectPrefixIndex = assignmentDescription.IndexOf(getProjectPrefix());
                if (projectPrefixIndex != 0) {
                    return;
                }

                Int32 endIndex = assignmentDescription.Length;

                if (getProjectSuffix() != null) {
                    endIndex = assignmentDescription.IndexOf(getProjectSuffix());
                }

                assignmentDescription = assignmentDescription.Substring(projectPrefixIndex + getProjectPrefix().Length, endIndex - getProjectPrefix().Length - projectPrefixIndex);
            }

            XmlDocument assignment = interpretAssignment(assignmentDescription);

            // Null only when interpretation failed and this executor logs instead of throwing.
            if (assignment == null) {
                return;
            }

            startNewProject(assignment, client);

            // Handled is set only after startNewProject returns; every earlier return leaves it
            // false.
            if (e != null) {
                e.Handled = true;
            }
        }

        virtual public void OnProjectCompleted(Boolean wasSuccessful) {
            log.Debug("ProjectExecutor::OnProjectCompleted() wasSuccessful: {0}", wasSuccessful ? "true" : "false");
            SystemInfo.LogMemoryStatus();
        }

        abstract protected FilePath getPathToSchema();

        protected void logMessage(String messageToLog) {
            if (Communicator != null) {
                Communicator.LogMessage(messageToLog);
            }
        }

        protected void logError(String errorMessageToLog, Exception e) {
            if (Communicator != null) {
                Communicator.LogError(errorMessageToLog, e);
            }
        }

        virtual protected String getProjectPrefix() {
            return null;
        }

        virtual protected String getProjectSuffix() {
            return null;
        }

        /// <summary>
        /// Called with the parsed and validated document and the socket the message arrived on.
        /// </summary>
        abstract protected void startNewProject(XmlDocument assignment, Socket client);

        protected XmlDocument interpretAssignment(String projectDefinition) {
            XmlDocument assignment = null;

            try {

                assignment = new XmlDocument();
                assignment.LoadXml(projectDefinition);
                FilePath pathToSchema = getPathToSchema();
                if (null != pathToSchema) {
                    assignment.Schemas.Add(null, pathToSchema.Path);
                }

                ValidationEventHandler eventHandler = new ValidationEventHandler(onDocumentInvalid);

                // Warnings and errors go to onDocumentInvalid, which logs the former and throws on
                // the latter.
                assignment.Validate(eventHandler);
            }
            catch (XmlSchemaException e) {
                String errorMessage = string.Format(s_resources.ProjectInterpretationXmlSchemaError, Type, e.LineNumber, e.LinePosition, e.Message);
                if (IsToPresentProjectExecutionErrorMessagesToUser) {
                    throw new Exception(errorMessage, e);
                } else {
                    logError(errorMessage, e);
                    return null;
                }
            }
            catch (Exception e) {
                String errorMessage = string.Format(s_resources.ProjectInterpretationError, Type, e.Message);
                if (IsToPresentProjectExecutionErrorMessagesToUser) {
                    throw new Exception(errorMessage, e);
                } else {
                    logError(errorMessage, e);
                    return null;
                }
            }

            return assignment;
        }
        protected void sendMessage(String messageToSend, Socket client) {
            if (messageToSend == null || client == null) {
                return;
            }

            try {
                // sleeping just a little bit so the messages that get sent don't end up getting mushed together in 
                // larger chunks by the OS if they are sent too quickly one after another.
                Thread.Sleep(2);

                // The reply is framed with this executor's own tags, the same form
                // ProjectCommunicator expects for incoming messages.
                String messageBody = MessageOpeningTag + messageToSend + MessageClosingTag;

                // Bytes sent are the encoding preamble, the body, then one zero byte as
                // terminator.
                SO_ByteArray messageBytes = new SO_ByteArray(OutgoingMessageEncoding.GetPreamble());
                messageBytes.Add(OutgoingMessageEncoding.GetBytes(messageBody));
                messageBytes.Add((Byte)0);
                client.Send(messageBytes.ToBytes());
                logMessage(String.Format("Sent the following message to the client: {0}", messageBody));
            }
            catch (Exception e) {
                logError(String.Format("The following error occurred when attempting to send the message \"{0}\" to the client: {1}", messageToSend, e.Message), e);
            }
            // Runs after a successful send or a logged failure, so each call ends the connection
            // in both directions.
            client.Shutdown(SocketShutdown.Both);
        }

        /// <summary>
        /// A warning only adds a log line and validation continues; an error throws and aborts
        /// Validate.
        /// </summary>
        private void onDocumentInvalid(Object sender, ValidationEventArgs e) {
            switch (e.Severity) {
                case XmlSeverityType.Warning:
                    logMessage(string.Format("The following warning was produced when interpreting a {0} project:  {1}", Type, e.Message));
                    break;
                case XmlSeverityType.Error:
                    throw new XmlException(e.Message);
            }
        }
    }
}
