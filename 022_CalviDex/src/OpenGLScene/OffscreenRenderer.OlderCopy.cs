/*
 * Renders a caller-drawn scene in a hidden OpenGL 3.3 context and returns the pixels as raw BGR
 * bytes, with optional FXAA anti-aliasing. The constructor must run its steps in order: create the
 * context, size the viewport, build three framebuffers, then compile the two shader programs,
 * because every later GL call needs the context and the shaders read Resolution. DoRender raises
 * OpenGLDraw into the first framebuffer when FXAA is on, or straight into the output framebuffer
 * when it is off. With FXAA, two full-screen quad passes copy luma into alpha and then filter into
 * the output framebuffer before readback. Dispose frees these GL objects and then the context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.ComponentModel;

using MelbeRix;

using SharpGL;
using SharpGL.SceneGraph.Cameras;
using SharpGL.Enumerations;
using SharpGL.Version;
using SharpGL.Shaders;

namespace CalviDex.OpenGLScene
{
    public class OffscreenRenderer : IDisposable
    {
        #region MemberVariables
        /// <summary>
        /// The instance exists from field initialisation, but it has no context until the
        /// constructor calls CreateOpenGlContext.
        /// </summary>
        private OpenGL m_gl = new OpenGL();
        #endregion

        #region Public Properties
        /// <summary>
        /// Set once in the constructor; every buffer and the FXAA pixel-size uniform are sized from
        /// it, so a new size needs a new renderer.
        /// </summary>
        public Size Resolution { get; private set; }

        /// <summary>
        /// Exposes the context so that OpenGLDraw handlers and callers can create their own GL
        /// resources in it.
        /// </summary>
        public OpenGL OpenGL { get { return m_gl; } }
        /// <summary>
        /// Read on each DoRender call, so it can be switched between frames; the buffers for both
        /// paths are always built.
        /// </summary>
        public bool FxaaEnabled { get; set; } = true;
        #endregion

        public OffscreenRenderer(Size resolution)
        {
            Resolution = resolution;
            CreateOpenGlContext();
            SetResolution(resolution.Width, resolution.Height);

            CreateFrameBuffer(resolution);
            CreateShaders();
        }

        /// <summary>
        /// Creates the OpenGL context 
        /// </summary>
        private void CreateOpenGlContext()
        {
            // The hidden window is only 1x1 with 32-bit colour, because drawing goes into
            // framebuffers sized to Resolution and not into that window.
            m_gl.Create(OpenGLVersion.OpenGL3_3, RenderContextType.HiddenWindow, 1, 1, 32, null);

            m_gl.ShadeModel(OpenGL.GL_SMOOTH);                                  // Enables Smooth Shading
            m_gl.ClearColor(0f, 0f, 0f, 1f);                                    // Clear The Background Color To Black
            m_gl.ClearDepth(1.0);											    // Enables Clearing Of The Depth Buffer
            m_gl.Enable(OpenGL.GL_DEPTH_TEST);									// Enables Depth Testing
            m_gl.DepthFunc(OpenGL.GL_LEQUAL);								    // The Type Of Depth Test To Do
            m_gl.Hint(OpenGL.GL_PERSPECTIVE_CORRECTION_HINT, OpenGL.GL_NICEST); // Really Nice Perspective Calculations
        }

        private void SetResolution(int width, int height)
        {
            // Matches the viewport to the framebuffer size, so a full-screen quad covers every
            // pixel of each target.
            m_gl.SetDimensions(width, height);
            m_gl.Viewport(0, 0, width, height);
        }

        #region Multipass FrameBuffer Managment

        /// <summary>
        /// Builds three targets. The first has a colour texture and a depth renderbuffer for the
        /// scene. The second has only a colour texture, because the blit passes draw with depth
        /// testing off. The third has colour and depth renderbuffers and is read back. Each target
        /// is checked for completeness, and a failure throws InvalidOperationException carrying the
        /// numeric status.
        /// </summary>
        private void CreateFrameBuffer(Size resolution)
        {
            uint[] renderBuffers = new uint[3];
            m_gl.GenRenderbuffers((uint)renderBuffers.Length, renderBuffers);
            m_interiorProjectorCorrectedDepthRenderBuffer = renderBuffers[0];
            m_outputColorRenderBuffer = renderBuffers[1];
            m_outputDepthRenderBuffer = renderBuffers[2];


            uint[] frameBuffers = new uint[3];
            m_gl.GenFramebuffers((uint)frameBuffers.Length, frameBuffers);
            m_writeLumaIntoAlphaInputFrameBuffer = frameBuffers[0];
            m_writeLumaIntoAlphaFrameBuffer = frameBuffers[1];
            m_outputFrameBuffer = frameBuffers[2];

            // Create the texture storage for the first multipass
            uint writeLumaIntoAlphaInputTexture = TexturedQuad.CreateOpenGlTexture(m_gl, resolution, true);
            // Wrapping the texture in a quad lets the luma pass draw it across the whole next
            // target.
            m_writeLumaIntoAlphaInput = new TexturedQuad(m_gl, writeLumaIntoAlphaInputTexture, 2, 2, 1f, 2f);

            // Assamble first frame buffer
            m_gl.BindRenderbuffer(OpenGL.GL_RENDERBUFFER_EXT, m_interiorProjectorCorrectedDepthRenderBuffer);
            m_gl.RenderbufferStorage(OpenGL.GL_RENDERBUFFER_EXT, OpenGL.GL_DEPTH_COMPONENT, (uint)resolution.Width, (uint)resolution.Height);
            m_gl.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, 0); // setting the bind spot back to nothing when I am finished with it.

            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaInputFrameBuffer);
            // The scene pass writes into this texture, and the luma pass then samples it.
            m_gl.FramebufferTexture2D(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_COLOR_ATTACHMENT0, OpenGL.GL_TEXTURE_2D, writeLumaIntoAlphaInputTexture, 0);
            m_gl.FramebufferRenderbuffer(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_DEPTH_ATTACHMENT, OpenGL.GL_RENDERBUFFER, m_interiorProjectorCorrectedDepthRenderBuffer);
            uint inputStatus = m_gl.CheckFramebufferStatus(OpenGL.GL_FRAMEBUFFER);
            if (inputStatus != OpenGL.GL_FRAMEBUFFER_COMPLETE_EXT)
                throw new InvalidOperationException(inputStatus.ToString());
            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);


            // Create the textures for the seconds multipass
            uint fxaaInputTexture = TexturedQuad.CreateOpenGlTexture(m_gl, resolution, true);
            // The luma pass writes this texture, and the FXAA pass samples it.
            m_fxaaInput = new TexturedQuad(m_gl, fxaaInputTexture, 2, 2, 1f, 2f);

            // Assamble second frame buffer
            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaFrameBuffer);
            m_gl.FramebufferTexture2D(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_COLOR_ATTACHMENT0, OpenGL.GL_TEXTURE_2D, fxaaInputTexture, 0);
            uint lumaStatus = m_gl.CheckFramebufferStatus(OpenGL.GL_FRAMEBUFFER);
            if (lumaStatus != OpenGL.GL_FRAMEBUFFER_COMPLETE_EXT)
                throw new InvalidOperationException(lumaStatus.ToString());
            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);


            //Create separate output buffer
            m_gl.BindRenderbuffer(OpenGL.GL_RENDERBUFFER_EXT, m_outputColorRenderBuffer);
            // The output colour can be a renderbuffer rather than a texture because it is only
            // read by ReadPixels, never sampled by a shader.
            m_gl.RenderbufferStorage(OpenGL.GL_RENDERBUFFER_EXT, OpenGL.GL_RGBA, (uint)resolution.Width, (uint)resolution.Height);
            m_gl.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, 0);

            m_gl.BindRenderbuffer(OpenGL.GL_RENDERBUFFER_EXT, m_outputDepthRenderBuffer);
            m_gl.RenderbufferStorage(OpenGL.GL_RENDERBUFFER_EXT, OpenGL.GL_DEPTH_COMPONENT, (uint)resolution.Width, (uint)resolution.Height);
            m_gl.BindRenderbuffer(OpenGL.GL_RENDERBUFFER, 0); // setting the bind spot back to nothing when I am finished with it.

            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);
            m_gl.FramebufferRenderbuffer(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_COLOR_ATTACHMENT0, OpenGL.GL_RENDERBUFFER, m_outputColorRenderBuffer);
            // A depth attachment here lets the non-FXAA path draw the scene with depth testing
            // directly into the output.
            m_gl.FramebufferRenderbuffer(OpenGL.GL_FRAMEBUFFER, OpenGL.GL_DEPTH_ATTACHMENT, OpenGL.GL_RENDERBUFFER, m_outputDepthRenderBuffer);
            uint outputStatus = m_gl.CheckFramebufferStatus(OpenGL.GL_FRAMEBUFFER);
            if (outputStatus != OpenGL.GL_FRAMEBUFFER_COMPLETE_EXT)
                throw new InvalidOperationException(outputStatus.ToString());
            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0);
        }

        #endregion

        /// <summary>
        /// Both programs share Quad.vert, loaded from embedded resources, and bind attribute
        /// locations from AttributeLocationsTextured.
        /// </summary>
        private void CreateShaders()
        {
            try
            {
                Assembly a = Assembly.GetExecutingAssembly();

                m_fxaaShader = new ShaderProgram();
                m_fxaaShader.Create(
                    m_gl,
                    ManifestResourceLoader.LoadTextFile(a, @"Shaders\Quad.vert"),
                    ManifestResourceLoader.LoadTextFile(a, @"Shaders\FXAA_Default.frag"),
                    AttributeLocationsTextured);

                // glUniform sets values on the program that is currently in use, so each program
                // is bound before its uniforms are set.
                m_fxaaShader.Bind(m_gl);
                m_gl.Uniform1(m_gl.GetUniformLocation(m_fxaaShader.ShaderProgramObject, "u_texture"), 0);
                // Reciprocal pixel size; for example, 1920x1080 gives about (0.00052, 0.00093). It
                // is fixed here, so Resolution must already be set.
                m_gl.Uniform2(m_gl.GetUniformLocation(m_fxaaShader.ShaderProgramObject, "u_RCPFrame"), 1.0f / Resolution.Width, 1.0f / Resolution.Height);
                m_fxaaShader.Unbind(m_gl);


                m_writeLumaIntoAlphaShader = new ShaderProgram();
                m_writeLumaIntoAlphaShader.Create(
                    m_gl,
                    ManifestResourceLoader.LoadTextFile(a, @"Shaders\Quad.vert"),
                    ManifestResourceLoader.LoadTextFile(a, @"Shaders\LumaInAlpha.frag"),
                    AttributeLocationsTextured);
                m_writeLumaIntoAlphaShader.Bind(m_gl);
                m_gl.Uniform1(m_gl.GetUniformLocation(m_writeLumaIntoAlphaShader.ShaderProgramObject, "u_texture"), 0);
                m_writeLumaIntoAlphaShader.Unbind(m_gl);
            }
            catch (ShaderCompilationException ex)
            {
                // Rethrows with the compiler log appended, so the shader errors appear in the
                // exception message itself.
                throw new ShaderCompilationException(ex.Message + Environment.NewLine + Environment.NewLine + ex.CompilerOutput, ex, ex.CompilerOutput);
            }
        }

        /// <summary>
        /// Returns 3 * Width * Height bytes, with the bottom row first because ReadPixels starts at
        /// the lower-left corner; 640x480 gives 921600 bytes.
        /// </summary>
        public byte[] DoRender()
        {
            // Blending applies to the scene pass only; the blit passes turn it off, so it is
            // turned back on at the start of every call.
            m_gl.Enable(OpenGL.GL_BLEND); //Enables blending.
            m_gl.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);


            //Pass1: render the scene
            if (FxaaEnabled)
                m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaInputFrameBuffer);
            else
                m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);

            m_gl.ClearColor(0.0f, 0.0f, 0.0f, 1.0f);
            m_gl.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);

            // Turned back on here because both blit passes leave depth testing off after a
            // previous FXAA frame.
            m_gl.Enable(OpenGL.GL_DEPTH_TEST);
            // With no handler attached, the output is just the black clear colour.
            OpenGLDraw?.Invoke(this, m_gl);
            m_gl.Finish();

            if(FxaaEnabled)    
            {
                //Pass2: write luma into alpha 
                m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_writeLumaIntoAlphaFrameBuffer);
                WriteLumaIntoAlphaBlit();

                //Pass3: FXAA shader renders framebuffer2 (greyscale w/ alpha)
                m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);
                FXAABlit();
                m_gl.Finish();
            }

            // Bound again so that both paths read from the same output target.
            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, m_outputFrameBuffer);
            // Without 1-byte packing, rows would be padded to 4 bytes; a width of 3 gives 9-byte
            // rows padded to 12, which overruns a buffer sized 3 * W * H.
            m_gl.PixelStore(OpenGL.GL_PACK_ALIGNMENT, 1); //sets the allignment to byte packing
            m_gl.ReadBuffer(OpenGL.GL_COLOR_ATTACHMENT0);

            byte[] data = new byte[3 * Resolution.Width * Resolution.Height];
            // BGR order matches the in-memory byte layout of a 24-bit System.Drawing bitmap.
            m_gl.ReadPixels(0, 0, Resolution.Width, Resolution.Height, OpenGL.GL_BGR, OpenGL.GL_UNSIGNED_BYTE, data);

            m_gl.BindFramebuffer(OpenGL.GL_FRAMEBUFFER, 0); //unbinds the framebuffer

            return data;
        }

        /// <summary>
        /// This renders the incoming multipassed FBO/texture to the screen and makes the luma information inside the alpha channel.
        /// </summary>
        private void WriteLumaIntoAlphaBlit()
        {  
      
            // Blending is off so the quad overwrites the target, and depth testing is off because
            // this target has no depth attachment.
            m_gl.Disable(OpenGL.GL_BLEND); //Disables additive blending.
            m_gl.Disable(OpenGL.GL_DEPTH_TEST);
            
            m_writeLumaIntoAlphaShader.Bind(m_gl);

            // Samples the scene texture on unit 0, which the shader's u_texture was set to, and
            // fills the target bound by DoRender.
            m_writeLumaIntoAlphaInput.Draw(m_gl);
            
            m_writeLumaIntoAlphaShader.Unbind(m_gl);
        }

        /// <summary>
        /// This renders the luma-in-alpha texture through the FXAA shader.
        /// </summary>
        private void FXAABlit()
        {
            // Same state as the luma pass, so the filtered quad replaces the output contents
            // outright.
            m_gl.Disable(OpenGL.GL_BLEND); //Disables additive blending.
            m_gl.Disable(OpenGL.GL_DEPTH_TEST);

            m_fxaaShader.Bind(m_gl);

            // Draws the luma-in-alpha texture into the output framebuffer, which DoRender bound
            // just before this call.
            m_fxaaInput.Draw(m_gl);
            m_fxaaShader.Unbind(m_gl);
        }

        #region Dispose
        /// <summary>
        /// Works only on the first call with disposing true. The context is made current first,
        /// because GL deletes act on the current context, and the GL objects go before the context
        /// provider. m_gl is set to null afterwards, so any later use of this renderer throws
        /// NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                m_gl.MakeCurrent();

                m_gl.DeleteRenderbuffers(3, new uint[] { 
                    m_interiorProjectorCorrectedDepthRenderBuffer,
                    m_outputColorRenderBuffer,
                    m_outputDepthRenderBuffer});

                m_fxaaInput?.Destroy(m_gl);
                m_writeLumaIntoAlphaInput?.Destroy(m_gl);
                
                m_gl.DeleteFramebuffers(3, new uint[] { 
                    m_writeLumaIntoAlphaInputFrameBuffer,
                    m_writeLumaIntoAlphaFrameBuffer, 
                    m_outputFrameBuffer
                });

                m_writeLumaIntoAlphaShader?.Delete(m_gl);
                m_fxaaShader?.Delete(m_gl);
                ((IDisposable)m_gl.RenderContextProvider).Dispose();
                m_gl = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Passes false, so Dispose(bool) does no GL work on this path.
        /// </summary>
        ~OffscreenRenderer()        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }        

        #endregion        

        /// <summary>
        /// Raised once per DoRender, after the target framebuffer is bound and cleared and depth
        /// testing is on.
        /// </summary>
        [Category("SharpGL")]
        [Description("Called whenever OpenGL drawing can should occur.")]
        public event EventHandler<OpenGL> OpenGLDraw;

        #region Multipass

        private uint m_writeLumaIntoAlphaInputFrameBuffer;
        private uint m_interiorProjectorCorrectedDepthRenderBuffer;
        private TexturedQuad m_writeLumaIntoAlphaInput;
        private ShaderProgram m_writeLumaIntoAlphaShader;

        private uint m_writeLumaIntoAlphaFrameBuffer;
        private TexturedQuad m_fxaaInput;
        private ShaderProgram m_fxaaShader;

        private uint m_outputFrameBuffer;
        private uint m_outputColorRenderBuffer;
        private uint m_outputDepthRenderBuffer;

        /// <summary>
        /// Gives fixed locations 0 and 1 to the vertex position and texture-coordinate inputs of
        /// both quad programs.
        /// </summary>
        public static Dictionary<uint, string> AttributeLocationsTextured = new Dictionary<uint, string>()
        {
            { 0, "i_position" },
            { 1, "i_texCoord" }
        };

        /// <summary>
        /// Set after the first full dispose, so later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls



        #endregion
    }
}
