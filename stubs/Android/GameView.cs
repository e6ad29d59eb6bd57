// Stand-in for OpenTK.Platform.Android.AndroidGameView: an OpenGL ES 2.0 context on an offscreen pbuffer (Mesa's EGL on the
// surfaceless platform: no X server, no GPU), the frame loop on its own thread, and PNG screenshots of it for the phone.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using SkiaSharp;

namespace OpenTK.Platform.Android
{
	public class AndroidGameView : global::Android.Views.View
	{
		readonly object gate = new object();
		Thread thread;
		bool running, disposed;
		long frames;
		bool shotWanted;
		long shots;
		byte[] shot;
		IntPtr display, surface, context;

		public AndroidGameView(global::Android.Content.Context context) : base(context)
		{
		}

		protected virtual void OnLoad(EventArgs e)
		{
		}

		protected virtual void OnResize(EventArgs e)
		{
		}

		protected virtual void OnUpdateFrame(FrameEventArgs e)
		{
		}

		protected virtual void OnRenderFrame(FrameEventArgs e)
		{
		}

		internal override void Attach(int width, int height)
		{
			base.Attach(width, height);
			thread = new Thread(Loop) { IsBackground = true, Name = "GLThread" };
			thread.Start();
		}

		public void Run()
		{
			lock (gate)
			{
				running = true;
				Monitor.PulseAll(gate);
			}
		}

		public void Stop()
		{
			lock (gate)
			{
				running = false;
				Monitor.PulseAll(gate);
			}
		}

		public void Dispose()
		{
			lock (gate)
			{
				disposed = true;
				running = false;
				Monitor.PulseAll(gate);
			}
			thread.Join();
		}

		public void SwapBuffers()
		{
			bool capture;
			lock (gate)
			{
				capture = shotWanted;
				shotWanted = false;
			}
			if (capture)
			{
				byte[] png = ReadScreen();
				lock (gate)
				{
					shot = png;
					shots++;
					Monitor.PulseAll(gate);
				}
			}
			if (!eglSwapBuffers(display, surface))
				throw EglFailure("eglSwapBuffers");
		}

		public byte[] TakeScreenshot()
		{
			lock (gate)
			{
				long want = shots + 1;
				shotWanted = true;
				while (shots < want)
					Monitor.Wait(gate);
				return shot;
			}
		}

		public void WaitFrames(int n)
		{
			lock (gate)
			{
				long want = frames + n;
				while (frames < want)
					Monitor.Wait(gate);
			}
		}

		void Loop()
		{
			CreateSurface();
			OnLoad(EventArgs.Empty);
			// OnResize runs once, before the first frame, for the size given to Attach, and the
			// pbuffer keeps that size; OpenTK's view calls it again whenever its surface changes
			// size.
			OnResize(EventArgs.Empty);
			var clock = Stopwatch.StartNew();
			double last = 0;
			while (true)
			{
				lock (gate)
				{
					while (!running && !disposed)
						Monitor.Wait(gate);
					if (disposed)
						break;
				}
				double start = clock.Elapsed.TotalSeconds;
				var args = new FrameEventArgs(start - last);
				last = start;
				OnUpdateFrame(args);
				OnRenderFrame(args);
				lock (gate)
				{
					frames++;
					Monitor.PulseAll(gate);
				}
				int sleep = (int)((start + 1.0 / 60 - clock.Elapsed.TotalSeconds) * 1000);
				if (sleep > 0)
					Thread.Sleep(sleep);
			}
			DestroySurface();
		}

		void CreateSurface()
		{
			display = eglGetPlatformDisplay(EGL_PLATFORM_SURFACELESS_MESA, IntPtr.Zero, null);
			if (display == IntPtr.Zero)
				throw EglFailure("eglGetPlatformDisplay(EGL_PLATFORM_SURFACELESS_MESA)");
			int major, minor;
			if (!eglInitialize(display, out major, out minor))
				throw EglFailure("eglInitialize");
			if (!eglBindAPI(EGL_OPENGL_ES_API))
				throw EglFailure("eglBindAPI");
			int[] attribs =
			{
				EGL_SURFACE_TYPE, EGL_PBUFFER_BIT, EGL_RENDERABLE_TYPE, EGL_OPENGL_ES2_BIT,
				EGL_RED_SIZE, 8, EGL_GREEN_SIZE, 8, EGL_BLUE_SIZE, 8, EGL_ALPHA_SIZE, 8, EGL_DEPTH_SIZE, 16, EGL_NONE
			};
			var configs = new IntPtr[1];
			int count;
			if (!eglChooseConfig(display, attribs, configs, 1, out count) || count < 1)
				throw EglFailure("eglChooseConfig (pbuffer, ES2, RGBA8)");
			context = eglCreateContext(display, configs[0], IntPtr.Zero, new[] { EGL_CONTEXT_CLIENT_VERSION, 2, EGL_NONE });
			if (context == IntPtr.Zero)
				throw EglFailure("eglCreateContext");
			surface = eglCreatePbufferSurface(display, configs[0], new[] { EGL_WIDTH, Width, EGL_HEIGHT, Height, EGL_NONE });
			if (surface == IntPtr.Zero)
				throw EglFailure("eglCreatePbufferSurface " + Width + "x" + Height);
			if (!eglMakeCurrent(display, surface, surface, context))
				throw EglFailure("eglMakeCurrent");
		}

		void DestroySurface()
		{
			eglMakeCurrent(display, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			eglDestroySurface(display, surface);
			eglDestroyContext(display, context);
			eglTerminate(display);
			eglReleaseThread();
		}

		static Exception EglFailure(string call)
		{
			return new InvalidOperationException(call + " failed: EGL error 0x" + eglGetError().ToString("X4"));
		}

		// The default framebuffer, upright, opaque as a phone's screen.
		byte[] ReadScreen()
		{
			int w = Width, h = Height, row = w * 4;
			var pixels = new byte[row * h];
			int bound;
			glGetIntegerv(GL_FRAMEBUFFER_BINDING, out bound);
			glBindFramebuffer(GL_FRAMEBUFFER, 0);
			glReadPixels(0, 0, w, h, GL_RGBA, GL_UNSIGNED_BYTE, pixels);
			glBindFramebuffer(GL_FRAMEBUFFER, bound);
			for (int i = 3; i < pixels.Length; i += 4)
				pixels[i] = 255;
			using (var bitmap = new SKBitmap(new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Opaque)))
			{
				IntPtr dst = bitmap.GetPixels();
				for (int y = 0; y < h; y++)
					Marshal.Copy(pixels, (h - 1 - y) * row, dst + y * bitmap.RowBytes, row);
				using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
					return data.ToArray();
			}
		}

		const int EGL_PLATFORM_SURFACELESS_MESA = 0x31DD;
		const int EGL_OPENGL_ES_API = 0x30A0;
		const int EGL_SURFACE_TYPE = 0x3033, EGL_PBUFFER_BIT = 0x0001;
		const int EGL_RENDERABLE_TYPE = 0x3040, EGL_OPENGL_ES2_BIT = 0x0004;
		const int EGL_RED_SIZE = 0x3024, EGL_GREEN_SIZE = 0x3023, EGL_BLUE_SIZE = 0x3022, EGL_ALPHA_SIZE = 0x3021, EGL_DEPTH_SIZE = 0x3025;
		const int EGL_CONTEXT_CLIENT_VERSION = 0x3098, EGL_WIDTH = 0x3057, EGL_HEIGHT = 0x3056, EGL_NONE = 0x3038;
		const int GL_FRAMEBUFFER = 0x8D40, GL_FRAMEBUFFER_BINDING = 0x8CA6, GL_RGBA = 0x1908, GL_UNSIGNED_BYTE = 0x1401;

		const string Egl = "libEGL.so.1", Gles = "libGLESv2.so.2";

		[DllImport(Egl)] static extern IntPtr eglGetPlatformDisplay(int platform, IntPtr nativeDisplay, IntPtr[] attribs);
		[DllImport(Egl)] static extern bool eglInitialize(IntPtr display, out int major, out int minor);
		[DllImport(Egl)] static extern bool eglBindAPI(int api);
		[DllImport(Egl)] static extern bool eglChooseConfig(IntPtr display, int[] attribs, IntPtr[] configs, int size, out int count);
		[DllImport(Egl)] static extern IntPtr eglCreateContext(IntPtr display, IntPtr config, IntPtr share, int[] attribs);
		[DllImport(Egl)] static extern IntPtr eglCreatePbufferSurface(IntPtr display, IntPtr config, int[] attribs);
		[DllImport(Egl)] static extern bool eglMakeCurrent(IntPtr display, IntPtr draw, IntPtr read, IntPtr context);
		[DllImport(Egl)] static extern bool eglSwapBuffers(IntPtr display, IntPtr surface);
		[DllImport(Egl)] static extern bool eglDestroySurface(IntPtr display, IntPtr surface);
		[DllImport(Egl)] static extern bool eglDestroyContext(IntPtr display, IntPtr context);
		[DllImport(Egl)] static extern bool eglTerminate(IntPtr display);
		[DllImport(Egl)] static extern bool eglReleaseThread();
		[DllImport(Egl)] static extern int eglGetError();
		[DllImport(Gles)] static extern void glGetIntegerv(int pname, out int value);
		[DllImport(Gles)] static extern void glBindFramebuffer(int target, int framebuffer);
		[DllImport(Gles)] static extern void glReadPixels(int x, int y, int width, int height, int format, int type, byte[] pixels);
	}
}
