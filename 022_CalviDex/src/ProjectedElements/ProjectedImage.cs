/*
 * Projects one bitmap as a textured quad placed by ProjectionSettings, which callers can change.
 * CreateOpenGLDataCore builds the quad and keeps it. Each AddToProjectionFrame writes a new config
 * holding the current quad and settings, so a settings change shows from the next frame on.
 */
using System.Collections.Generic;
using System.Drawing;
using SharpGL;
using CalviDex.ProjectedElements.Renderables;

namespace CalviDex.ProjectedElements
{
    public class ProjectedImage : ProjectedElement
    {
        public ProjectedImage(string uniquePrefix, Bitmap image, ImageProjectionSettings projectionSettings) : base(uniquePrefix)
        {
            m_image = image;
            ProjectionSettings = projectionSettings;
        }

        public ImageProjectionSettings ProjectionSettings { get; set; }
        
        private IOpenGLObject m_glImage;
        private readonly Bitmap m_image;

        public override void AddToProjectionFrame(Dictionary<string, IProjectedRenderConfig> frame)
        {
            // Until CreateOpenGLData has run, m_glImage is null and so is the object in this
            // config.
            frame[UniquePrefix] = new RenderedImageConfig(m_glImage, ProjectionSettings);
        }

        protected override IList<IOpenGLObject> CreateOpenGLDataCore(OpenGL gl)
        {
            m_glImage = TexturedQuad.FromBitmap(gl, m_image, 10, true);
            return new List<IOpenGLObject>(1) { m_glImage };
        }
    }
}
