/*
 * Image placed at a 3D center with a color to multiply; the radius is doubled so the base scale
 * equals the diameter.
 */
using System.Drawing;
using RaltaTor;

namespace CalviDex.ProjectedElements.Renderables
{
    internal sealed class MultiplyColorImageConfig : Position3DRenderConfig
    {
        public MultiplyColorImageConfig(IOpenGLObject image, Vector3D center, UnitsNet.Length radius, Color multiplyColor) : base (image, center, 2d*radius)
        {
            MultiplyColor = multiplyColor;
        }

        public Color MultiplyColor { get; set; }
    }
}
