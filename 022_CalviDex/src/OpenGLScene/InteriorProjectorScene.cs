using System.Collections.Generic;
using System.Reflection;
using CalviDex.ProjectedElements.Renderables;
using MelbeRix;
using RaltaTor;
using SharpGL;
using SharpGL.Shaders;

namespace CalviDex.OpenGLScene
{
    /// <summary>
    /// The elements of one projector frame: each is drawn with its model matrix (meters in the
    /// projector's coordinate system) projected onto the frame by the projector's calibration.
    /// </summary>
    internal sealed class InteriorProjectorScene
    {
        private readonly List<IProjectedRenderConfig> m_elements = new List<IProjectedRenderConfig>();
        private readonly ShaderProgram m_shader = new ShaderProgram();
        private readonly SimpleTrafo m_projection;

        public InteriorProjectorScene(OpenGL gl, InteriorProjector.Calibration calibration)
        {
            // Meters to clip space: 1 m is 1000 * pixelPerMillimeter pixels from the frame centre,
            // and a frame half-size is 1 in clip space.
            var sx = 2000.0 * calibration.PixelPerMillimeter / calibration.Size.Width;
            var sy = 2000.0 * calibration.PixelPerMillimeter / calibration.Size.Height;
            m_projection = new SimpleTrafo(new double[] {
                sx, 0, 0, 0,
                0, sy, 0, 0,
                0, 0, 0, 0,
                0, 0, 0, 1 });

            var assembly = Assembly.GetExecutingAssembly();
            m_shader.Create(gl,
                ManifestResourceLoader.LoadTextFile(assembly, @"Shaders\ProjectedElement.vert"),
                ManifestResourceLoader.LoadTextFile(assembly, @"Shaders\ProjectedElement.frag"),
                OffScreenRenderer.AttributeLocationsTextured);
        }

        public void ClearElements()
        {
            m_elements.Clear();
        }

        public void AddElement(IProjectedRenderConfig element)
        {
            m_elements.Add(element);
        }

        public void Render(OpenGL gl)
        {
            m_shader.Bind(gl);
            gl.Uniform1(gl.GetUniformLocation(m_shader.ShaderProgramObject, "u_texture"), 0);
            foreach (var element in m_elements)
            {
                if (element.OpenGLObject == null || element.ModelMatrix == null)
                    continue;
                lock (element.OpenGLObject)
                {
                    // An object marked for deletion may already be gone; the render thread
                    // destroys it before the next frame.
                    if (element.OpenGLObject.MarkedForDeletion)
                        continue;

                    var color = (element as MultiplyColorImageConfig)?.MultiplyColor ?? System.Drawing.Color.White;
                    var maximumMask = (element as MaskableImageConfig)?.MaximumMask ?? byte.MaxValue;
                    // Row-major matrices, so OpenGL is told to transpose them.
                    gl.UniformMatrix4(gl.GetUniformLocation(m_shader.ShaderProgramObject, "u_modelViewProjection"), 1, true,
                                      (m_projection * element.ModelMatrix).getAsFloatArray());
                    gl.Uniform4(gl.GetUniformLocation(m_shader.ShaderProgramObject, "u_multiplyColor"),
                                color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
                    gl.Uniform1(gl.GetUniformLocation(m_shader.ShaderProgramObject, "u_maximumMask"), maximumMask / 255f);
                    element.OpenGLObject.Draw(gl);
                }
            }
            m_shader.Unbind(gl);
        }

        public void Destroy(OpenGL gl)
        {
            m_elements.Clear();
            m_shader.Delete(gl);
        }
    }
}
