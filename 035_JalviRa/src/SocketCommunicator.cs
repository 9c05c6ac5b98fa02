/*
 * Bundles a SocketListener, which receives messages on a given IP address and port, with a
 * SocketSender, which sends replies or new messages; both report through the same client object.
 * Outgoing strings are all encoded with one encoding that callers can replace. StartListening and
 * StopListening only forward to the listener. Dispose tears down the listener, stopping its
 * thread, before the sender.
 */
using System;
using SO.SocketCommunication;
using System.Net;
using System.Net.Sockets;
using System.Text;


namespace JalviRa
{
   //****************************************************************
   /// <summary>
   /// Allows communication over sockets using both a listener and a sender.
   /// </summary>
   public class SocketCommunicator : IDisposable
   {
      public SocketCommunicator(string ipAddress, int portNo, ISocketListenerClient client)
      {
         myHasBeenDisposed = false;
         // The parameterless UTF8Encoding constructor gives an empty preamble, so by default
         // SocketSender puts no byte-order mark in front of outgoing messages.
         myOutgoingMessageEncoding = new UTF8Encoding();
         // Created before the sender, so if parsing the address or port fails, no sender has been
         // allocated.
         myListener = new SocketListener(ipAddress, portNo, client);  // throws a ArgumentException, ArgumentNullException, FormatException, or SocketException if there was a problem.
         mySender = new SocketSender(client);
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);      // tell the GC that we don't need to call the finalizer.
      }

      protected virtual void Dispose(bool isToDisposeOfManagedResources)
      {
         // check to see whether or not this object has already been disposed of.
         if(myHasBeenDisposed == true)
            return;

         // the garbage collector can call Dispose() since all the contained objects are still valid. Dispose of all the resources, including the other managed objects.
         if(isToDisposeOfManagedResources == true)
         {
            if(myListener != null)
            {
               myListener.Dispose();
               myListener = null;
            }

            if(mySender != null)
            {
               mySender.Dispose();
               mySender = null;
            }

            myHasBeenDisposed = true;
         }
      } // end of Dispose()

      public IPEndPoint EndPoint
      {
         get { return myListener.EndPoint; }  // can throw a NullReferenceException
      }

      public Encoding OutgoingMessageEncoding
      {
         get { return myOutgoingMessageEncoding; }
         set
         {
            // A null assignment is ignored and the previous encoding stays in use, so Send never
            // gets a null encoding from here.
            if(value != null)
               myOutgoingMessageEncoding = value;
         }
      } // end of OutgoingMessageEncoding property

      public void StartListening()
      {
         myListener.StartListeningThreaded();
      } // end of StartListening()

      public void StopListening()
      {
         // Only asks the listener thread to stop and returns at once; IsListening can stay true
         // until that thread leaves its loop.
         myListener.RequestStopListening();
      } // end of StopListening()

      public bool IsListening
      {
         get { return myListener.IsListening; }
      }

      public void Send(EndPoint recipient, string messageToSend)
      {
         mySender.Send(recipient, messageToSend, myOutgoingMessageEncoding);
      }

      public void Send(Socket client, string messageToSend)
      {
         mySender.Send(client, messageToSend, myOutgoingMessageEncoding);
      }

      private SocketListener myListener;
      private SocketSender mySender;

      private Encoding myOutgoingMessageEncoding;

      private bool myHasBeenDisposed;
   } // end of SocketCommunicator class
} // end of Networking namespace
