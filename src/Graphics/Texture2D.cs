using System;
using Android.Graphics;
using Android.Opengl;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Текстура GL из Bitmap (пиксели как у Android: RGBA, альфа умножена, верхняя строка первая: v = 0 сверху)
	/// </summary>
	public class Texture2D
	{
		internal int id;
		protected int width, height;
		protected bool smooth = true;

		/// <summary>
		/// Пустая заготовка: ничего не рисует, пока не будет ChangeTexture
		/// </summary>
		public Texture2D(int placeholder)
		{
		}

		/// <param name="smooth">линейная фильтрация (false = ближайший пиксель)</param>
		public Texture2D(Bitmap bitmap, bool smooth)
		{
			ChangeTexture(bitmap, smooth);
		}

		public void ChangeTexture(Bitmap bitmap, bool smooth)
		{
			this.smooth = smooth;
			width = bitmap.Width;
			height = bitmap.Height;
			if (id == 0)
			{
				int[] names = new int[1];
				GLES20.GlGenTextures(1, names, 0);
				id = names[0];
			}
			GLES20.GlBindTexture(GLES20.GlTexture2d, id);
			SetParameters();
			GLUtils.TexImage2D(GLES20.GlTexture2d, 0, bitmap, 0);
		}

		protected void SetParameters()
		{
			int filter = smooth ? GLES20.GlLinear : GLES20.GlNearest;
			GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, filter);
			GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, filter);
			GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
			GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
		}

		/// <summary>
		/// false = рисовать нечего (пустая заготовка)
		/// </summary>
		internal bool Prepare()
		{
			return id != 0;
		}

		public int Width
		{
			get { return width; }
		}

		public int Height
		{
			get { return height; }
		}

		// Точки привязки в пикселях источника: первая цифра по горизонтали, вторая по вертикали (0 = край, 1 = середина, 2 = другой край)
		public Vector2 p00
		{
			get { return new Vector2(0, 0); }
		}

		public Vector2 p01
		{
			get { return new Vector2(0, height / 2f); }
		}

		public Vector2 p10
		{
			get { return new Vector2(width / 2f, 0); }
		}

		public Vector2 p11
		{
			get { return new Vector2(width / 2f, height / 2f); }
		}

		public Vector2 p21
		{
			get { return new Vector2(width, height / 2f); }
		}

		public Rectangle Bounds
		{
			get { return new Rectangle(0, 0, width, height); }
		}

		public virtual void Release()
		{
			GraphicsDevice.Delete(id, 0);
			id = 0;
		}
	}
}
