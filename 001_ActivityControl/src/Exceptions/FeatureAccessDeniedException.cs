/*
 * Exception type for a denied feature, marked serializable, with the usual constructors: none, a
 * message, a message with an inner exception, and a serialization one.
 */
using System;
using System.Runtime.Serialization;

namespace ActivityControl.Exceptions
{
    [Serializable]
    public class FeatureAccessDeniedException : Exception
    {
        public FeatureAccessDeniedException()
        {
        }

        public FeatureAccessDeniedException(string message) : base(message)
        {
        }

        public FeatureAccessDeniedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the base Exception restore its message and inner exception from serialized data.
        /// </summary>
        protected FeatureAccessDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
