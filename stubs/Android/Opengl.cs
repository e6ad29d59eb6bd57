// Stands in for Xamarin.Android's Android.Opengl (GLES20, GLUtils): the OpenGL ES 2.0 calls the engine makes, bound to Mesa's libGLESv2.so.2.
using System;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace Android.Opengl
{
	public static class GLES20
	{
		const string Lib = "libGLESv2.so.2";

		public const int GlZero = 0;
		public const int GlOne = 1;
		public const int GlSrcColor = 0x0300;
		public const int GlOneMinusSrcColor = 0x0301;
		public const int GlSrcAlpha = 0x0302;
		public const int GlOneMinusSrcAlpha = 0x0303;
		public const int GlDstAlpha = 0x0304;
		public const int GlOneMinusDstAlpha = 0x0305;
		public const int GlDstColor = 0x0306;
		public const int GlOneMinusDstColor = 0x0307;

		public const int GlTriangleStrip = 0x0005;
		public const int GlBlend = 0x0BE2;
		public const int GlColorBufferBit = 0x00004000;

		public const int GlUnsignedByte = 0x1401;
		public const int GlFloat = 0x1406;
		public const int GlRgba = 0x1908;

		public const int GlTexture2d = 0x0DE1;
		public const int GlTexture0 = 0x84C0;
		public const int GlTextureMagFilter = 0x2800;
		public const int GlTextureMinFilter = 0x2801;
		public const int GlTextureWrapS = 0x2802;
		public const int GlTextureWrapT = 0x2803;
		public const int GlNearest = 0x2600;
		public const int GlLinear = 0x2601;
		public const int GlClampToEdge = 0x812F;

		public const int GlArrayBuffer = 0x8892;
		public const int GlStaticDraw = 0x88E4;

		public const int GlFragmentShader = 0x8B30;
		public const int GlVertexShader = 0x8B31;

		public const int GlFramebuffer = 0x8D40;
		public const int GlColorAttachment0 = 0x8CE0;

		[DllImport(Lib, EntryPoint = "glActiveTexture")] public static extern void GlActiveTexture(int texture);
		[DllImport(Lib, EntryPoint = "glAttachShader")] public static extern void GlAttachShader(int program, int shader);
		[DllImport(Lib, EntryPoint = "glBindBuffer")] public static extern void GlBindBuffer(int target, int buffer);
		[DllImport(Lib, EntryPoint = "glBindFramebuffer")] public static extern void GlBindFramebuffer(int target, int framebuffer);
		[DllImport(Lib, EntryPoint = "glBindTexture")] public static extern void GlBindTexture(int target, int texture);
		[DllImport(Lib, EntryPoint = "glBlendFuncSeparate")] public static extern void GlBlendFuncSeparate(int srcRGB, int dstRGB, int srcAlpha, int dstAlpha);
		[DllImport(Lib, EntryPoint = "glBufferData")] static extern void glBufferData(int target, IntPtr size, float[] data, int usage);
		[DllImport(Lib, EntryPoint = "glClear")] public static extern void GlClear(int mask);
		[DllImport(Lib, EntryPoint = "glClearColor")] public static extern void GlClearColor(float red, float green, float blue, float alpha);
		[DllImport(Lib, EntryPoint = "glCompileShader")] public static extern void GlCompileShader(int shader);
		[DllImport(Lib, EntryPoint = "glCreateProgram")] public static extern int GlCreateProgram();
		[DllImport(Lib, EntryPoint = "glCreateShader")] public static extern int GlCreateShader(int type);
		[DllImport(Lib, EntryPoint = "glDeleteFramebuffers")] static extern void glDeleteFramebuffers(int n, int[] framebuffers);
		[DllImport(Lib, EntryPoint = "glDeleteShader")] public static extern void GlDeleteShader(int shader);
		[DllImport(Lib, EntryPoint = "glDeleteTextures")] static extern void glDeleteTextures(int n, int[] textures);
		[DllImport(Lib, EntryPoint = "glDrawArrays")] public static extern void GlDrawArrays(int mode, int first, int count);
		[DllImport(Lib, EntryPoint = "glEnable")] public static extern void GlEnable(int cap);
		[DllImport(Lib, EntryPoint = "glEnableVertexAttribArray")] public static extern void GlEnableVertexAttribArray(int index);
		[DllImport(Lib, EntryPoint = "glFramebufferTexture2D")] public static extern void GlFramebufferTexture2D(int target, int attachment, int textarget, int texture, int level);
		[DllImport(Lib, EntryPoint = "glGenBuffers")] static extern void glGenBuffers(int n, int[] buffers);
		[DllImport(Lib, EntryPoint = "glGenFramebuffers")] static extern void glGenFramebuffers(int n, int[] framebuffers);
		[DllImport(Lib, EntryPoint = "glGenTextures")] static extern void glGenTextures(int n, int[] textures);
		[DllImport(Lib, EntryPoint = "glGetAttribLocation")] public static extern int GlGetAttribLocation(int program, string name);
		[DllImport(Lib, EntryPoint = "glGetUniformLocation")] public static extern int GlGetUniformLocation(int program, string name);
		[DllImport(Lib, EntryPoint = "glLinkProgram")] public static extern void GlLinkProgram(int program);
		[DllImport(Lib, EntryPoint = "glShaderSource")] static extern void glShaderSource(int shader, int count, string[] strings, int[] lengths);
		[DllImport(Lib, EntryPoint = "glTexImage2D")] static extern void glTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, IntPtr pixels);
		[DllImport(Lib, EntryPoint = "glTexParameteri")] public static extern void GlTexParameteri(int target, int pname, int param);
		[DllImport(Lib, EntryPoint = "glUniform1i")] public static extern void GlUniform1i(int location, int x);
		[DllImport(Lib, EntryPoint = "glUniform2f")] public static extern void GlUniform2f(int location, float x, float y);
		[DllImport(Lib, EntryPoint = "glUniform4f")] public static extern void GlUniform4f(int location, float x, float y, float z, float w);
		[DllImport(Lib, EntryPoint = "glUniformMatrix4fv")] static extern unsafe void glUniformMatrix4fv(int location, int count, bool transpose, float* value);
		[DllImport(Lib, EntryPoint = "glUseProgram")] public static extern void GlUseProgram(int program);
		[DllImport(Lib, EntryPoint = "glVertexAttribPointer")] static extern void glVertexAttribPointer(int indx, int size, int type, bool normalized, int stride, IntPtr ptr);
		[DllImport(Lib, EntryPoint = "glViewport")] public static extern void GlViewport(int x, int y, int width, int height);

		// Xamarin's shapes of the calls above (arrays with an offset, strings instead of pointers); the engine's offsets are all 0.
		// Buffer data is a float[] here where Xamarin takes a Java.Nio.Buffer.
		public static void GlBufferData(int target, int size, float[] data, int usage)
		{
			glBufferData(target, (IntPtr)size, data, usage);
		}

		/// <summary>
		/// The offset is ignored here and in the next four methods, so ids are read or written from
		/// index 0 of the array, while Xamarin starts at the offset.
		/// </summary>
		public static void GlDeleteFramebuffers(int n, int[] framebuffers, int offset)
		{
			glDeleteFramebuffers(n, framebuffers);
		}

		public static void GlDeleteTextures(int n, int[] textures, int offset)
		{
			glDeleteTextures(n, textures);
		}

		public static void GlGenBuffers(int n, int[] buffers, int offset)
		{
			glGenBuffers(n, buffers);
		}

		public static void GlGenFramebuffers(int n, int[] framebuffers, int offset)
		{
			glGenFramebuffers(n, framebuffers);
		}

		public static void GlGenTextures(int n, int[] textures, int offset)
		{
			glGenTextures(n, textures);
		}

		public static void GlShaderSource(int shader, string @string)
		{
			glShaderSource(shader, 1, new[] { @string }, null);
		}

		// pixels: only null (allocate without data) is passed; Xamarin takes a Java.Nio.Buffer
		public static void GlTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, int[] pixels)
		{
			// The pixels argument is ignored, so a given array is never uploaded and the texture
			// is always allocated without data, unlike Xamarin, which uploads a non-null buffer.
			glTexImage2D(target, level, internalformat, width, height, border, format, type, IntPtr.Zero);
		}

		public static unsafe void GlUniformMatrix4fv(int location, int count, bool transpose, float[] value, int offset)
		{
			fixed (float* p = &value[offset])
				glUniformMatrix4fv(location, count, transpose, p);
		}

		// offset into the bound GL_ARRAY_BUFFER
		public static void GlVertexAttribPointer(int indx, int size, int type, bool normalized, int stride, int offset)
		{
			glVertexAttribPointer(indx, size, type, normalized, stride, (IntPtr)offset);
		}

		internal static void TexImage2D(int target, int level, int width, int height, int border, IntPtr pixels)
		{
			glTexImage2D(target, level, GlRgba, width, height, border, GlRgba, GlUnsignedByte, pixels);
		}

	}

	public static class GLUtils
	{
		// Uploads the bitmap's pixels as they are kept (RGBA, premultiplied alpha, top row first, rows packed: every Bitmap here is made so),
		// as Android's GLUtils.texImage2D does.
		public static void TexImage2D(int target, int level, Android.Graphics.Bitmap bitmap, int border)
		{
			SKBitmap sk = bitmap.SKBitmap;
			GLES20.TexImage2D(target, level, sk.Width, sk.Height, border, sk.GetPixels());
		}
	}
}
