using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Linq;
using System.Runtime.CompilerServices;


namespace SO.SocketCommunication
{
    /// <summary>
    /// Simple implementation for listening to a specified local end point in an asynchronous manner (to prevent the 
    /// blocking of the main application).
    /// A single SocketListener instance should be kept alive for the entire duration the app is executing (an attempt to
    /// dispose of it while it is still active, will allow it to terminate first).
    /// </summary>
    /// <remarks>
    /// This class was implemented using this tutorial as set of guidelines:
    /// https://msdn.microsoft.com/en-us/library/5w7b7x5f(v=vs.110).aspx
    /// </remarks>
    public sealed class SocketListener
        : IDisposable
    {
        #region --- CONSTRUCTORS ---

        public SocketListener(string IPAddress, int portNo, ISocketListenerClient client)
        {
            m_hasBeenDisposed = false;

            Initialize(IPAddress, portNo, client);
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
                if (m_allDone != null)
                {
                    m_allDone.Dispose();
                    m_allDone = null;
                }

                m_hasBeenDisposed = true;
            }
        }

        #endregion ==========> DISPOSE PATTERN <==========
        #region --- PUBLIC METHODS ---

        public void StartListeningThreaded()
        {
            if (IsListening)
            {
                return;
            }

            m_startRequested = true;
            // Set here, so a stop requested before the thread runs is kept.
            IsToKeepListening = true;

            Thread listenerThread = new Thread(StartListening)
            {
                Name = c_ThreadName,
                Priority = ThreadPriority.Highest,
            };

            listenerThread.Start();
        }


        private void StartListening()
        {
            /*
             * Reducing a signal's state means that it now becomes an unsignalled state, which in turn means that when we 
             * constantly call WaitOne (to determine the state) after starting this thread, we will then be blocked until 
             * the thread fully stops listening (as WaitOne only blocks when it is in an unsignalled state).
             */
            m_listentingStateValid.Reset();

            StartListeningLoop();
        }


        public IPEndPoint EndPoint { get; private set; }


        public void RequestStopListening()
        {
            IsToKeepListening = false;
            m_allDone.Set();
        }

        #endregion ==========> PUBLIC METHODS <==========
        #region --- PRIVATE VARIABLES ---

        private ISocketListenerClient m_client;
        private ManualResetEvent m_allDone;
        private volatile bool m_isToKeepListening;
        private bool m_isListening;
        private readonly ManualResetEvent m_listentingStateValid = new ManualResetEvent(false);

        private const string MessageClosingTag = "<EOF>";
        private const string c_ThreadName = "ListeningThread";
        private Encoding m_currentIncomingMessageEncoding;
        private readonly ConditionalWeakTable<Socket, Decoder> m_incomingMessageDecoders =
            new ConditionalWeakTable<Socket, Decoder>();

        private bool m_hasBeenDisposed;

        /// <remarks>
        /// Defining this variable (set to false) allows the calling thread to set and ignore errors that would be thrown 
        /// from the Listener thread while it is still initializing (i.e. before a call to StartListening is made).
        /// Calling the StartListeningThreaded method sets the variable to true, which basically means that any future 
        /// errors will need to be handled (and will not get suppressed).
        /// </remarks>
        private volatile bool m_startRequested;

        #endregion ==========> PRIVATE VARIABLES <==========
        #region --- PRIVATE PROPERTIES ---

        public bool IsToKeepListening
        {
            get
            {
                return m_isToKeepListening;
            }
            private set
            {
                m_isToKeepListening = value;
            }
        }


        public bool IsListening
        {
            get
            {
                if (!m_startRequested)
                {
                    return false;
                }

                try
                {
                    m_listentingStateValid.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                    m_listentingStateValid.Set();
                    return false;
                }

                return m_isListening;
            }
            private set
            {
                m_listentingStateValid.Reset();
                m_isListening = value;
                m_listentingStateValid.Set();
            }
        }
        #endregion ==========> PRIVATE PROPERTIES <==========
        #region --- PRIVATE METHODS ---

        private void Initialize(string ipAddress, int portNo, ISocketListenerClient client)
        {
            EndPoint = new IPEndPoint(IPAddress.Parse(ipAddress), portNo);

            if (client == null)
            {
                throw new ArgumentNullException("client", "A client must be associated with every SocketListener");
            }

            m_client = client;
            IsToKeepListening = false;
            m_allDone = new ManualResetEvent(false);

            m_currentIncomingMessageEncoding = null;
        }


        private void StartListeningLoop()
        {
            Socket localListener = new Socket(EndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                localListener.Bind(EndPoint);
                localListener.Listen(100);

                IsListening = true;

                bool isFirstLoop = true;
                do
                {
                    m_allDone.Reset();

                    if (isFirstLoop)
                    {
                        isFirstLoop = false;
                        m_client.LogMessage($"Waiting for a connection on port #{EndPoint.Port}...");
                    }

                    localListener.BeginAccept(new AsyncCallback(OnAccept), localListener);
                    // A stop that came before the Reset above is not waited for.
                    if (IsToKeepListening)
                        m_allDone.WaitOne();
                }
                while (IsToKeepListening);

                IsListening = false;
                m_startRequested = false;
            }
            catch (Exception ex)
            {
                IsListening = false;
                m_startRequested = false;

                m_client.LogError($"The following error was experienced when trying to listen to port #" +
                $"{EndPoint.Port}: {ex.Message}", ex);
            }
            finally
            {
                localListener.Close();
            }
        }


        /// <remarks>
        /// Roughly based on this tutorial: https://msdn.microsoft.com/en-us/library/fx6588te(v=vs.110).aspx
        /// </remarks>
        private void OnAccept(IAsyncResult asyncRes)
        {
            /*
             * To proceed now and allow another thread to do something...
             */
            m_allDone.Set();

            if (asyncRes == null)
            {
                return;
            }

            var listener = (Socket)asyncRes.AsyncState;

            /*
             * This is the equivalent of Accept, except that it does so in an asynchronous manner, which means that no 
             * action to this method will complete (and OnAccept will not be called) until another thread makes a call to 
             * Connect to the port that this app is listenning to.
             */
            Socket actedClient;
            try
            {
                actedClient = listener.EndAccept(asyncRes);
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            var newState = new ClientMessage { WorkSocket = actedClient };

            /*
             * Note that we actually did not instantiate Buffer and TextBuilder in the instance above, but who cares, 
             * because it is automatically instantiated with an initializer (change doesn't really matter to code use)!
             */
            actedClient.BeginReceive(newState.Buffer, 0, 8192, SocketFlags.None, new AsyncCallback(OnDataReceived),
                newState);
        }


        private void OnDataReceived(IAsyncResult asyncRes)
        {
            if (asyncRes == null)
            {
                return;
            }

            string messageReceived = String.Empty;

            /*
             * We get back the object/state we originally passed to the BeginReceive.
             * The AsyncState gives us access to the Socket and the message buffer.
             */
            var recMessage = (ClientMessage)asyncRes.AsyncState;
            var actedClient = recMessage.WorkSocket;

            /*
             * Calling async read does not necessarily mean we will have chunked up all of the data that needs
             * to be processed. We need to keep a lit of how many bytes were processed and we should continue
             * processing until there are none left.
             */
            int bytesRead;
            try
            {
                bytesRead = actedClient.EndReceive(asyncRes);
            }
            catch (SocketException)
            {
                actedClient.Close();
                return;
            }

            if (bytesRead > 0)
            {
                /*
                 * If this is the first set of bytes processed, we need to move past the encoding preamble (if any)
                 * of the incoming message.
                 */
                int startIndex = 0;
                Decoder messageDecoder;
                if (!m_incomingMessageDecoders.TryGetValue(actedClient, out messageDecoder))
                {
                    Encoding messageEncoding = CheckForRecognizedPreamble(recMessage.Buffer);

                    if (messageEncoding == null)
                    {
                        /*
                         * Unless we know beyond doubt what encoding we should work with, we always assume Unicode UTF-8.
                         */
                        messageEncoding = Encoding.UTF8;
                    }
                    else
                    {
                        /*
                         * Otherwise, we may want to start writing after the file preamble (which contains no text, only
                         * encoding indication)...
                         */
                        startIndex += messageEncoding.GetPreamble().Length;
                    }

                    messageDecoder = messageEncoding.GetDecoder();
                    m_incomingMessageDecoders.Add(actedClient, messageDecoder);
                }

                char[] decodedChars = new char[messageDecoder.GetCharCount(recMessage.Buffer, startIndex,
                    bytesRead - startIndex)];
                int decodedCount = messageDecoder.GetChars(recMessage.Buffer, startIndex, bytesRead - startIndex,
                    decodedChars, 0);
                recMessage.TextBuilder.Append(decodedChars, 0, decodedCount);

                /*
                 * Only the text from where a closing tag can start is taken: the earlier text held none.
                 */
                int searchStart = Math.Max(0, recMessage.TextBuilder.Length - decodedCount - MessageClosingTag.Length + 1);
                messageReceived = recMessage.TextBuilder.ToString(searchStart, recMessage.TextBuilder.Length - searchStart);

                /*
                 * We now need to check if all of the bytes to be sent have been sent, as indicated by the closing tag 
                 * (<EOF>) that is specified in the MessageClosingTag parameter.
                 */
                int messageClosingTagIndex = messageReceived.IndexOf(MessageClosingTag);
                if (messageClosingTagIndex > -1)
                {
                    m_incomingMessageDecoders.Remove(actedClient);

                    string actualMessage = recMessage.TextBuilder.ToString(0, searchStart + messageClosingTagIndex);

                    /*
                     * It is up to the client to call disconnect on actedClient once the entire 
                     * message sent over the socket is processed...
                     */
                    m_client.OnClientMessage(actualMessage, actedClient);
                }
                else
                {
                    /*
                     * STILL unfinished reading (i.e. haven't found closing tag <EOF>).
                     * We need to keep this connection open in order to read more data, hence why continuation of read is 
                     * requested, i.e. we call BeginRead once again.
                     */
                    actedClient.BeginReceive(recMessage.Buffer, 0, 8192, SocketFlags.None, 
                        new AsyncCallback(OnDataReceived), recMessage);
                }
            }
        }


        private static Encoding CheckForRecognizedPreamble(byte[] bytesToCheck)
        {
            if (bytesToCheck == null)
            {
                return null;
            }

            List <Encoding> encodingsToCheck = new List <Encoding>{ Encoding.UTF7, Encoding.UTF8, Encoding.Unicode,
                Encoding.BigEndianUnicode, Encoding.UTF32 };
            /*
             * As per the "List<T>.Find Method (Predicate<T>)":
             * "Searches for an element that matches the conditions defined by the specified predicate, and returns the
             * first occurrence within the entire List<T>."
             */
            var recognizedEncoding = encodingsToCheck.Find((x) =>
            {
                byte[] encodingPreamble = x.GetPreamble();
                return encodingPreamble.Length > 0 &&
                    bytesToCheck.Take(encodingPreamble.Length).SequenceEqual(encodingPreamble);
            });

            return recognizedEncoding;
        }

        #endregion ==========> PRIVATE METHODS <==========
    }
}
