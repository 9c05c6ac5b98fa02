/*
 * Holds one connection's receive state: a socket, a byte buffer and a StringBuilder, all set only
 * at initialization.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace SO.SocketCommunication
{
    internal sealed class ClientMessage
    {
        public const int MaximumSize = 8192;

        public Socket WorkSocket
        {
            get; init;
        }

        public byte[] Buffer
        {
            get; init;
        }

        public StringBuilder TextBuilder
        {
            get; init;
        }

        public ClientMessage()
        {
            WorkSocket = null;
            // By default the buffer holds MaximumSize (8192) bytes, though an object initializer
            // can replace it.
            Buffer = new byte[MaximumSize];
            TextBuilder = new StringBuilder();
        }
    }
}
