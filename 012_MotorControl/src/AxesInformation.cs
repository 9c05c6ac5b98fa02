/*
 * Carries an axis position plus four extra values, p0, p1, wedge and spin, which are either passed
 * in or set to zero when built from a bare position.
 */
using Tools;

namespace MotorControl
{
  public class AxesInformation : AxesPosition
  {
    public double p0;
    public double p1;
    public double wedge;
    public double spin;

    public AxesInformation(double _p0, double _p1, double _wedge, double _spin, double[] _a)
      : base(_a)
    {
      p0 = _p0;
      p1 = _p1;
      wedge = _wedge;
      spin = _spin;
    }
    public AxesInformation(AxesPosition axesPosition) : base(axesPosition.Axis)
    {
      p0 = 0;
      p1 = 0;
      wedge = 0;
      spin = 0;
    }
  }
}
