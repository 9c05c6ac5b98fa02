/*
 * Two calibration directions, X or Y, visible only within this assembly.
 */
namespace ActivityControl
{
    internal enum SensorFactorCalibrationDirection
    {
        DirectionX,
        DirectionY
    }
}
