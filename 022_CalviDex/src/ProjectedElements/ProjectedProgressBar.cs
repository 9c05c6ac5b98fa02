/*
 * Draws a progress bar from three cached bitmaps: one quad combines the bar and its animation
 * image, and a second quad is the border. Setting Progress to a new value raises RequestRedraw.
 * Each frame gets two entries: the plain bar, and the border masked by an alpha derived from the
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SharpGL;
using CalviDex.ProjectedElements.Renderables;

namespace CalviDex.ProjectedElements
{
    internal sealed class ProjectedProgressBar : ProjectedElement
    {
        public enum CachedImageType
        {
            Border,
            Bar,
            BarAnimation
        }

        private IOpenGLObject m_openGLBar;
        private IOpenGLObject m_openGLBorder;
        public ImageProjectionSettings ProjectionSettings;
        /// <summary>
        /// Starts at -1, outside 0..1, so the first progress assigned, even 0, counts as a change
        /// and raises RequestRedraw; -1 itself gives alpha 0.
        /// </summary>
        private double m_progress = -1;
        private readonly Dictionary<CachedImageType, Bitmap> m_images;

        public ProjectedProgressBar(string uniquePrefix, Dictionary<CachedImageType, Bitmap> images, ImageProjectionSettings projectionSettings) : base(uniquePrefix)
        {
            ProjectionSettings = projectionSettings;
            m_images = images;
        }

        public double Progress
        {
            get { return m_progress; }
            set
            {
                if (m_progress != value)
                {
                    m_progress = value;
                    RequestRedraw?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler RequestRedraw;

        public override void AddToProjectionFrame(Dictionary<string, IProjectedRenderConfig> frame)
        {
            // Maps progress 0..1 onto 0..255 and clamps values outside that range; the cast
            // truncates, so 0.5 gives 127.5 and then 127.
            var alpha = (byte) Math.Min(255, Math.Max(0, (255.0 * m_progress)));
            // Two keys derived from the prefix, so one bar fills two slots in the frame.
            frame[UniquePrefix + "_bar"] = new RenderedImageConfig(m_openGLBar, ProjectionSettings);
            frame[UniquePrefix + "_border"] = new MaskableImageConfig(m_openGLBorder, ProjectionSettings, alpha);
        }

        protected override IList<IOpenGLObject> CreateOpenGLDataCore(OpenGL gl)
        {
            m_openGLBar = TexturedQuad.FromBitmaps(gl, new List<(Bitmap, bool)>
            {
                (m_images[CachedImageType.Bar], true),
                (m_images[CachedImageType.BarAnimation], false)
            }, 10);
            m_openGLBorder = TexturedQuad.FromBitmap(gl, m_images[CachedImageType.Border], 10, true);
            return new List<IOpenGLObject> { m_openGLBar, m_openGLBorder };
        }
    }
}
