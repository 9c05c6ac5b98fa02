using System;
using System.Linq;

namespace BelvoVex
{
    /// <summary>
    /// This class represents a message argument that can pass an event message from a thread, within a class, to a
    /// handler outside of thread/class 
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// The message is a public field rather than a property, so handlers may read or overwrite
        /// it, and it stays null when the parameterless constructor is used.
        /// </summary>
        public string Message;
        public MessageEventArgs()
            : base()
        {

        }
        public MessageEventArgs(string message)
            : base()
        {
            Message = message;
        }
    }
}
