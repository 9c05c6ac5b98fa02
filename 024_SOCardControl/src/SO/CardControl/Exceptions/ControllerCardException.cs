/*
 * Declares a sealed, serializable exception type that offers the usual message and inner-exception
 * constructors of Exception.
 */
using System;

namespace SO.CardControl.Exceptions
{
    [Serializable]
    public sealed class ControllerCardException : Exception
    {
        public ControllerCardException()
        {
        }

        public ControllerCardException(string message) : base(message)
        {
        }

        public ControllerCardException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization calls this constructor to restore the state that Exception stored;
        /// private access suffices because the class is sealed.
        /// </summary>
        private ControllerCardException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
