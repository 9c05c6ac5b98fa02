/*
 * Sends one text message per TCP connection: the encoding's preamble goes in front and the closing
 * tag is appended. The bytes are then connected and sent with the asynchronous socket calls while
 * the calling thread blocks on a ManualResetEvent until each callback signals. Errors from
 * connecting or sending go to the optional logging client and never reach the caller. After a send
 * completes, OnSent shuts down the sending side and closes the socket, so the receiver sees the
 * end of the stream. Every call therefore ends its connection, including a socket the caller
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;


namespace SO.SocketCommunication
{
    /// <summary>
    /// Simple implementation for sending a message to a specified remote end point in an asynchronous manner (to prevent 
    /// blocking of the main application).
    /// A single SocketSender instance should be kept alive for the entire duration the app is executing (an attempt to
    /// dispose of it while it is still active, will allow it to terminate first).
    /// Multiple SocketSenders can also be used to send messages to multiple clients end points simul.
    /// </summary>
    /// <remarks>
    /// This class was implemented using this tutorial as set of guidelines:
    /// http://www.dreamincode.net/forums/topic/259512-asynchronous-sockets-programming-in-csharp-vb/
    /// </remarks>
    public sealed class SocketSender
        : IDisposable
    {
        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Constructor which only sets the ISocketCommunicationClient that logging messages should be sent to in-case of 
        /// errors experienced while connecting to AND, or sending a message over the socket.
        /// </summary>
        /// <param name="socketCommunicationClient">If not null, this client parameter will get logging messages experienced
        /// when trying to send AND/OR connect to a client (via sockets).</param>
        public SocketSender(ISocketCommunicationClient socketCommunicationClient)
        {
            m_client = socketCommunicationClient;
            m_connectDone = new ManualResetEvent(false);
            // Both events start unsignalled and are reset before each use, so this one pair serves
            // every send the instance makes.
            m_sendDone = new ManualResetEvent(false);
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
            if (m_hasBeenDisposed)
            {
                return;
            }

            if (isToDisposeOfManagedResources)
            {
                if (m_connectDone != null)
                {
                    m_connectDone.Dispose();
                    m_connectDone = null;
                }

                if (m_sendDone != null)
                {
                    m_sendDone.Dispose();
                    m_sendDone = null;
                }

                m_hasBeenDisposed = false;
            }
        }

        #endregion ==========> DISPOSE PATTERN <==========
        #region --- PUBLIC METHODS ---

        /// <param name="recipient">The remote IP address and port number to connect with before sending the
        /// messageToSend parameter.</param>
        public void Send(EndPoint recipient, string messageToSend, Encoding encodingToUse)
        {
            // Passing no socket makes SendMessage create and connect a new one.
            SendMessage(recipient, null, messageToSend, encodingToUse);
        }


        public void Send(Socket client, string messageToSend, Encoding encodingToUse)
        {
            if (client == null)
            {
                // A null socket sends nothing and logs nothing.
                return;
            }

            // RemoteEndPoint is used for connecting only when the socket is not already connected;
            // otherwise it only appears in error messages.
            SendMessage(client.RemoteEndPoint, client, messageToSend, encodingToUse);
        }

        #endregion ==========> PUBLIC METHODS <==========
        #region --- PRIVATE VARIABLES ---

        private readonly ISocketCommunicationClient m_client;
        private ManualResetEvent m_connectDone;
        private ManualResetEvent m_sendDone;

        private const string MessageClosingTag = "<EOF>";

        private bool m_hasBeenDisposed;

        #endregion ==========> PRIVATE VARIABLES <==========
        #region --- PRIVATE METHODS ---

        private void SendMessage(EndPoint recipient, Socket client, string messageToSend, Encoding encodingToUse)
        {
            // A null message or encoding returns silently without logging, as does an empty
            // message below.
            if (messageToSend == null || encodingToUse == null)
            {
                return;
            }

            /*
             * If the message to send is a blank string
             */
            if (messageToSend.Length < 1)
            {
                return;
            }

            // The preamble goes first so the listener can detect the encoding: with Encoding.UTF8
            // and "hi" this gives its 3 preamble bytes plus 7 for "hi<EOF>", 10 bytes in all.
            var allBytesToSend = encodingToUse.GetPreamble().ToList();
            allBytesToSend.AddRange(encodingToUse.GetBytes(messageToSend + MessageClosingTag));

            SendMessage(recipient, client, allBytesToSend.ToArray(), 0, allBytesToSend.Count);
        }


        private void SendMessage(EndPoint recipient, Socket client, byte[] bytesToSend, int offset, int numBytesToSend)
        {
            if (recipient == null || bytesToSend == null || numBytesToSend < 1)
            {
                return;
            }

            if (client == null)
            {
                // A socket created here is closed by OnSent once the send completes or fails.
                client = new Socket(recipient.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            }

            /*
             * Connect needs to be asynchronous in order to properly function in a communication API environment (the task 
             * processes indiv messages sent from multiple clients).
             * This is where we specify what instance of socket (i.e. client) should connect to the recipient (end point), 
             * along with what function it should use to respond to that connection (OnConnect in this case)...
             */
            try
            {
                // A socket that is already connected goes straight to sending.
                if (!client.Connected)
                {
                    m_connectDone.Reset();
                    client.BeginConnect(recipient, new AsyncCallback(OnConnect), client);
                    // Blocks until OnConnect runs; OnConnect sets the event whether or not the
                    // connect succeeded, so a failed connect shows up as an error from the send
                    // below instead of here.
                    m_connectDone.WaitOne();
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by BeginConnect itself land here, and the send is still
                // attempted afterwards.
                if (m_client != null)
                {
                    m_client.LogError($"The following error was experienced while trying to establish a connection to " +
                    $"send a message to the client \"{recipient.ToString()}\": {ex.Message}", ex);
                }
            }


            try
            {
                m_sendDone.Reset();
                client.BeginSend(bytesToSend, offset, numBytesToSend, SocketFlags.None, new AsyncCallback(OnSent), client);
                // Blocks until OnSent signals, so Send returns only after EndSend has finished,
                // successfully or not.
                m_sendDone.WaitOne();
            }
            catch (Exception ex)
            {
                if (m_client != null)
                {
                    m_client.LogError($"The following error was experienced when data was sent to the client " +
                    $"\"{recipient.ToString()}\": {ex.Message}", ex);
                }
            }
        }


        private void OnConnect(IAsyncResult asyncRes)
        {
            // EndConnect completes the pending connect and rethrows its failure; both paths set
            // m_connectDone, so SendMessage is released either way.
            try
            {
                /*
                 * Unless we make this call, the operation will not complete successfully?
                 */
                ((Socket)asyncRes.AsyncState).EndConnect(asyncRes);

                /*
                 * We let the calling thread/task know that the connection is now open (complete), so they can move forward 
                 * by setting the signalled state of this ManualResetEvent to true
                 */
                m_connectDone.Set();
            }
            catch (Exception)
            {
                /*
                 * If an exception is returned from the receiving end, we merely ignore it and release the waiting thread,
                 * which will then report any resulting send error to the logging client (if any)...
                 */
                m_connectDone.Set();
            }
        }


        private void OnSent(IAsyncResult asyncRes)
        {
            /*
             * Retrieving the socket (referred to as an async state) that is acting as the client to send the data
             */
            var client = (Socket)asyncRes.AsyncState;
            int bytesSent;
            try
            {
                // EndSend throws if the send failed; in that case the waiter is released and the
                // socket is closed without a shutdown.
                bytesSent = client.EndSend(asyncRes);
            }
            catch (Exception)
            {
                m_sendDone.Set();
                client.Close();
                return;
            }

            /*
             * We let the calling thread/task know that the message has now been sent, so they can move forward by 
             * setting the signalled state of this ManualResetEvent to true
             */
            m_sendDone.Set();

            /*
             * We need to Shutdown the socket (closing it) after the message has been sent in order for the client
             * to receive it, i.e. we can't just send a message and keep the communication channel open (otherwise we
             * won't know which bytes recived by the listener is meant for us, and which are for a different client)?
             */
            client.Shutdown(SocketShutdown.Send);
            // Close follows Shutdown so the socket's resources are released once the end-of-stream
            // signal has been queued.
            client.Close();
        }

        #endregion ==========> PRIVATE METHODS <==========
    }
}
