using System;
using System.Collections.Generic;

using Android.Graphics;

using VALRABEX;
using VALRABEX.Graphics;

namespace MusicNote
{
	/// <summary>
	/// Летящая надпись (картинка) по пути из точек: одна точка за Refresh, рисуется в текущий рендер
	/// </summary>
	public class m_Litle : ctrl
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		Textures txCollect;
		Texture2D tex;
		List<m_path> path = new List<m_path>();
		int step;
		/// <summary>
		/// Масштаб картинки (рисунки рассчитаны на экран 720 точек)
		/// </summary>
		float scaleTex = 1f;

		public m_Litle(GraphicsDevice _gd, SpriteBatch _sb, int width, int height, Textures texCollect)
		{
			GD = _gd;
			spriteBatch = _sb;
			txCollect = texCollect;

			Visible = false;
			Top = 0;
			Left = 0;
			Width = width;
			Height = height;
		}

		public void ClearPath()
		{
			path.Clear();
		}

		/// <summary>
		/// Добавляет steps точек от from к to (последняя точка = to)
		/// </summary>
		public void ApplyPath(m_path from, m_path to, int steps)
		{
			for (int i = 1; i <= steps; i++)
			{
				float t = i / (float)steps;
				m_path p = new m_path();
				p.position = new Point((int)Math.Round(from.position.X + (to.position.X - from.position.X) * t),
				                       (int)Math.Round(from.position.Y + (to.position.Y - from.position.Y) * t));
				p.alpha = from.alpha + (to.alpha - from.alpha) * t;
				path.Add(p);
			}
		}

		/// <summary>
		/// Запуск: картинка name летит по пути
		/// </summary>
		public void Start(string name)
		{
			tex = txCollect.GetTexture(name);
			step = 0;
			scaleTex = Math.Min(GD.Width, GD.Height) / 720f;
			Visible = true;
		}

		public override void Refresh()
		{
			if (!Visible)
				return;

			m_path p = path[step];
			int a = (int)(255f * p.alpha);
			spriteBatch.Draw(tex, new Rectangle(_drawRect.Left + p.position.X, _drawRect.Top + p.position.Y, tex.Width * scaleTex, tex.Height * scaleTex),
				null, new Color(255, 255, 255, a), 0f, tex.p11);

			step++;
			if (step >= path.Count)
				Visible = false;
		}
	}
}
