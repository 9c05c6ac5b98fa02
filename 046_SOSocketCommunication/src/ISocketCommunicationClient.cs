/*
 * Declares logging callbacks for plain messages and for errors with exceptions.
 */
using System;

namespace SO.SocketCommunication
{
    public interface ISocketCommunicationClient
    {
        void LogMessage(string messageToLog);

        void LogError(string errorMessageToLog, Exception e);
    }

}
