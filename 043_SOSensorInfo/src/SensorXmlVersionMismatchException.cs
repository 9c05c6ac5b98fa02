using System;

namespace SO.SensorInfo
{
    /// <summary>
    /// This exception is thrown when the major version of the Sensor.xml file is higher
    /// than the latest one supported by the parser found in <see cref="SensorProperties.LatestXmlVersion"/>.
    /// </summary>
    public sealed class SensorXmlVersionMismatchException : Exception
    {
        /// <summary>
        /// The message is passed through unchanged; Load puts both version numbers into it.
        /// </summary>
        public SensorXmlVersionMismatchException(string message) 
            : base(message)
        {
        }
    }
}
