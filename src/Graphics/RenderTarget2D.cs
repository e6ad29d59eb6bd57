using System;
using Android.Opengl;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Текстура, в которую можно рисовать (фреймбуфер). Рисуется в неё перевёрнуто по вертикали,
	/// так что её строка 0 (v = 0) - верх, как у текстур из Bitmap, и обратно она выводится прямо.
	/// </summary>
	public class RenderTarget2D : Texture2D
	{
		internal int fbo;
		// Текстуру GL нужно (пере)создать под новый размер
		bool resized = true;

		public RenderTarget2D(int width, int height)
			: base(0)
		{
			this.width = width;
			this.height = height;
			if (GraphicsDevice.OnGLThread)
				Prepare();
		}

		public void ChangeSize(int width, int height)
		{
			if (width == this.width && height == this.height && !resized)
				return;
			this.width = width;
			this.height = height;
			resized = true;
			if (GraphicsDevice.OnGLThread)
				Prepare();
		}

		internal override bool Prepare()
		{
			if (resized)
				Allocate();
			return id != 0;
		}

		/// <summary>
		/// Выделяет текстуру под размер (не меньше 1x1) и прикрепляет её к фреймбуферу; содержимое - прозрачное
		/// </summary>
		void Allocate()
		{
			resized = false;
			int[] names = new int[1];
			if (id == 0)
			{
				GLES20.GlGenTextures(1, names, 0);
				id = names[0];
			}
			texWidth = Math.Max(1, width);
			texHeight = Math.Max(1, height);
			GLES20.GlBindTexture(GLES20.GlTexture2d, id);
			SetParameters();
			GLES20.GlTexImage2D(GLES20.GlTexture2d, 0, GLES20.GlRgba, texWidth, texHeight, 0, GLES20.GlRgba, GLES20.GlUnsignedByte, null);

			if (fbo == 0)
			{
				GLES20.GlGenFramebuffers(1, names, 0);
				fbo = names[0];
			}
			GLES20.GlBindFramebuffer(GLES20.GlFramebuffer, fbo);
			GLES20.GlFramebufferTexture2D(GLES20.GlFramebuffer, GLES20.GlColorAttachment0, GLES20.GlTexture2d, id, 0);
			int status = GLES20.GlCheckFramebufferStatus(GLES20.GlFramebuffer);
			if (status != GLES20.GlFramebufferComplete)
				throw new InvalidOperationException("render target " + texWidth + "x" + texHeight + ": framebuffer incomplete (0x" + status.ToString("X") + ")");
			GLES20.GlClearColor(0, 0, 0, 0);
			GLES20.GlClear(GLES20.GlColorBufferBit);

			// назад к текущей цели устройства
			GraphicsDevice.Current.BindTarget();
		}

		public override void Release()
		{
			GraphicsDevice.Delete(id, fbo);
			id = 0;
			fbo = 0;
			resized = true;
		}
	}
}
