using System;
using System.Net.Sockets;
using System.Text;

using DalroTec;

namespace JalviRa
{
    /// <summary>
    /// A message received by the server by a client.
    /// </summary>
    public class ClientMessage
    {
        /// <summary>
        /// Fixed size of the receive buffer allocated for each message; one read can fill at most
        /// this many bytes.
        /// </summary>
        public const int MaximumSize = 8192;
        public Socket WorkSocket;
        public byte[] Buffer;
        public StringBuilder TextBuilder;

        public ClientMessage()
        {
            // Starts unbound; the socket of the sending client is assigned after construction.
            WorkSocket = null;
            Buffer = new Byte[MaximumSize];
            TextBuilder = new StringBuilder();
        }
    }
}
