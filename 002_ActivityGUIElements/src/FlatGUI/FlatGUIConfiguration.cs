/*
 * Two sealed classes of public fields hold settings: one for a main window's name, sizes and
 * maximize behaviour, and one for a 3D viewer's placement, its four corner colors and its
 * clip-plane colors.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
 public sealed class MainFormConfiguration
 {
  #region Fields

  public string Name;
  public Size DesignTimeSize;
  public Size StartUpSize;
  public bool StartMaximized;
  public bool FullScreenOnMaximized;

  #endregion Fields

 }

 public sealed class Viewer3DConfiguration
 {
  #region Fields

  public string Name;
  public Point Location;
  public AnchorStyles Anchor;
  public Size Size;
  public Color TopLeftColor;
  public Color TopRightColor;
  public Color BottomLeftColor;
  public Color BottomRightColor;

  public Color ClipPlaneColor;
  public Color ClipPlaneHandleColor;
  public Color ClipPlaneOutlineColor;

  #endregion Fields

 }
}
