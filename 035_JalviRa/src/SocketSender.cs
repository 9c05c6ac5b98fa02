/*
 * Sends text or raw bytes over TCP, either on a new connection to an endpoint or on a socket that
 * is already connected, such as one handed over by the listener. Every public Send ends in the
 * byte overload of sendMessage. That overload connects if needed, posts an asynchronous send and
 * waits on an event until onSent completes it, so each call blocks until the send finishes. The
 * two events are instance fields shared by every call on the same object. onSent shuts down and
 * closes the socket afterwards, so each socket carries one message from this class.
 */
using System;
using SO.SocketCommunication;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using DalroTec;

namespace JalviRa
{
   //****************************************************************
   /// <summary>
   /// Sends a message over a socket.
   /// </summary>
   public class SocketSender : IDisposable
   {
      /// <summary>
      /// Initializes the object for connection sockets.
      /// </summary>
      /// <param name="client">The client object from which the send was started. We can use this to log problems that may occur while trying to send.</param>
      public SocketSender(ISocketCommunicationClient client)
      {
         // Create ManualResetEvent instances so we can wait for the connection and for the send to complete.
         myHasBeenDisposed = false;
         // Used only for logging; every use checks it for null, so a null client means errors are
         // not reported anywhere.
         myClient = client;
         // Both events start unsignaled; sendMessage resets each one before the matching
         // asynchronous call and waits for its callback to set it.
         myConnectDone = new ManualResetEvent(false);
         mySendDone = new ManualResetEvent(false);
      }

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
            if(myConnectDone != null)
            {
               myConnectDone.Dispose();
               myConnectDone = null;
            }

            if(mySendDone != null)
            {
               mySendDone.Dispose();
               mySendDone = null;
            }

            myHasBeenDisposed = false;
         }
      } // end of Dispose()

      /// <summary>
      /// Creates the socket, opens a connection to the destination, then sends a string message. Blocks until the send completes or an exception is thrown.
      /// </summary>
      /// <param name="recipient">The endpoint to which the message is to be sent.</param>
      /// <param name="messageToSend">The string message that is to actually be sent.</param>
      /// <param name="encodingToUse">The encoding (UTF8, etc) to be used to convert the string to bytes.</param>
      public void Send(EndPoint recipient, string messageToSend, Encoding encodingToUse)
      {
         // The string overload adds the closing tag, so a receiving SocketListener can tell where
         // the message ends.
         sendMessage(recipient, null, messageToSend, encodingToUse);       // try to establish a connection with the destination.
      } // end of Send()

      /// <summary>
      /// Sends a string message to the socket associated wwith a particular connection. Blocks until the send completes  or an exception is thrown.
      /// </summary>
      /// <param name="client">The Socket from which "BeginAccept()" was called and thus the one on which we're responding by sending a message.</param>
      /// <param name="messageToSend">The string message that is to actually be sent.</param>
      /// <param name="encodingToUse">The encoding (UTF8, etc) to be used to convert the string to bytes.</param>
      public void Send(Socket client, string messageToSend, Encoding encodingToUse)
      {
         // can't respond if there's no client to which to respond.
         if(client == null)
            return;

         // the "client.LocalEndPoint" is the recipient since the two are connected socket.
         sendMessage(client.LocalEndPoint, client, messageToSend, encodingToUse);       // try to establish a connection with the destination.
      } // end of Send()


      /// <summary>
      /// Creates the socket, opens a connection to the destination, then sends a sequence of bytes. Blocks until the send completes or an exception is thrown.
      /// </summary>
      /// <param name="recipient">The endpoint to which the message is to be sent.</param>
      /// <param name="bytesToSend">The bytes to be sent.</param>
      /// <param name="offset">The first element in the array to be sent.</param>
      /// <param name="numBytesToSend">The absolute number of bytes in the array to be sent starting at the first element (i.e. starting at array[offset]).</param>
      public void Send(EndPoint recipient, byte[] bytesToSend, int offset, int numBytesToSend)
      {
         // Raw bytes are sent as given, with no closing tag or preamble added, so a SocketListener
         // treats them as a complete message only if they already contain the tag.
         sendMessage(recipient, null, bytesToSend, offset, numBytesToSend);       // try to establish a connection with the destination.
      } // end of Send()

      /// <summary>
      /// Sends the message bytes through a socket that refers to a connection. Blocks until the send completes or an exception is thrown.
      /// </summary>
      /// <param name="client">The Socket from which "BeginAccept()" was called and thus the one on which we're responding by sending a message.</param>
      /// <param name="bytesToSend">The bytes to be sent.</param>
      /// <param name="offset">The first element in the array to be sent.</param>
      /// <param name="numBytesToSend">The absolute number of bytes in the array to be sent starting at the first element (i.e. starting at array[offset]).</param>
      public void Send(Socket client, byte[] bytesToSend, int offset, int numBytesToSend)
      {
         // can't respond if there's no client to which to respond.
         if(client == null)
            return;

         // the "client.LocalEndPoint" is the recipient since the two are connected socket.
         sendMessage(client.LocalEndPoint, client, bytesToSend, offset, numBytesToSend);       // try to establish a connection with the destination.
      } // end of Send()

      /// <summary>
      /// Sends the message to the target socket.
      /// </summary>
      /// <param name="recipient">The endpoint to which the message is to be sent.</param>
      /// <param name="client">The Socket from which "BeginAccept()" was called instead of NULL if the client is connected as the result of a call to "BeginAccept()".</param>
      /// <param name="messageToSend">The message that is to be sent.</param>
      /// <param name="encodingToUse">The encoding to be used to convert the string message to its byte representation that is to be sent.</param>
      private void sendMessage(EndPoint recipient, Socket client, string messageToSend, Encoding encodingToUse)
      {
         // Null text or a null encoding sends nothing and logs nothing.
         if((messageToSend == null) || (encodingToUse == null))
            return;

         // An empty string is skipped too, so a bare closing tag is never sent from here.
         if(messageToSend.Length < 1)
            return;

         // copy the encoding's prefix, then add the string.
         var bytesToSend = new SO_ByteArray(encodingToUse.GetPreamble());
         // The tag is encoded together with the text. For example, "hi" with Encoding.UTF8 gives 3
         // preamble bytes plus 7 bytes for "hi<EOF>", 10 in all; with SocketCommunicator's default
         // UTF8Encoding the preamble is empty and 7 bytes are sent.
         bytesToSend.Add(encodingToUse.GetBytes(messageToSend + ourMessageClosingTag));

         // send the bytes
         sendMessage(recipient, client, bytesToSend.ToBytes(), 0, bytesToSend.Count);
      }

      /// <summary>
      /// Sends the message bytes to the target socket.
      /// </summary>
      /// <param name="recipient">The endpoint to which the message is to be sent.</param>
      /// <param name="client">The Socket from which "BeginAccept()" was called instead of NULL if the client is connected as the result of a call to "BeginAccept()".</param>
      /// <param name="bytesToSend">The bytes to be sent.</param>
      /// <param name="offset">The first element in the array to be sent.</param>
      /// <param name="numBytesToSend">The absolute number of bytes in the array to be sent starting at the first element (i.e. starting at array[offset]).</param>
      private void sendMessage(EndPoint recipient, Socket client, byte[] bytesToSend, int offset, int numBytesToSend)
      {
         // Nothing is sent for a null recipient, null bytes or a count below 1; offset is not
         // checked here and goes straight to BeginSend.
         if((recipient == null) || (bytesToSend == null) || (numBytesToSend < 1))
            return;

         // A socket is created only when the caller has none; it is new and unconnected, so the
         // connect step below always runs for it.
         if(client == null)
            client = new Socket(recipient.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

         try
         {
            // a socket accepted from a client is already connected; if there's an error, an exception will be thrown here.
            if(client.Connected == false)
            {
               // Reset before BeginConnect so a Set left over from an earlier call cannot release
               // the wait early.
               myConnectDone.Reset();
               // onConnect receives the same socket as its state and signals myConnectDone whether
               // or not the connect succeeded.
               client.BeginConnect(recipient, onConnect, client);

               // wait until the connection completes.
               myConnectDone.WaitOne();
            }
         }
         catch(Exception err)
         {
            // in the failure case, raise the event.
            if(myClient != null)
               myClient.LogError($"The following error was experienced while trying to establish a connection to send a message to the client \"{recipient.ToString()}\": {err.Message}", err);
         } // end of error handler


         // Send the message.
         try
         {
            // Can throw an exception if there is an error.
            mySendDone.Reset();
            // Runs even when connecting failed, because neither the catch above nor onConnect
            // stops the method; any resulting error from BeginSend is logged below.
            client.BeginSend(bytesToSend, offset, numBytesToSend, SocketFlags.None, onSent, client);

            // wait until th send completes.
            mySendDone.WaitOne();
         }
         catch(Exception err)
         {
            // in the failure case, raise the event and exit.
            if(myClient != null)
               myClient.LogError($"The following error was experienced when data was sent to the client \"{recipient.ToString()}\": {err.Message}", err);
         } // end of error handler
      }

      /// <summary>
      /// Called when a connection has been made. MUST be completed before sending message data.
      /// </summary>
      /// <param name="asyncRes">Async object holding the socket being connected.</param>
      private void onConnect(IAsyncResult asyncRes)
      {
         try
         {
            // complete the connection; throws an exception if there is an error establishing a connection to the destination.
            var client = (Socket)asyncRes.AsyncState;
            // EndConnect throws if the connection could not be made; the catch below still sets
            // the event, so sendMessage is released after a failed connect as well.
            client.EndConnect(asyncRes);

            // get one step further along - signal that we're done.
            myConnectDone.Set();         // tell Send() that we have connected.
         }
         catch(Exception)
         {
            // don't care about the exception here.
            myConnectDone.Set();           // release the lock so that execution can continue here.
         }
      } // end of onConnect

      /// <summary>
      /// Called when the send actually completes. Must be called to flush all data sent in the message over the socket.
      /// </summary>
      /// <param name="asyncRes">Async object holding the socket used for sending.</param>
      private void onSent(IAsyncResult asyncRes)
      {
         // get the socket on which the data was sent.
         var client = (Socket)asyncRes.AsyncState;

         try
         {
            // complete sending the data to the destination. This will throw an exception if there is an error completing the send.
            client.EndSend(asyncRes);
            // Released as soon as the data is handed off, before the shutdown; the finally sets it
            // again, and setting an already signaled ManualResetEvent has no further effect.
            mySendDone.Set();

            // no more data will be sent, so shut down sending and close the socket.
            client.Shutdown(SocketShutdown.Send);
         }
         catch(Exception err)
         {
            // Errors from EndSend or Shutdown are logged, not thrown, so the caller of Send sees
            // no exception for a failed send.
            if(myClient != null)
               myClient.LogError($"The following error was experienced while completing a send: {err.Message}", err);
         }
         finally
         {
            // Setting the event in finally lets the blocked sendMessage resume even when EndSend
            // throws.
            mySendDone.Set();           // release the lock so that execution can continue in Send().
            // The socket is always closed here, including one the caller passed in, so an accepted
            // connection cannot be reused after a reply.
            client.Close();
         }
      } // end of onSent

      /// <summary>
      /// Must stay equal to the listener's closing tag so receivers find the end of each string
      /// message.
      /// </summary>
      protected static string ourMessageClosingTag = "<EOF>";
      protected ISocketCommunicationClient myClient;       // associated client to which to log
      protected ManualResetEvent myConnectDone;
      protected ManualResetEvent mySendDone;
      private bool myHasBeenDisposed;
   }  // end of SocketSender class
} // end of Networking namespace
