/*
 * Calibration states, numbered 0, 1 and 2 in declaration order.
 */
namespace AxesModul
{
    public enum eCalibrationStatus
    {
        StatusNone = 0, Ok,
        UsingRegistrationMatrix
    }
}
