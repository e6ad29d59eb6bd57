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
	public class _Bigphoto : ctrl
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		Texture2D tiny;
		Texture2D photo;
		public RenderTarget2D resTex;

		volatile float _opacity = 0f;
		/// <summary>
		/// 1 - появление, -1 - исчезновение, 0 - нет
		/// </summary>
		int fadeRegime = 0;
		readonly object fadeLock = new object();

		public _Bigphoto(GraphicsDevice _gd, SpriteBatch _sb, Textures texCollect)
		{
			GD = _gd;
			spriteBatch = _sb;
			tiny = texCollect.GetTexture("tiny");

			Visible = false;
			int size = Math.Max((int)(Math.Min(GD.Width, GD.Height) * 0.8f), 1);
			Top = 0;
			Left = 0;
			Width = size;
			Height = size;

			resTex = new RenderTarget2D(Width, Height);
			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255, 255, 255, 0));
			GD.SetSecondRenderTarget();
		}

		public float Opacity
		{
			get {
				return _opacity;
			}
		}

		/// <summary>
		/// Показать фото (рисуется следующим Refresh)
		/// </summary>
		public void Show(Texture2D _photo)
		{
			if (_photo == null)
				return;
			lock (fadeLock)
			{
				photo = _photo;
				fadeRegime = 1;
				Visible = true;
			}
		}

		/// <summary>
		/// Закрыть (плавное исчезновение до 0, затем Visible = false)
		/// </summary>
		public void Close()
		{
			lock (fadeLock)
			{
				fadeRegime = -1;
			}
		}

		public override void Refresh()
		{
			Texture2D ph;
			lock (fadeLock)
			{
				if (fadeRegime > 0)
				{
					_opacity = Math.Min(1f, _opacity + 0.1f);
					if (_opacity >= 1f)
					{
						_opacity = 1f;
						fadeRegime = 0;
					}
				}
				else if (fadeRegime < 0)
				{
					_opacity = Math.Max(0f, _opacity - 0.1f);
					if (_opacity <= 0f)
					{
						_opacity = 0f;
						fadeRegime = 0;
						Visible = false;
					}
				}
				ph = photo;
			}

			if (!Visible || ph == null)
				return;

			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255, 255, 255, 0));
			spriteBatch.Begin();

			// рамка и фото внутри с сохранением пропорций
			int brd = Math.Max(Width / 40, 1);
			spriteBatch.Draw(tiny, new Rectangle(0, 0, Width, Height), Color.White);
			float inW = Width - brd * 2;
			float inH = Height - brd * 2;
			float k = Math.Min(inW / Math.Max(ph.Width, 1), inH / Math.Max(ph.Height, 1));
			spriteBatch.Draw(ph, new Rectangle(Width / 2f, Height / 2f, ph.Width * k, ph.Height * k), null, Color.White, 0f, ph.p11);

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
