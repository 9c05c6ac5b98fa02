/*
 * Selects one of four axes, or all of them, with values starting at one.
 */
namespace ActivityKalibration
{
  public enum ViewPCMAxis
  {
    Axis0 = 1,
    Axis1 = 2,
    Axis2 = 3,
    Axis3 = 4,
    AxisAll = 5,
  }
}
