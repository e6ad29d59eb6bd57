/*
 * Integer-pixel rectangle built from float inputs, with each value rounded half up, plus edge
 * accessors and a conversion to an Android RectF.
 */
using System;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Прямоугольник в целых пикселях; конструктор принимает дробные значения и округляет их
	/// </summary>
	public class Rectangle
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle(float x, float y, float width, float height)
		{
			X = Round(x);
			Y = Round(y);
			Width = Round(width);
			Height = Round(height);
		}

		static int Round(float v)
		{
			// Rounds half up, negatives included: 2.5 gives 3, -2.5 gives -2, -2.6 gives -3.
			return (int)Math.Floor(v + 0.5f);
		}

		public int Left
		{
			get { return X; }
		}

		public int Top
		{
			get { return Y; }
		}

		public int Right
		{
			get { return X + Width; }
		}

		public int Bottom
		{
			get { return Y + Height; }
		}

		public Rectangle Copy()
		{
			// The ints go back through the float constructor, and rounding leaves them unchanged.
			return new Rectangle(X, Y, Width, Height);
		}

		public Android.Graphics.RectF GetRect()
		{
			return new Android.Graphics.RectF(Left, Top, Right, Bottom);
		}
	}
}
