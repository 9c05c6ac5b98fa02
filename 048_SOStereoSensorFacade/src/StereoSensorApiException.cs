/*
 * Declares a sealed, serializable exception whose constructors are internal, so only this assembly
 * can raise it while callers can still catch it.
 */
using System;
using System.Runtime.Serialization;

namespace SO.StereoSensorFacade
{
    [Serializable]
    public sealed class StereoSensorApiException : Exception
    {
        internal StereoSensorApiException() : base() { }

        internal StereoSensorApiException(string message) : base(message) { }

        internal StereoSensorApiException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Deserialization constructor; it can be private because the class is sealed.
        /// </summary>
        private StereoSensorApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
