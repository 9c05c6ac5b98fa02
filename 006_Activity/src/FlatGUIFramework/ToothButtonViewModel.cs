/*
 * Bit-flag styles for tooth buttons, plus an interface supplying upper and lower teeth data and
 * reference sizes.
 */
using System;
using System.Drawing;

namespace FlatGUIFramework
{
  [Flags]
  public enum ToothButtonStyle
  {
    /// <summary>
    /// Default is 0x01 rather than zero, so it can be combined with the other styles using bitwise
    /// OR.
    /// </summary>
    Default = 0x01,
    MultiplicativeRecoloring = 0x02,
    UnprocesesdInnerAreaImage = 0x04,
    NoForeColorOverlay = 0x08,
    WhiteBackgroundAsTransparent = 0x10
  };

  public interface IToothBowSpecification
  {
    int[] UpperTeethInfo();
    int[] LowerTeethInfo();
    Size MostRightTooth27();
    Size MostBottomTooth31();
    Size DesignTimeSize();
  }
}
