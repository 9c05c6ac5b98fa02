/*
 * Wraps one bitmap as a projected element that is drawn at a 3D center with a radius and a color,
 * using one MultiplyColorImageConfig that lives as long as the element. AddToProjectionFrame
 * stores that same config object in every frame it fills. CreateOpenGLDataCore later puts the
 * textured quad on that object.
 */
using System.Collections.Generic;
using System.Drawing;
using SharpGL;
using CalviDex.ProjectedElements.Renderables;
using UnitsNet;

namespace CalviDex.ProjectedElements
{
    internal sealed class ProjectedCircle : ProjectedElement
    {
        private readonly MultiplyColorImageConfig m_config;
        private readonly Bitmap m_image;

        public ProjectedCircle(string uniquePrefix, Bitmap image, RaltaTor.Vector3D center, Length radius, Color color) : base(uniquePrefix)
        {
            m_image = image;
            m_config = new MultiplyColorImageConfig(null, center, radius, color);
        }
        
        public override void AddToProjectionFrame(Dictionary<string, IProjectedRenderConfig> frame)
        {
            frame[UniquePrefix] = m_config;
        }

        protected override IList<IOpenGLObject> CreateOpenGLDataCore(OpenGL gl)
        {
            m_config.OpenGLObject = TexturedQuad.FromBitmap(gl, m_image, 10, true);
            return new List<IOpenGLObject> { m_config.OpenGLObject };
        }

    }
}
