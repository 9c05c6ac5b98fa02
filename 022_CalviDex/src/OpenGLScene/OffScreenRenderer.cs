/*
 * Renders a scene into offscreen framebuffers of a hidden OpenGL 3.2 context and returns the
 * pixels as a BGR byte array, optionally anti-aliased with FXAA. The constructor must run its
 * steps in order: it creates the context, sets the viewport, allocates three framebuffers with
 * their attachments, then compiles two shader programs that read Resolution. DoRender binds a
 * cleared framebuffer and raises OpenGLDraw so subscribers draw into it. With FXAA on, it runs a
 * luma-into-alpha pass into an intermediate texture, blits that into the output framebuffer, and
 * draws the FXAA pass there. It then reads the output color buffer back, and Dispose deletes every
 * GL object while the context is current.
 */
using SharpGL;
using SharpGL.Shaders;
using SharpGL.Version;
using MelbeRix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace CalviDex.OpenGLScene
{
    public sealed class OffScreenRenderer : IDisposable
    {
        /// <summary>
        /// Owns the GL context for the renderer's lifetime; Dispose sets it to null, so any later
        /// call through it fails.
        /// </summary>
        public OpenGL OpenGL { get; private set; } = new OpenGL();
        public Size Resolution { get; private set; }

        /// <summary>
        /// Signifies whether FXAA should be applied after drawing.
        /// </summary>
        public bool FXAAEnabled { get; set; } = true;

        /// <summary>
        /// Raised once per DoRender with the target framebuffer bound, cleared to opaque black and
        /// depth-tested; with no subscriber the frame stays black.
        /// </summary>
        [Description("Called whenever OpenGL drawing can should occur.")]
        [Category("SharpGL")]
        public event EventHandler<OpenGL> OpenGLDraw;

        /// <summary>
        /// Scene target when FXAA is on: a color texture drawn back by m_writeLumaIntoAlphaInput,
        /// plus a depth renderbuffer.
        /// </summary>
        private uint m_writeLumaIntoAlphaInputFrameBuffer;
        private uint m_interiorProjectorCorrectedDepthRenderBuffer;
        private TexturedQuad m_writeLumaIntoAlphaInput;
        private ShaderProgram m_writeLumaIntoAlphaShader;

        /// <summary>
        /// Holds only the texture that m_fxaaInput draws, so the luma pass output becomes the FXAA
        /// input.
        /// </summary>
        private uint m_writeLumaIntoAlphaFrameBuffer;
        private TexturedQuad m_fxaaInput;
        private ShaderProgram m_fxaaShader;

        /// <summary>
        /// Final target that DoRender reads back; the scene draws straight into it when FXAA is
        /// off.
        /// </summary>
        private uint m_outputFrameBuffer;
        private uint m_outputColorRenderBuffer;
        private uint m_outputDepthRenderBuffer;

        private bool m_disposed = false;

        /// <summary>
        /// Resolution is assigned first because CreateShaders uses it, and the context must exist
        /// before any other GL call.
        /// </summary>
        public OffScreenRenderer(Size resolution)
        {
            Resolution = resolution;

            CreateOpenGlContext();
            SetResolution(resolution.Width, resolution.Height);
            CreateFrameBuffer(resolution);
            CreateShaders();
        }

        /// <summary>
        /// The hidden window is only 1x1 because all drawing happens in framebuffers sized to
        /// Resolution.
        /// </summary>
        private void CreateOpenGlContext()
        {
            // Create a 1x1 32-bit OpenGL 3.2 context
            OpenGL.Create(OpenGLVersion.OpenGL3_2, RenderContextType.HiddenWindow, 1, 1, 32, null);
            OpenGL.ShadeModel(OpenGL.GL_SMOOTH);
            OpenGL.ClearColor(0f, 0f, 0f, 1.0f);
            OpenGL.ClearDepth(1.0f);
            OpenGL.Enable(OpenGL.GL_DEPTH_TEST);
            OpenGL.DepthFunc(OpenGL.GL_LEQUAL);
            OpenGL.Hint(OpenGL.GL_PERSPECTIVE_CORRECTION_HINT, OpenGL.GL_NICEST);
        }

        private void SetResolution(int width, int height)
        {
            OpenGL.SetDimensions(width, height);
            // Maps normalized device coordinates onto the whole target, e.g. 1920x1080 covers
            // pixels 0..1919 by 0..1079.
            OpenGL.Viewport(0, 0, width, height);
        }

        /// <summary>
        /// Renderbuffer and framebuffer handles are generated three at a time, and their array
        /// index decides which field gets each handle; Dispose deletes the same three of each. Each
        /// framebuffer is checked for completeness and throws InvalidOperationException carrying
        /// the numeric status.
        /// </summary>
        private void CreateFrameBuffer(Size resolution)
        {
            var renderBuffers = new[] { 0u, 0u, 0u };
            OpenGL.GenRenderbuffers((uint)renderBuffers.Length, renderBuffers);

            m_interiorProjectorCorrectedDepthRenderBuffer = renderBuffers[0];
            m_outputColorRenderBuffer = renderBuffers[1];
            m_outputDepthRenderBuffer = renderBuffers[2];

            var frameBuffers = new[] { 0u, 0u, 0u };
            OpenGL.GenFramebuffers((uint)frameBuffers.Length, frameBuffers);

            m_writeLumaIntoAlphaInputFrameBuffer = frameBuffers[0];
            m_writeLumaIntoAlphaFrameBuffer = frameBuffers[1];
            m_outputFrameBuffer = frameBuffers[2];

            // Configure FBO used to convert the input RGB8 texture into an RGBA8 texture, putting luma into the alpha channel.
            uint writeLumaIntoAlphaInputTexture = TexturedQuad.CreateOpenGLTexture(OpenGL, resolution, true);
            m_writeLumaIntoAlphaInput = new TexturedQuad(OpenGL, writeLumaIntoAlphaInputTexture);
            // Gives the scene pass a depth buffer of the same size as the color texture.
            OpenGL.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, m_interiorProjectorCorrectedDepthRenderBuffer);
            OpenGL.RenderbufferStorage(OpenGL.GL_RENDERBUFFER, OpenGL.GL_DEPTH_COMPONENT, (uint)resolution.Width, (uint)resolution.Height);
            OpenGL.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, 0);
            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaInputFrameBuffer);
            OpenGL.FramebufferTexture2D(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_COLOR_ATTACHMENT0, OpenGL.GL_TEXTURE_2D, writeLumaIntoAlphaInputTexture, 0);
            OpenGL.FramebufferRenderbuffer(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_DEPTH_ATTACHMENT, OpenGL.GL_RENDERBUFFER, m_interiorProjectorCorrectedDepthRenderBuffer);

            var status = OpenGL.CheckFramebufferStatus(OpenGL.GL_FRAMEBUFFER);
            if (status != OpenGL.GL_FRAMEBUFFER_COMPLETE)
            {
                throw new InvalidOperationException(status.ToString());
            }

            // Unbinding keeps the following setup from changing this framebuffer's attachments.
            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);

            // Configure FBO used to apply FXAA to the output, reading and writing an RGBA8 output texture.
            uint writeLumaIntoAlphaOutputTexture = TexturedQuad.CreateOpenGLTexture(OpenGL, resolution, true);
            m_fxaaInput = new TexturedQuad(OpenGL, writeLumaIntoAlphaOutputTexture);
            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaFrameBuffer);
            OpenGL.FramebufferTexture2D(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_COLOR_ATTACHMENT0, OpenGL.GL_TEXTURE_2D, writeLumaIntoAlphaOutputTexture, 0);

            status = OpenGL.CheckFramebufferStatus(OpenGL.GL_FRAMEBUFFER);
            if (status != OpenGL.GL_FRAMEBUFFER_COMPLETE)
            {
                throw new InvalidOperationException(status.ToString());
            }

            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);

            // Configure FBO used to output final rendering, with RGBA color buffer and depth buffer.
            OpenGL.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, m_outputColorRenderBuffer);
            OpenGL.RenderbufferStorage(OpenGL.GL_RENDERBUFFER, OpenGL.GL_RGBA, (uint)resolution.Width, (uint)resolution.Height);
            OpenGL.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, 0);
            OpenGL.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, m_outputDepthRenderBuffer);
            OpenGL.RenderbufferStorage(OpenGL.GL_RENDERBUFFER, OpenGL.GL_DEPTH_COMPONENT, (uint)resolution.Width, (uint)resolution.Height);
            OpenGL.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, 0);
            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);
            OpenGL.FramebufferRenderbuffer(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_COLOR_ATTACHMENT0, OpenGL.GL_RENDERBUFFER, m_outputColorRenderBuffer);
            OpenGL.FramebufferRenderbuffer(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_DEPTH_ATTACHMENT, OpenGL.GL_RENDERBUFFER, m_outputDepthRenderBuffer);
            status = OpenGL.CheckFramebufferStatus(OpenGL.GL_FRAMEBUFFER);
            if (status != OpenGL.GL_FRAMEBUFFER_COMPLETE)
            {
                throw new InvalidOperationException(status.ToString());
            }

            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);
        }

        /// <summary>
        /// Both programs share Quad.vert and AttributeLocationsTextured, and their sources are
        /// loaded from the executing assembly's embedded resources.
        /// </summary>
        private void CreateShaders()
        {
            try
            {
                // Create the fxaaShader.
                var assembly = Assembly.GetExecutingAssembly();
                m_fxaaShader = new ShaderProgram();
                m_fxaaShader.Create(OpenGL,
                    ManifestResourceLoader.LoadTextFile(assembly, @"Shaders\Quad.vert"),
                    ManifestResourceLoader.LoadTextFile(assembly, @"Shaders\FXAA_Default.frag"),
                    AttributeLocationsTextured);
                m_fxaaShader.Bind(OpenGL);
                // Points the sampler at texture unit 0; uniform values stay with the program, so
                // they are set once here.
                OpenGL.Uniform1(OpenGL.GetUniformLocation(m_fxaaShader.ShaderProgramObject, "u_texture"), 0);
                // One pixel's size in texture coordinates, e.g. width 1920 gives about 0.00052;
                // Resolution has a private setter and is only set in the constructor, so this
                // stays valid.
                OpenGL.Uniform2(OpenGL.GetUniformLocation(m_fxaaShader.ShaderProgramObject, "u_RCPFrame"), 1f / Resolution.Width, 1f / Resolution.Height);
                m_fxaaShader.Unbind(OpenGL);

                // Create a shader that calculates a luma value from an incoming color (which is in sRGB space).
                m_writeLumaIntoAlphaShader = new ShaderProgram();
                m_writeLumaIntoAlphaShader.Create(OpenGL,
                    ManifestResourceLoader.LoadTextFile(assembly, @"Shaders\Quad.vert"),
                    ManifestResourceLoader.LoadTextFile(assembly, @"Shaders\LumaInAlpha.frag"),
                    AttributeLocationsTextured);
                m_writeLumaIntoAlphaShader.Bind(OpenGL);
                OpenGL.Uniform1(OpenGL.GetUniformLocation(m_writeLumaIntoAlphaShader.ShaderProgramObject, "u_texture"), 0);
                m_writeLumaIntoAlphaShader.Unbind(OpenGL);
            }
            catch (ShaderCompilationException ex)
            {
                // If a shader compilation error occurs make sure the error text is presented to the user
                // Without this the user will only see that a compile error happened but not what happened
                throw new ShaderCompilationException(ex.Message + Environment.NewLine + Environment.NewLine + ex.CompilerOutput, ex, ex.CompilerOutput);
            }
        }

        /// <summary>
        /// Returns 3 × width × height bytes in BGR order, e.g. 640x480 gives 921600 bytes, with
        /// rows starting at the lower-left origin as ReadPixels delivers them.
        /// </summary>
        public byte[] DoRender()
        {
            // Blending and depth testing are re-enabled on each call because the FXAA passes turn
            // both off.
            OpenGL.Enable(OpenGL.GL_BLEND);
            OpenGL.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);
            if (FXAAEnabled)
                OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaInputFrameBuffer);
            else
                OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);

            OpenGL.ClearColor(0f, 0f, 0f, 1f);
            OpenGL.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);
            OpenGL.Enable(OpenGL.GL_DEPTH_TEST);

            OpenGLDraw?.Invoke(this, OpenGL);
            // Blocks until the scene drawing has completed before its result is used.
            OpenGL.Finish();

            if (FXAAEnabled)
            {
                // Convert the rendered scene into a texture with luma in the alpha channel.
                OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaFrameBuffer);
                WriteLumaIntoAlphaBlit(); // This draws the interior, writing linear luma into the alpha channel and sRGB into the red, green and blue channels.
                // The GL_FRAMEBUFFER bind above set both read and draw targets, so rebinding only
                // the draw target makes the blit copy the luma texture into the output color
                // buffer at equal size.
                OpenGL.BindFramebuffer(OpenGL.GL_DRAW_FRAMEBUFFER, m_outputFrameBuffer);
                OpenGL.BlitFrameBuffer(0, 0, Resolution.Width, Resolution.Height, 0, 0, Resolution.Width, Resolution.Height, OpenGL.GL_COLOR_BUFFER_BIT, OpenGL.GL_LINEAR);
                // Makes the output framebuffer both the read and draw target for the FXAA pass.
                OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);
                FXAABlit();
                OpenGL.Finish();
            }

            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);
            // BGR rows are 3 × width bytes and need not be multiples of 4; width 5 gives 15-byte
            // rows that the default alignment would pad to 16, overrunning the array.
            OpenGL.PixelStore(OpenGL.GL_PACK_ALIGNMENT, 1);
            OpenGL.ReadBuffer(OpenGL.GL_COLOR_ATTACHMENT0);
            byte[] bitmap = new byte[3 * Resolution.Width * Resolution.Height];
            OpenGL.ReadPixels(0, 0, Resolution.Width, Resolution.Height, OpenGL.GL_BGR, OpenGL.GL_UNSIGNED_BYTE, bitmap);
            // Leaves the default framebuffer bound after each call.
            OpenGL.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);

            return bitmap;
        }

        /// <summary>
        /// Copies writeLumaIntoAlphaInputFrameBuffer into writeLumaIntoAlphaFrameBuffer,
        /// putting the luma into the alpha channel.
        /// </summary>
        private void WriteLumaIntoAlphaBlit()
        {
            // With blending and depth testing off, the full-screen quad replaces every pixel,
            // including the luma it writes into alpha.
            OpenGL.Disable(OpenGL.GL_BLEND);
            OpenGL.Disable(OpenGL.GL_DEPTH_TEST);

            m_writeLumaIntoAlphaShader.Bind(OpenGL);
            m_writeLumaIntoAlphaInput.Draw(OpenGL);
            m_writeLumaIntoAlphaShader.Unbind(OpenGL);
        }

        /// <summary>
        /// Copies writeLumaIntoAlphaFrameBuffer into m_outputFrameBuffer,
        /// applying FXAA.
        /// </summary>
        private void FXAABlit()
        {
            // Same reason: the FXAA result fully overwrites the output color buffer.
            OpenGL.Disable(OpenGL.GL_BLEND);
            OpenGL.Disable(OpenGL.GL_DEPTH_TEST);

            m_fxaaShader.Bind(OpenGL);
            m_fxaaInput.Draw(OpenGL);
            m_fxaaShader.Unbind(OpenGL);
        }

        /// <summary>
        /// Attribute locations bound when linking both programs: 0 for position, 1 for texture
        /// coordinates.
        /// </summary>
        public static Dictionary<uint, string> AttributeLocationsTextured { get; } = new Dictionary<uint, string>()
        {
            {0, "i_position"},
            {1, "i_texCoord"}
        };

        /// <summary>
        /// Dispose(false) returns at once, so the GL objects and context are released only through
        /// Dispose().
        /// </summary>
        ~OffScreenRenderer() { Dispose(false); }

        void Dispose(bool disposing)
        {
            // Guards against deleting the GL objects twice, and leaves them alone on the
            // finalizer thread, where their context must not be touched.
            if (m_disposed || !disposing)
                return;

            // GL objects can only be deleted while their context is current.
            OpenGL.MakeCurrent();
            // Renderbuffers, textures, framebuffers and shaders are deleted before the context
            // provider is disposed, because each delete needs the context.
            OpenGL.DeleteRenderbuffers(3, new[] { m_interiorProjectorCorrectedDepthRenderBuffer, m_outputColorRenderBuffer, m_outputDepthRenderBuffer });
            m_fxaaInput?.Destroy(OpenGL);
            m_writeLumaIntoAlphaInput?.Destroy(OpenGL);
            OpenGL.DeleteFramebuffers(3, new[] { m_writeLumaIntoAlphaInputFrameBuffer, m_writeLumaIntoAlphaFrameBuffer, m_outputFrameBuffer });
            m_writeLumaIntoAlphaShader?.Delete(OpenGL);
            m_fxaaShader?.Delete(OpenGL);
            OpenGL.RenderContextProvider.Dispose();
            // After this, a second Dispose returns at the m_disposed guard.
            OpenGL = null;
            m_disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Resources are already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
    }
}
