using System;

using Android.Graphics;

using VALRABEX;
using VALRABEX.Graphics;

namespace MusicNote
{
	/// <summary>
	/// Большое фото исполнителя поверх экрана. Show/Close только меняют поля (вызываются из обработчиков касаний),
	/// рисует Refresh() в потоке GL. Тап по фото - OnClick
	/// </summary>
	public class _Bigphoto : FadeWindow
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		Texture2D tiny;
		Texture2D photo;
		public RenderTarget2D resTex;

		public _Bigphoto(GraphicsDevice _gd, SpriteBatch _sb, Textures texCollect)
		{
			GD = _gd;
			spriteBatch = _sb;
			tiny = texCollect.GetTexture("tiny");

			Visible = false;
			int size = (int)(Math.Min(GD.Width, GD.Height) * 0.8f);
			Top = 0;
			Left = 0;
			Width = size;
			Height = size;

			resTex = new RenderTarget2D(Width, Height);
			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255, 255, 255, 0));
			GD.SetSecondRenderTarget();
		}

		/// <summary>
		/// Показать фото (рисуется следующим Refresh)
		/// </summary>
		public void Show(Texture2D _photo)
		{
			photo = _photo;
			FadeIn();
		}

		public override void Refresh()
		{
			Fade();

			if (!Visible)
				return;

			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255, 255, 255, 0));
			spriteBatch.Begin();

			// рамка и фото внутри с сохранением пропорций
			int brd = Width / 40;
			spriteBatch.Draw(tiny, new Rectangle(0, 0, Width, Height), Color.White);
			float inW = Width - brd * 2;
			float inH = Height - brd * 2;
			float k = Math.Min(inW / photo.Width, inH / photo.Height);
			spriteBatch.Draw(photo, new Rectangle(Width / 2f, Height / 2f, photo.Width * k, photo.Height * k), null, Color.White, 0f, photo.p11);

			base.Refresh();

			GD.SetSecondRenderTarget();
		}

		public override void Release()
		{
			resTex.Release();
			base.Release();
		}
	}
}
