using System;
using MultiViewRegistration;

namespace Multi3DViewerRegistrationAdapter
{
    /// <summary>
    ///     Contains the event data of a MVR status event.
    /// </summary>
    public sealed class MVREventArgs : EventArgs
    {
        /// <summary>
        ///     Constructs an instance of MVREventArgs.
        /// </summary>
        /// <param name="type">Type of the status event.</param>
        /// <param name="msg">MVR resource tag.</param>
        public MVREventArgs(AbstractUserInterface.MessageType type, string msg)
        {
            // ShowStatus passes the tag after ModifyUserHintHandler has run but before it is
            // mapped to display text.
            MessageTag = msg;
            MessageType = type;
        }

        /// <summary>
        ///     Type of the status event.
        /// </summary>
        public AbstractUserInterface.MessageType MessageType { get; }

        /// <summary>
        ///     MVR resource tag.
        /// </summary>
        public string MessageTag { get; }
    }
}
