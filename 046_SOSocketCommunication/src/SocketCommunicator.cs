/*
 * Pairs a SocketListener bound to the given address and port with a SocketSender, handing the same
 * client object to both, and owns both for disposal. Listening runs on the listener's own thread,
 * so StartListening returns at once. StopListening only asks the loop to stop, and the loop ends
 * on its next pass.
 */
using System;
using System.Net.Sockets;


namespace SO.SocketCommunication
{
    /// <summary>
    /// Instances of this class can be used to send messages to a client (with an IP address and port number), and to listen
    /// for client messages (with a corresponding IP/port address)
    /// </summary>
    public sealed class SocketCommunicator
        : IDisposable
    {
        #region --- CONSTRUCTORS ---

        public SocketCommunicator(string ipAddress, int portNo, ISocketListenerClient client)
        {
            // The listener parses the address and checks the client first, so a malformed address
            // or a null client throws here, before the sender is created.
            m_listener = new SocketListener(ipAddress, portNo, client);
            m_sender = new SocketSender(client);
        }

        #endregion ==========> CONSTRUCTORS <==========
        #region --- DISPOSE PATTERN ---

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        private void Dispose(bool isToDisposeOfManagedResources)
        {
            // Repeated Dispose calls return here, and the nulled fields keep each inner object
            // from being disposed twice.
            if (m_disposed)
            {
                return;
            }

            if (isToDisposeOfManagedResources)
            {
                if (m_listener != null)
                {
                    m_listener.Dispose();
                    m_listener = null;
                }

                if (m_sender != null)
                {
                    m_sender.Dispose();
                    m_sender = null;
                }

                m_disposed = true;
            }
        }

        #endregion ==========> DISPOSE PATTERN <==========
        #region --- PUBLIC METHODS ---

        public void StartListening()
        {
            m_listener.StartListeningThreaded();
        }


        public void StopListening()
        {
            m_listener.RequestStopListening();
        }


        public bool IsListening { get { return m_listener.IsListening; } }

        #endregion ==========> PUBLIC METHODS <==========
        #region --- PRIVATE VARIABLES ---

        private SocketListener m_listener;
        private SocketSender m_sender;

        private bool m_disposed;

        #endregion ==========> PRIVATE VARIABLES <==========
    }
}
