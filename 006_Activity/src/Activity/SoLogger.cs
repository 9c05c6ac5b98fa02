/*
 * Passes the socket-communication client's log calls to the application's "Socket" logger:
 * messages at Info level, and errors with their exception at Error level.
 */
using SO.Logging;
using System;
using SO.SocketCommunication;

namespace Activity
{
    internal sealed class soLogger : ISocketCommunicationClient
    {
        private static soLogger ourInstance = null;
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static soLogger Current
        {
            get
            {
                if (ourInstance == null)
                    ourInstance = new soLogger();

                return ourInstance;
            }
        }
        private static readonly Logger log = Logger.GetLogger("Socket");

        public void LogMessage(string messageToLog)
        {
            log.Info(messageToLog);
        }

        public void LogError(string errorMessageToLog, Exception e)
        {
            log.Error(errorMessageToLog, e);
        }
    }
}
