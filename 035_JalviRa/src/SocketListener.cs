using System;
using SO.SocketCommunication;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SO_Text;


namespace JalviRa
{
   /// <summary>
   /// Sets up a socket so it can receive messages.
   /// </summary>
   public class SocketListener : IDisposable
   {
      /// <summary>
      /// Initializes the object.
      /// </summary>
      /// <param name="ipAddress">The IP address on which the application is to run.</param>
      /// <param name="portNo">The port number to be used for listening.</param>
      /// <param name="client">The client (object) associated with this SocketListener. It is used for various callbacks to receive commands, send back results, etc. CANNOT be null.</param>
      public SocketListener(string ipAddress, int portNo, ISocketListenerClient client)
      {
         myHasBeenDisposed = false;
         initialize(ipAddress, portNo, client);
      } // end of constructor

      /// <summary>
      /// Cleans up the object; calls the protected virtual Dispose(bool) function.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);      // tell the GC that we don't need to call the finalizer.
      } // end of Dispose()

      /// <summary>
      /// Overloaded function that actually does the cleanup.
      /// </summary>
      /// <param name="isToDisposeOfManagedResources">When true, the managed resources are disposed of as well.</param>
      protected virtual void Dispose(bool isToDisposeOfManagedResources)
      {
         // check to see whether or not this object has already been disposed of.
         if(myHasBeenDisposed == true)
            return;

         // the garbage collector can call Dispose() since all the contained objects are still valid. Dispose of all the resources, including the other managed objects.
         if(isToDisposeOfManagedResources == true)
         {
            if(myListeningThread != null)
               StopListeningBlocking();

            if(myAllDone != null)
            {
               myAllDone.Dispose();
               myAllDone = null;
            }

            myHasBeenDisposed = true;
         }
      } // end of Dispose()

      /// <summary>
      /// The Endpoint on which the listener is operating.
      /// </summary>
      public IPEndPoint EndPoint
      {
         get { return myEndPoint; }
      } // end of EndPoint get accessor

      public bool IsToKeepListening
      {
         get { return myIsToKeepListening; }
         private set { myIsToKeepListening = value; }
      }

      /// <summary>
      /// Tells whether or not the socket is currently listening.
      /// </summary>
      public bool IsListening
      {
         get
         {
            // cannot be listening if it wasn't requested.
            if(myStartRequested == false)
               return false;

            try
            {
               myListentingStateValid.WaitOne();
            }
            catch(AbandonedMutexException)
            {
               myListentingStateValid.Set();
               return false;
            }

            return myIsListening;
         }
         private set
         {
            myListentingStateValid.Reset();
            myIsListening = value;
            myListentingStateValid.Set();
         }
      } // end of IsListening property (thread safe)
      protected ManualResetEvent myListentingStateValid = new ManualResetEvent(false);

      /// <summary>
      /// Completes any last-minute initialization, then starts listening in the form of a thread; returns as soon as the thread is spawned instead of blocking.
      /// </summary>
      public void StartListeningThreaded()
      {
         // ignore if already listening.
         if(IsListening) return;

         // flag that we're starting; a stop requested before the thread runs is kept.
         myStartRequested = true;
         IsToKeepListening = true;

         // make a thread to handle listening so we can return from this function. And start it.
         myListeningThread = new Thread(this.StartListening);
         myListeningThread.Name = "ListeningThread";
         myListeningThread.Priority = ThreadPriority.Highest;
         myListeningThread.Start();
      }

      /// <summary>
      /// Completes any last-minute initialization, then accepts connections in a loop. Continues listening until the public flag "IsToKeepListening" becomes false, at which point it returns.
      /// </summary>
      private void StartListening()
      {
         myListentingStateValid.Reset();
         startListeningLoop();        // function that will actually handle "listening."
      }

      /// <summary>
      /// Stops the listening thread; blocks and does not return until receiving has stopped.
      /// </summary>
      public void StopListeningBlocking()
      {
         RequestStopListening();

         // blocks until thread obeys the request.
         if(myListeningThread != null)
            myListeningThread.Join();

         // thread has stopped.
         IsToKeepListening = false;
         IsListening = false;
         myStartRequested = false;

         myListeningThread = null;
      } // end of StopListening

      /// <summary>
      /// Requests that the thread stop listening. Can take a little while to actually take effect.
      /// </summary>
      public void RequestStopListening()
      {
         IsToKeepListening = false;       // MUST be set before myAllDone is set: tells the listener to stop listening.
         myAllDone.Set();                 // lets the listener know to move forward.
      } // end of RequestStopListening

      /// <summary>
      /// Sets default values for the object and sets up a IP endpoint.
      /// </summary>
      /// <param name="ipAddress">The IP address of the machine on which to listen.</param>
      /// <param name="portNo">The number of the port on which to listen.</param>
      /// <param name="client">The client on which to call the callback function</param>
      private void initialize(string ipAddress, int portNo, ISocketListenerClient client)
      {
         if(client == null)
            throw new ArgumentNullException("client", "A client must be associated with every SocketListener");

         // create the IP endpoint. Can throw an exception related to IPAddress.Parse or the IPEndPoint constructor (FormatException, ArgumentOutOfRangeException)
         myEndPoint = new IPEndPoint(IPAddress.Parse(ipAddress), portNo);
         myClient = client;

         // set to true when we want to start listening and to false when we want to stop listening.
         IsToKeepListening = false;

         // create the variable that allows listening to wait until done receiving a message.
         myAllDone = new ManualResetEvent(false);
         myCurrentIncomingMessageEncoding = null;
      } // end of initialize()

      /// <summary>
      /// Creates a socket, binds it, and then cycles in a loop accepting connections.
      /// </summary>
      private void startListeningLoop()
      {
         // Establish the local endpoint for the socket.
         // Can throw an exception related to new Socket() (SocketException, ArgumentException) or ~Bind() (SocketException, ObjectDisposedException)
         var listener = new Socket(myEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
         try
         {
            listener.Bind(myEndPoint);
            listener.Listen(100);

            // say that we started.
            IsListening = true;
            bool isFirstLoop = true;

            // cycle through while waiting for data or until we're told to stop listening.
            do
            {
               // set the event to the nonsignaled state.
               myAllDone.Reset();

               if(isFirstLoop == true)
               {
                  isFirstLoop = false;
                  myClient.LogMessage($"Waiting for a connection on port #{myEndPoint.Port}...");
               }

               // Starts waiting for a connection; the callback function is called when one arrives.
               listener.BeginAccept(onAccept, listener);

               // wait until a connection is made, unless a stop came before the Reset above.
               if(IsToKeepListening == true)
                  myAllDone.WaitOne();
            }
            while(IsToKeepListening == true);

            IsListening = false;                         // tell the world that we're no longer listening
            myStartRequested = false;

         } // end of try
         catch(Exception err)
         {
            IsListening = false;                         // no longer listening.
            myStartRequested = false;

            myClient.LogError($"The following error was experienced when trying to listen to port #{myEndPoint.Port}: {err.Message}", err);
         }
         finally
         {
            listener.Close();
         }
      } // end of startListeningLoop()

      /// <summary>
      /// Called for each successfull "Accept()" event... i.e. whenever there is a connection request.
      /// </summary>
      /// <param name="asyncRes">Async object conveying data about the connection.</param>
      private void onAccept(IAsyncResult asyncRes)
      {
         try
         {
            myAllDone?.Set();     // flag that we're done.

            if(asyncRes == null) return;// can't do anything if there's no async object.

            // see who accepted the connection.
            var listener = (Socket)asyncRes.AsyncState;
            var client = listener.EndAccept(asyncRes);

            // store the client's socket.
            var clientPt = new ClientMessage();
            clientPt.WorkSocket = client;


            // now listen for a message from the client
            client.BeginReceive(clientPt.Buffer, 0, ourBufferSize, SocketFlags.None, onDataReceived, clientPt);
         }
         catch(ObjectDisposedException)
         {
            // the listening socket has been closed; nothing more to accept.
         }
         catch(SocketException err)
         {
            myClient.LogError($"The following error was experienced when accepting a connection on port #{myEndPoint.Port}: {err.Message}", err);
         }

            // onAccept is completed - ready for a new connection.
      } // end of onAccept

      /// <summary>
      /// Called for each successful "Receive()" event. Collects the text and, once the whole message is received, calls the callback function.
      /// </summary>
      /// <param name="asyncRes">Data about the event that just happened - specifically the number of bytes received and where the studd should go.</param>
      private void onDataReceived(IAsyncResult asyncRes)
      {
         if(asyncRes == null) return;                            // can't do anything w/o a source.

         // lookup who just sent the data. Initialize local objecst.
         string currentMessage = string.Empty;
         var clientPt = (ClientMessage)asyncRes.AsyncState;
         var workSocket = clientPt.WorkSocket;

         // read all the data.
         int numRead;
         try
         {
            numRead = workSocket.EndReceive(asyncRes);
         }
         catch(Exception err) when (err is SocketException || err is ObjectDisposedException)
         {
            myClient.LogError($"The following error was experienced when receiving data: {err.Message}", err);
            workSocket.Close();
            return;
         }
         if(numRead > 0)
         {
            // where to start in the buffer
            int startInBufferForText = 0;

            // figure out the encoding if we don't know it yet.
            if(myCurrentIncomingMessageEncoding == null)
            {
               myCurrentIncomingMessageEncoding = EncodingHelper.CheckForRecognizedPreamble(clientPt.Buffer);

               // if the data didn't dictate a encoding, use this objects default.
               if(myCurrentIncomingMessageEncoding == null)
                  myCurrentIncomingMessageEncoding = Encoding.UTF8;

               // if it has a preamble, don't use that as part of the string.
               else
                  startInBufferForText += myCurrentIncomingMessageEncoding.GetPreamble().Length;

               myCurrentIncomingMessageDecoder = myCurrentIncomingMessageEncoding.GetDecoder();
            }

            // convert the number bytes read into a string and add it to what we have. Note that this doesn't assume that what we read contains a whole message.
            var chars = new char[myCurrentIncomingMessageDecoder.GetCharCount(clientPt.Buffer, startInBufferForText, numRead - startInBufferForText)];
            int numChars = myCurrentIncomingMessageDecoder.GetChars(clientPt.Buffer, startInBufferForText, numRead - startInBufferForText, chars, 0);
            clientPt.TextBuilder.Append(chars, 0, numChars);

            // capture the text that was received so far, from where an end tag can start: the earlier text held none.
            int searchFrom = Math.Max(0, clientPt.TextBuilder.Length - numChars - ourMessageClosingTag.Length + 1);
            currentMessage = clientPt.TextBuilder.ToString(searchFrom, clientPt.TextBuilder.Length - searchFrom);

            // see if we've got all we need
            int endTagLoc = currentMessage.IndexOf(ourMessageClosingTag);
            if(endTagLoc > -1)
            {
               // reset the encoding so that the next message determines its own.
               myCurrentIncomingMessageEncoding = null;

               // message has been completely received. Strip out everything after the tag, and we've got a message.
               string message = clientPt.TextBuilder.ToString(0, searchFrom + endTagLoc);
               myClient.OnClientMessage(message, workSocket);

               // Empirical evidence dictates that the connection is closed after onClientMessage() returns, so closing it here can lead to unpredictable errors.
               return;
            }

            // didn't find the end of message tag -> need to read some more.
            else
            {
               // not all the data has been received - get more.
               try
               {
                  workSocket.BeginReceive(clientPt.Buffer, 0, ourBufferSize, SocketFlags.None, onDataReceived, clientPt);
               }
               catch(Exception err) when (err is SocketException || err is ObjectDisposedException)
               {
                  myClient.LogError($"The following error was experienced when receiving data: {err.Message}", err);
                  workSocket.Close();
               }
            }
         } // end of "if more streaming data left to deal with"
      } // end of onDataReceived()

      private const int ourBufferSize = 8192;                         // size of the receive buffer
      protected static string ourMessageClosingTag = "<EOF>";         // signals the end of the message
      protected IPEndPoint myEndPoint;                                // the IP endpoint to which to listen.
      protected ISocketListenerClient myClient;                                 // the "thread" (object) to call for callbacks.
      protected ManualResetEvent myAllDone;                           // lets the listening loop wait until a connection has been accepted.
      protected volatile bool myIsToKeepListening;                    // used to aquire data until the client wants off

      private Thread myListeningThread;
      private bool myIsListening;
      private Encoding myCurrentIncomingMessageEncoding;
      private Decoder myCurrentIncomingMessageDecoder;
      private bool myHasBeenDisposed;
      private volatile bool myStartRequested;
   }  // end of SocketListener class
} // end of Networking namespace
