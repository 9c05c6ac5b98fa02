using System;
using System.Net.Sockets;

namespace JalviRa
{
    /// <summary>
    /// A client that receives log messages and errors from socket communication.
    /// </summary>
    public interface SocketCommunicationClient
    {
        void LogMessage(string messageToLog);
        /// <summary>
        /// Receives the failure text together with the exception that caused it.
        /// </summary>
        void LogError(string errorMessageToLog, Exception e);
    }
}
