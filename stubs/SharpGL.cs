// Stand-in for SharpGL (OpenGL for .NET), which no registry here serves. It is a plain renderer
// stand-in: a context is "created" without a GPU, names (textures, buffers, programs) are handed
// out in order, framebuffers report complete, and read-back pixels stay black. Only the members
// that the code calls are here.
using System;
using System.Collections.Generic;
using SharpGL.Version;

namespace SharpGL
{
	public enum RenderContextType
	{
		DIBSection,
		NativeWindow,
		HiddenWindow,
		FBO,
	}

	/// <summary>The (absent) native render context.</summary>
	public sealed class RenderContextProvider : IDisposable
	{
		public bool Disposed { get; private set; }

		public void Dispose()
		{
			Disposed = true;
		}
	}

	public class OpenGL
	{
		public const uint GL_TEXTURE_2D = 0x0DE1;
		public const uint GL_TEXTURE0 = 0x84C0;
		public const uint GL_TEXTURE_MIN_FILTER = 0x2801;
		public const uint GL_TEXTURE_MAG_FILTER = 0x2800;
		public const uint GL_TEXTURE_WRAP_S = 0x2802;
		public const uint GL_TEXTURE_WRAP_T = 0x2803;
		public const uint GL_NEAREST = 0x2600;
		public const uint GL_LINEAR = 0x2601;
		public const uint GL_BGR = 0x80E0;
		public const uint GL_BGRA = 0x80E1;
		public const uint GL_RGBA = 0x1908;
		public const uint GL_UNSIGNED_BYTE = 0x1401;
		public const uint GL_UNSIGNED_SHORT = 0x1403;
		public const uint GL_TRIANGLES = 0x0004;
		public const uint GL_BLEND = 0x0BE2;
		public const uint GL_SRC_ALPHA = 0x0302;
		public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
		public const uint GL_DEPTH_TEST = 0x0B71;
		public const uint GL_LEQUAL = 0x0203;
		public const uint GL_SMOOTH = 0x1D01;
		public const uint GL_NICEST = 0x1102;
		public const uint GL_PERSPECTIVE_CORRECTION_HINT = 0x0C50;
		public const uint GL_COLOR_BUFFER_BIT = 0x00004000;
		public const uint GL_DEPTH_BUFFER_BIT = 0x00000100;
		public const uint GL_DEPTH_COMPONENT = 0x1902;
		public const uint GL_PACK_ALIGNMENT = 0x0D05;
		public const uint GL_FRAMEBUFFER = 0x8D40;
		public const uint GL_DRAW_FRAMEBUFFER = 0x8CA9;
		public const uint GL_RENDERBUFFER = 0x8D41;
		public const uint GL_RENDERBUFFER_EXT = 0x8D41;
		public const uint GL_COLOR_ATTACHMENT0 = 0x8CE0;
		public const uint GL_DEPTH_ATTACHMENT = 0x8D00;
		public const uint GL_FRAMEBUFFER_COMPLETE = 0x8CD5;
		public const uint GL_FRAMEBUFFER_COMPLETE_EXT = 0x8CD5;

		private uint m_lastName;

		public RenderContextProvider RenderContextProvider { get; private set; }
		/// <summary>
		/// Real SharpGL reads these from the driver's GL_VENDOR and GL_RENDERER strings. Here they
		/// are fixed text once Create has run, and null before it.
		/// </summary>
		public string Vendor => RenderContextProvider == null ? null : "none (SharpGL stand-in)";
		public string Renderer => RenderContextProvider == null ? null : "none (SharpGL stand-in)";
		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>
		/// Unlike SharpGL, which builds a context of the requested type and can fail, this ignores
		/// the version, context type, bit depth and parameter and always returns true.
		/// </summary>
		public bool Create(OpenGLVersion openGLVersion, RenderContextType renderContextType, int width, int height, int bitDepth, object parameter)
		{
			RenderContextProvider = new RenderContextProvider();
			SetDimensions(width, height);
			return true;
		}

		public void SetDimensions(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public void MakeCurrent() { }

		internal uint NewName() => ++m_lastName;

		private void Name(uint[] names, long count)
		{
			for (long i = 0; i < count && i < names.Length; i++)
				names[i] = NewName();
		}

		public void GenTextures(int n, uint[] textures) => Name(textures, n);
		public void GenRenderbuffers(uint n, uint[] renderbuffers) => Name(renderbuffers, n);
		public void GenFramebuffers(uint n, uint[] framebuffers) => Name(framebuffers, n);
		/// <summary>
		/// The deletes do nothing, so a name is never freed or handed out again, whereas OpenGL may
		/// reuse deleted names.
		/// </summary>
		public void DeleteTextures(int n, uint[] textures) { }
		public void DeleteRenderbuffers(uint n, uint[] renderbuffers) { }
		public void DeleteFramebuffers(uint n, uint[] framebuffers) { }
		public uint CheckFramebufferStatus(uint target) => GL_FRAMEBUFFER_COMPLETE;

		public void BindTexture(uint target, uint texture) { }
		public void ActiveTexture(uint texture) { }
		public void TexImage2D(uint target, int level, uint internalformat, int width, int height, int border, uint format, uint type, IntPtr pixels) { }
		public void TexParameter(uint target, uint pname, uint param) { }
		public void BindFramebuffer(uint target, uint framebuffer) { }
		public void BindRenderbuffer(uint target, uint renderbuffer) { }
		public void RenderbufferStorage(uint target, uint internalformat, uint width, uint height) { }
		public void FramebufferTexture2D(uint target, uint attachment, uint textarget, uint texture, int level) { }
		public void FramebufferRenderbuffer(uint target, uint attachment, uint renderbuffertarget, uint renderbuffer) { }
		public void BlitFrameBuffer(int srcX0, int srcY0, int srcX1, int srcY1, int dstX0, int dstY0, int dstX1, int dstY1, uint mask, uint filter) { }
		public void Viewport(int x, int y, int width, int height) { }
		public void ShadeModel(uint mode) { }
		public void ClearColor(float red, float green, float blue, float alpha) { }
		public void ClearDepth(double depth) { }
		public void Clear(uint mask) { }
		public void Enable(uint cap) { }
		public void Disable(uint cap) { }
		public void DepthFunc(uint func) { }
		public void Hint(uint target, uint mode) { }
		public void BlendFunc(uint sfactor, uint dfactor) { }
		public void Finish() { }
		public void PixelStore(uint pname, int param) { }
		public void ReadBuffer(uint mode) { }

		/// <summary>Nothing is drawn here, so the pixels read back are black (zeros).</summary>
		public void ReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] pixels)
		{
			Array.Clear(pixels, 0, pixels.Length);
		}

		public void DrawElements(uint mode, int count, uint type, IntPtr indices) { }
		/// <summary>
		/// Every uniform is reported missing as -1, so each Uniform call below has no target. Real
		/// SharpGL asks the driver through glGetUniformLocation.
		/// </summary>
		public int GetUniformLocation(uint program, string name) => -1;
		public void Uniform1(int location, int v0) { }
		public void Uniform2(int location, float v0, float v1) { }
		public void Uniform1(int location, float v0) { }
		public void Uniform4(int location, float v0, float v1, float v2, float v3) { }
		public void UniformMatrix4(int location, int count, bool transpose, float[] value) { }
	}
}

namespace SharpGL.Version
{
	public enum OpenGLVersion
	{
		OpenGL2_1,
		OpenGL3_0,
		OpenGL3_1,
		OpenGL3_2,
		OpenGL3_3,
		OpenGL4_0,
	}
}

namespace SharpGL.Shaders
{
	public class ShaderCompilationException : Exception
	{
		public ShaderCompilationException(string message, string compilerOutput) : base(message)
		{
			CompilerOutput = compilerOutput;
		}

		public ShaderCompilationException(string message, Exception inner, string compilerOutput) : base(message, inner)
		{
			CompilerOutput = compilerOutput;
		}

		public string CompilerOutput { get; }
	}

	public class ShaderProgram
	{
		public uint ShaderProgramObject { get; private set; }

		/// <summary>No compiler here: a program takes any non-empty sources.</summary>
		public void Create(OpenGL gl, string vertexShaderSource, string fragmentShaderSource, Dictionary<uint, string> attributeLocations)
		{
			if (string.IsNullOrEmpty(vertexShaderSource) || string.IsNullOrEmpty(fragmentShaderSource))
				throw new ShaderCompilationException("Empty shader source", "");
			// The attributeLocations argument is ignored here, whereas SharpGL binds each
			// attribute name to its index before linking.
			ShaderProgramObject = gl.NewName();
		}

		public void Bind(OpenGL gl) { }
		public void Unbind(OpenGL gl) { }
		public void Delete(OpenGL gl) { ShaderProgramObject = 0; }
	}
}

namespace SharpGL.VertexBuffers
{
	public class VertexBufferArray
	{
		public uint VertexBufferArrayObject { get; private set; }

		public void Create(OpenGL gl) { VertexBufferArrayObject = gl.NewName(); }
		public void Bind(OpenGL gl) { }
		public void Unbind(OpenGL gl) { }
		public void Delete(OpenGL gl) { VertexBufferArrayObject = 0; }
	}

	/// <summary>A buffer of vertex attributes; the data set is kept as given.</summary>
	public class VertexBuffer
	{
		public uint VertexBufferObject { get; private set; }
		public uint AttributeIndex { get; private set; }
		public float[] Data { get; private set; }
		public int Stride { get; private set; }

		public void Create(OpenGL gl) { VertexBufferObject = gl.NewName(); }
		public void Bind(OpenGL gl) { }

		public void SetData(OpenGL gl, uint attributeIndex, float[] rawData, bool isNormalised, int stride)
		{
			AttributeIndex = attributeIndex;
			Data = rawData;
			Stride = stride;
		}
	}

	/// <summary>A buffer of 16-bit element indices; the data set is kept as given.</summary>
	public class IndexBuffer
	{
		public uint IndexBufferObject { get; private set; }
		public ushort[] Data { get; private set; }

		public void Create(OpenGL gl) { IndexBufferObject = gl.NewName(); }
		public void Bind(OpenGL gl) { }
		public void SetData(OpenGL gl, ushort[] rawData) { Data = rawData; }
	}
}
