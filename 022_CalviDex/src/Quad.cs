/*
 * Builds a flat grid mesh in GPU buffers and draws it as indexed triangles. Each constructor calls
 * GenerateGeometry, which creates and binds a vertex array object. While that object is bound, it
 * fills buffers for positions at attribute 0, texture coordinates at attribute 1, and 16-bit
 * indices, so these bindings are recorded in the object. The returned index count is kept for
 * Draw, and after Destroy clears the array, Draw does nothing.
 */
using SharpGL;
using System;
using static SharpGL.OpenGL;
using SharpGL.VertexBuffers;

namespace CalviDex
{
    /// <summary>
    /// Simple quadratic mesh geometry, rendered by rasterizing two triangles.
    /// </summary>
    internal partial class Quad : IOpenGLObject
    {
        private VertexBufferArray m_vertexBuffer = null;
        /// <summary>
        /// Number of ushort indices, six per grid cell; a 2 by 2 grid has one cell and so 6
        /// indices.
        /// </summary>
        private readonly int m_indexCount;

        public Quad(OpenGL gl, int xNumVertices, int yNumVertices, float aspectRatio = 1, float scale = 1)
        {
            m_indexCount = GenerateGeometry(gl, 0, xNumVertices, yNumVertices, aspectRatio, scale);
        }

        /// <summary>
        /// A 2 by 2 grid is just the four corners, giving two triangles.
        /// </summary>
        public Quad(OpenGL gl, float aspectRatio = 1, float scale = 1)
        {
            m_indexCount = GenerateGeometry(gl, 0, 2, 2, aspectRatio, scale);
        }

        public override void Draw(OpenGL gl)
        {
            if (m_vertexBuffer == null)
                return;

            m_vertexBuffer.Bind(gl);
            // With the vertex array bound, IntPtr.Zero is an offset into its bound index buffer,
            // not a client-side pointer.
            gl.DrawElements(GL_TRIANGLES, m_indexCount, GL_UNSIGNED_SHORT, IntPtr.Zero);
            m_vertexBuffer.Unbind(gl);
        }

        public override void Destroy(OpenGL gl)
        {
            // The null-conditional call and the reset let Destroy run more than once.
            m_vertexBuffer?.Delete(gl);
            m_vertexBuffer = null;
        }

        private int GenerateGeometry(OpenGL gl, uint vertexAttributeLocation, int xNumVertices, int yNumVertices, float aspectRatio, float scale)
        {
            m_vertexBuffer = new VertexBufferArray();
            m_vertexBuffer.Create(gl);
            // Binding first makes the buffer and attribute setup below land in this vertex array;
            // the unbind afterwards keeps later buffer calls from changing it.
            m_vertexBuffer.Bind(gl);

            CreateVertexBuffer(gl, vertexAttributeLocation, xNumVertices, yNumVertices, aspectRatio, scale);
            CreateTextureCoordinateBuffer(gl, 1, xNumVertices, yNumVertices);
            int indexCount = CreateIndexBuffer(gl, xNumVertices, yNumVertices);

            m_vertexBuffer.Unbind(gl);

            return indexCount;
        }

        /// <summary>
        /// Positions of a grid of xNumVertices by yNumVertices, row by row from the bottom: x spans
        /// -aspectRatio*scale..aspectRatio*scale and y -scale..scale at z = 0, so aspect 1 and
        /// scale 1 fill the whole viewport.
        /// </summary>
        private void CreateVertexBuffer(OpenGL gl, uint vertexAttributeLocation, int xNumVertices, int yNumVertices, float aspectRatio, float scale)
        {
            var vertices = new float[xNumVertices * yNumVertices * 3];
            int k = 0;
            for (int y = 0; y < yNumVertices; ++y)
            {
                for (int x = 0; x < xNumVertices; ++x)
                {
                    // Each axis needs at least two vertices, or the divisor is zero; with 3
                    // vertices, aspect 2 and scale 1, x takes the values -2, 0 and 2.
                    vertices[k++] = (2f * x / (xNumVertices - 1) - 1f) * aspectRatio * scale;
                    vertices[k++] = (2f * y / (yNumVertices - 1) - 1f) * scale;
                    vertices[k++] = 0f;
                }
            }
            var buffer = new VertexBuffer();
            buffer.Create(gl);
            buffer.Bind(gl);
            // Three floats per vertex, not normalized, attached to the given attribute location.
            buffer.SetData(gl, vertexAttributeLocation, vertices, false, 3);
        }

        /// <summary>
        /// Texture coordinates of the same grid: u runs 0..1 left to right and v 0..1 bottom to top.
        /// </summary>
        private void CreateTextureCoordinateBuffer(OpenGL gl, uint textureCoordinateAttributeLocation, int xNumVertices, int yNumVertices)
        {
            var texCoords = new float[xNumVertices * yNumVertices * 2];
            int k = 0;
            for (int y = 0; y < yNumVertices; ++y)
            {
                for (int x = 0; x < xNumVertices; ++x)
                {
                    texCoords[k++] = (float)x / (xNumVertices - 1);
                    texCoords[k++] = (float)y / (yNumVertices - 1);
                }
            }
            var buffer = new VertexBuffer();
            buffer.Create(gl);
            buffer.Bind(gl);
            buffer.SetData(gl, textureCoordinateAttributeLocation, texCoords, false, 2);
        }

        /// <summary>
        /// Two counter-clockwise triangles per grid cell; returns the number of indices.
        /// </summary>
        private int CreateIndexBuffer(OpenGL gl, int xNumVertices, int yNumVertices)
        {
            // Indices are 16-bit, so vertex numbers above 65535 would wrap in the casts below.
            var indices = new ushort[(xNumVertices - 1) * (yNumVertices - 1) * 6];
            int k = 0;
            for (int y = 0; y < yNumVertices - 1; ++y)
            {
                for (int x = 0; x < xNumVertices - 1; ++x)
                {
                    var bottomLeft = (ushort)(y * xNumVertices + x);
                    var bottomRight = (ushort)(bottomLeft + 1);
                    var topLeft = (ushort)(bottomLeft + xNumVertices);
                    var topRight = (ushort)(topLeft + 1);
                    // For a grid 3 vertices wide, the first cell yields the triangles 0,1,3 and
                    // 1,4,3.
                    indices[k++] = bottomLeft;
                    indices[k++] = bottomRight;
                    indices[k++] = topLeft;
                    indices[k++] = bottomRight;
                    indices[k++] = topRight;
                    indices[k++] = topLeft;
                }
            }
            var buffer = new IndexBuffer();
            buffer.Create(gl);
            buffer.Bind(gl);
            buffer.SetData(gl, indices);
            // The caller stores this length as the element count for DrawElements.
            return indices.Length;
        }
    }
}
