using SharpGL;
using System;
using System.Drawing.Imaging;
using System.Drawing;
using static SharpGL.OpenGL;
using System.Collections.Generic;

namespace CalviDex
{
    /// <summary>
    /// A textured quad, that can be used multiple times in a scene to display an image (e.g. for full-screen image quad)
    /// or create other textured objects.
    /// </summary>
    internal sealed class TexturedQuad : Quad
    {
        /// <summary>
        /// Creates a new texture quad from a bitmap.
        /// </summary>
        /// 
        /// <param name="gl">The OpenGL instance.</param>
        /// <param name="image">The image to use.</param>
        /// <param name="edgeVertexCount">Number of vertices along the quad edges, min. 2.</param>
        /// <param name="filtered">Flag that determines if texture should be pixelated (false) or blurred (true).</param>
        /// <returns>The new textured quad instance.</returns>
        public static TexturedQuad FromBitmap(OpenGL gl, Bitmap image, int edgeVertexCount, bool filtered = true)
        {
            // Edge counts below 2 are raised to 2, because a grid needs at least its corners. The
            // aspect ratio is width over height, e.g. 1920 by 1080 gives about 1.78.
            var quad = new TexturedQuad(gl, Math.Max(2, edgeVertexCount), Math.Max(2, edgeVertexCount), (float)image.Width / image.Height);
            quad.AddTexture(CreateOpenGLTexture(gl, image, filtered));

            return quad;
        }

        public static TexturedQuad FromBitmaps(OpenGL gl, IList<(Bitmap, bool)> images, int edgeVertexCount)
        {
            // At least one image is required because the first one sets the aspect ratio for the
            // whole quad; the other images may differ in size.
            System.Diagnostics.Trace.Assert(images.Count > 0);

            var quad = new TexturedQuad(gl, Math.Max(2, edgeVertexCount), Math.Max(2, edgeVertexCount), (float)images[0].Item1.Width / images[0].Item1.Height);
            for (int i = 0; i < images.Count; ++i)
            {
                // Textures are added in list order, so image i is bound to texture unit i when
                // drawing.
                quad.AddTexture(CreateOpenGLTexture(gl, images[i].Item1, images[i].Item2));
            }

            return quad;
        }

        /// <summary>
        /// Create a texture from a Bitmap
        /// </summary>
        /// 
        /// <param name="gl">the OpenGL instance</param>
        /// <param name="bitmap">bitmap to use as texture</param>
        /// <param name="filtered">flag that determines if texture should be pixelated (false) or blurred (true)</param>
        /// <returns>the created texture</returns>
        public static uint CreateOpenGLTexture(OpenGL gl, Bitmap bitmap, bool filtered = true)
        {
            // Create a texture id for the texture.
            uint[] textureIDs = new uint[1];
            gl.GenTextures(1, textureIDs);

            var textureID = textureIDs[0];
            // Bind it to the texture unit.
            gl.BindTexture(GL_TEXTURE_2D, textureID);
            // GDI+ stores pixels in blue-green-red order, so the upload uses BGR or BGRA formats,
            // while the texture is stored as RGBA either way.
            uint glBitmapFormat;
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    glBitmapFormat = GL_BGR;
                    break;

                case PixelFormat.Format32bppArgb:
                    glBitmapFormat = GL_BGRA;
                    break;

                default:
                    // Only 24 and 32 bit pixel formats are accepted; any other format throws, and
                    // the texture id already generated is not deleted.
                    System.Diagnostics.Trace.Assert(false, $"Unsupported image format {bitmap.PixelFormat}");
                    throw new System.ArgumentException($"Unsupported image format {bitmap.PixelFormat}");
            }

            // Get the bitmap bits.
            var bitData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly, bitmap.PixelFormat);
            // Create the texture from the bitmap.
            gl.TexImage2D(GL_TEXTURE_2D,
                0,
                6408, // GL_RGBA
                bitmap.Width,
                bitmap.Height,
                0,
                glBitmapFormat,
                GL_UNSIGNED_BYTE,
                bitData.Scan0);
            // Unlock the bits.
            bitmap.UnlockBits(bitData);

            if (filtered)
            {
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MIN_FILTER, GL_LINEAR);
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MAG_FILTER, GL_LINEAR);
            }
            else
            {
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MIN_FILTER, GL_NEAREST);
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MAG_FILTER, GL_NEAREST);
            }

            // Edge clamping keeps linear filtering from blending in pixels from the opposite
            // border.
            gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_WRAP_S, 33071);
            gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_WRAP_T, 33071);

            // Unbinding keeps later texture calls from changing this texture.
            gl.BindTexture(GL_TEXTURE_2D, 0);
            return textureID;
        }

        public static uint CreateOpenGLTexture(OpenGL gl, Size size, bool filtered = true)
        {
            // Create a texture id for the texture.
            uint[] textureIDs = new uint[1];
            gl.GenTextures(1, textureIDs);

            var textureID = textureIDs[0];
            // Bind it to the texture unit.
            gl.BindTexture(GL_TEXTURE_2D, textureID);
            
            // The null data pointer leaves the contents undefined; this texture is meant to be
            // filled later, for example as a render target.
            gl.TexImage2D(GL_TEXTURE_2D, 0, 6408 /* GL_RGBA */, size.Width, size.Height, 0, 6408 /* GL_RGBA */,
							GL_UNSIGNED_BYTE, System.IntPtr.Zero);

            if (filtered)
            {
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MIN_FILTER, GL_LINEAR);
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MAG_FILTER, GL_LINEAR);
            }
            else
            {
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MIN_FILTER, GL_NEAREST);
                gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_MAG_FILTER, GL_NEAREST);
            }

            gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_WRAP_S, 33071);
            gl.TexParameter(GL_TEXTURE_2D, GL_TEXTURE_WRAP_T, 33071);

            gl.BindTexture(GL_TEXTURE_2D, 0);
            return textureID;
        }

        /// <summary>
        /// The texture ids are owned by this quad and are deleted in Destroy, including ids passed
        /// in from outside.
        /// </summary>
        private readonly List<uint> m_textures = new List<uint>();

        public TexturedQuad(OpenGL gl, Size size, bool filtered = true, 
                            int xNumVertices = 2, int yNumVertices = 2, 
                            float aspectRatio = 1, float scale = 1) : base(gl, xNumVertices, yNumVertices, aspectRatio, scale)
        {
            AddTexture(CreateOpenGLTexture(gl, size, filtered));
        }

        public TexturedQuad(OpenGL gl, 
                            int xNumVertices = 2, int yNumVertices = 2, 
                            float aspectRatio = 1, float scale = 1) : base(gl, xNumVertices, yNumVertices, aspectRatio, scale)
        {
        }

        public TexturedQuad(OpenGL gl, uint texture,
                            int xNumVertices = 2, int yNumVertices = 2, 
                            float aspectRatio = 1, float scale = 1) : base(gl, xNumVertices, yNumVertices, aspectRatio, scale)
        {
            AddTexture(texture);
        }

        public override void Draw(OpenGL gl)
        {
            if (m_textures.Count == 0)
                return; // can't draw anything if we have no textures
            
            // Each texture goes to its own texture unit, starting at unit 0, so the shader
            // samplers must use matching unit numbers.
            for (int i = 0; i < m_textures.Count; ++i)
            {
                gl.ActiveTexture((uint)(GL_TEXTURE0 + i));
                gl.BindTexture(GL_TEXTURE_2D, m_textures[i]);
            }

            base.Draw(gl);

            // Only the last active texture unit is unbound here; lower units keep their textures
            // bound.
            gl.BindTexture(GL_TEXTURE_2D, 0);
        }

        public override void Destroy(OpenGL gl)
        {
            // Textures are freed first, then the geometry; clearing the list makes Draw return
            // early afterwards.
            gl.DeleteTextures(m_textures.Count, m_textures.ToArray());
            m_textures.Clear();
            base.Destroy(gl);
        }

        public void AddTexture(uint texture)
        {
            m_textures.Add(texture);
        }
        
    }
}
