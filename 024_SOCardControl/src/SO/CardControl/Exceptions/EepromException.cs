/*
 * Declares a sealed, serializable exception with message and inner-exception constructors, built
 * the same way as ControllerCardException.
 */
using System;

namespace SO.CardControl.Exceptions
{
    [Serializable]
    public sealed class EepromException : Exception
    {
        public EepromException()
        {
        }

        public EepromException(string message) : base(message)
        {
        }

        public EepromException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the base Exception state during deserialization; being sealed, the type needs
        /// no protected variant.
        /// </summary>
        private EepromException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
