/*
 * Adds to the logging callbacks one that takes received text and the client socket.
 */
using System.Net.Sockets;

namespace SO.SocketCommunication
{
    public interface ISocketListenerClient : ISocketCommunicationClient
    {
        void OnClientMessage(string messageReceived, Socket client);
    }
}
