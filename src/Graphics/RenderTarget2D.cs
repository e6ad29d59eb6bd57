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

		public RenderTarget2D(int width, int height)
			: base(0)
		{
			this.width = width;
			this.height = height;
			Allocate();
		}

		public void ChangeSize(int width, int height)
		{
			if (width == this.width && height == this.height)
				return;
			this.width = width;
			this.height = height;
			Allocate();
		}

		/// <summary>
		/// Выделяет текстуру под размер и прикрепляет её к фреймбуферу; содержимое - прозрачное
		/// </summary>
		void Allocate()
		{
			int[] names = new int[1];
			if (id == 0)
			{
				GLES20.GlGenTextures(1, names, 0);
				id = names[0];
			}
			GLES20.GlBindTexture(GLES20.GlTexture2d, id);
			SetParameters();
			GLES20.GlTexImage2D(GLES20.GlTexture2d, 0, GLES20.GlRgba, width, height, 0, GLES20.GlRgba, GLES20.GlUnsignedByte, null);

			if (fbo == 0)
			{
				GLES20.GlGenFramebuffers(1, names, 0);
				fbo = names[0];
			}
			GLES20.GlBindFramebuffer(GLES20.GlFramebuffer, fbo);
			GLES20.GlFramebufferTexture2D(GLES20.GlFramebuffer, GLES20.GlColorAttachment0, GLES20.GlTexture2d, id, 0);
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
		}
	}
}
