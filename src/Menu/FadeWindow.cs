using System;

using VALRABEX;

namespace MusicNote
{
	/// <summary>
	/// Окно поверх экрана с плавным появлением и исчезновением. Show/Close только меняют поля (можно из любого потока),
	/// Opacity меняет Fade() в Refresh() в потоке GL
	/// </summary>
	public class FadeWindow : ctrl
	{
		volatile float _opacity = 0f;
		/// <summary>
		/// 1 - появление, -1 - исчезновение, 0 - нет
		/// </summary>
		protected int fadeRegime = 0;
		protected readonly object fadeLock = new object();

		public float Opacity
		{
			get {
				return _opacity;
			}
		}

		protected void FadeIn()
		{
			lock (fadeLock)
			{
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

		/// <summary>
		/// Шаг появления / исчезновения
		/// </summary>
		protected void Fade()
		{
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
			}
		}
	}
}
