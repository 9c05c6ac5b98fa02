using System;
using System.Net.Sockets;

namespace JalviRa
{
    /// <summary>
    /// A client of a SocketListener.
    /// </summary>
    public interface SocketListenerClient : SocketCommunicationClient
    {
        /// <summary>
        /// Called once per complete message, with the socket it came from.
        /// </summary>
        void OnClientMessage(String messageReceived, Socket client);
    }
}
