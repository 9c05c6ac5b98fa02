/*
 * Constructing it passes a text of actual and required bus speed and camera index to
 * AddsoException, which stores and logs it.
 */
namespace SO.Logging
{
    public sealed class UsbBusSpeedTooLowException : soException
    {
        public UsbBusSpeedTooLowException(int actualBusSpeed, int requiredBusSpeed, int camIndex)
        {
            AddsoException(LogLevel.Error, string.Format("The actual bus speed ({0} MB/s) does not match the required bus speed ({1} MB/s) for camera with index {2}", actualBusSpeed, requiredBusSpeed, camIndex));
        }
    }
}
