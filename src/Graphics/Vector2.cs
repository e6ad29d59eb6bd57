using System;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Точка или направление на плоскости, в пикселях (класс: код сравнивает и обнуляет ссылки)
	/// </summary>
	public class Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// Каждый раз новый экземпляр: вызывающий может изменять его X/Y
		/// </summary>
		public static Vector2 Zero
		{
			get { return new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.X - b.X, a.Y - b.Y);
		}

		public float Length()
		{
			return (float)Math.Sqrt(X * X + Y * Y);
		}

		/// <summary>
		/// Новый вектор длины 1 того же направления (нулевой остаётся нулевым)
		/// </summary>
		public Vector2 Normalize()
		{
			float l = Length();
			if (l == 0)
				return new Vector2(0, 0);
			return new Vector2(X / l, Y / l);
		}

		/// <summary>
		/// Новый вектор с X и Y, ограниченными отрезком [0;1]
		/// </summary>
		public Vector2 Saturate()
		{
			return new Vector2(Math.Clamp(X, 0f, 1f), Math.Clamp(Y, 0f, 1f));
		}
	}
}
