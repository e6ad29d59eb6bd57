// Stand-in for Android.Graphics (Color, Point, Bitmap, Canvas, Paint, Typeface, BitmapFactory, Rect, RectF): thin wrappers over SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
			A = (byte)a;
		}

		public static Color White { get { return new Color(255, 255, 255); } }
		public static Color Black { get { return new Color(0, 0, 0); } }
		public static Color Gray { get { return new Color(0x88, 0x88, 0x88); } }
		public static Color Transparent { get { return new Color(0, 0, 0, 0); } }

		internal SKColor ToSK()
		{
			return new SKColor(R, G, B, A);
		}
	}

	public class Point
	{
		public int X;
		public int Y;

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	// the game only passes null (the whole bitmap)
	public class Rect
	{
	}

	public class RectF
	{
		public float Left, Top, Right, Bottom;

		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1
	}

	public class Typeface
	{
		internal readonly SKTypeface SKTypeface;

		Typeface(SKTypeface typeface)
		{
			SKTypeface = typeface;
		}

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			var skStyle = (style & TypefaceStyle.Bold) != 0 ? SKFontStyle.Bold : SKFontStyle.Normal;
			var fonts = SKFontManager.Default;
			return new Typeface(fonts.MatchFamily(familyName, skStyle) ?? fonts.MatchFamily("DejaVu Sans", skStyle) ?? SKTypeface.Default);
		}
	}

	public class Paint : IDisposable
	{
		internal readonly SKPaint SKPaint = new SKPaint { Color = SKColors.Black, IsAntialias = false };
		Typeface typeface;
		float textSize = 12;
		float textSkewX;

		public bool AntiAlias
		{
			set { SKPaint.IsAntialias = value; }
		}

		public Color Color
		{
			set { SKPaint.Color = value.ToSK(); }
		}

		public float TextSize
		{
			set { textSize = value; }
		}

		public float TextSkewX
		{
			set { textSkewX = value; }
		}

		public bool UnderlineText { internal get; set; }

		public Typeface SetTypeface(Typeface typeface)
		{
			this.typeface = typeface;
			return typeface;
		}

		public void SetARGB(int a, int r, int g, int b)
		{
			SKPaint.Color = new SKColor((byte)r, (byte)g, (byte)b, (byte)a);
		}

		/// <summary>
		/// A paint whose typeface was never set throws here, where Android draws with the default
		/// typeface.
		/// </summary>
		internal SKFont CreateFont()
		{
			return new SKFont(typeface.SKTypeface, textSize, 1, textSkewX)
			{
				Edging = SKPaint.IsAntialias ? SKFontEdging.Antialias : SKFontEdging.Alias
			};
		}

		// Android rounds the advance up.
		public float MeasureText(string text)
		{
			using (var font = CreateFont())
				return (float)Math.Ceiling(font.MeasureText(text));
		}

		/// <summary>
		/// Only Descent is filled, rounded to the nearest integer; Android also sets Top, Ascent,
		/// Bottom and Leading, which this class does not carry.
		/// </summary>
		public FontMetricsInt GetFontMetricsInt()
		{
			using (var font = CreateFont())
				return new FontMetricsInt { Descent = (int)Math.Round(font.Metrics.Descent) };
		}

		public void Dispose()
		{
			SKPaint.Dispose();
		}

		public class FontMetricsInt
		{
			public int Descent { get; internal set; }
		}
	}

	public class Bitmap
	{
		public SKBitmap SKBitmap { get; private set; }

		internal Bitmap(SKBitmap bitmap)
		{
			SKBitmap = bitmap;
		}

		public int Width
		{
			get { return SKBitmap.Width; }
		}

		public int Height
		{
			get { return SKBitmap.Height; }
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
		}

		public void EraseColor(int color)
		{
			SKBitmap.Erase(new SKColor((uint)color));
		}

		public void Recycle()
		{
			SKBitmap.Dispose();
		}

		public sealed class Config
		{
			public static readonly Config Argb8888 = new Config();
		}
	}

	public static class BitmapFactory
	{
		public static Bitmap DecodeStream(Stream stream)
		{
			using (var codec = SKCodec.Create(stream))
				return Decode(codec);
		}

		public static Bitmap DecodeFile(string path)
		{
			using (var codec = SKCodec.Create(path))
				return Decode(codec);
		}

		static Bitmap Decode(SKCodec codec)
		{
			var info = codec.Info.WithColorType(SKColorType.Rgba8888).WithAlphaType(SKAlphaType.Premul);
			return new Bitmap(SKBitmap.Decode(codec, info));
		}
	}

	public class Canvas
	{
		readonly SKCanvas canvas;

		public Canvas(Bitmap bitmap)
		{
			canvas = new SKCanvas(bitmap.SKBitmap);
		}

		public void DrawText(string text, float x, float y, Paint paint)
		{
			using (var font = paint.CreateFont())
			{
				canvas.DrawText(text, x, y, SKTextAlign.Left, font, paint.SKPaint);
				if (paint.UnderlineText)
				{
					var m = font.Metrics;
					float size = font.Size;
					float position = m.UnderlinePosition ?? size / 9;
					float thickness = m.UnderlineThickness ?? size / 18;
					canvas.DrawRect(x, y + position, font.MeasureText(text), thickness, paint.SKPaint);
				}
			}
		}

		/// <summary>
		/// src is ignored and the whole bitmap is drawn, where Android draws only the src part when
		/// it is not null; sampling is always linear, whatever the paint's filter setting.
		/// </summary>
		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
		{
			var source = SKRect.Create(bitmap.Width, bitmap.Height);
			using (var image = SKImage.FromBitmap(bitmap.SKBitmap))
				canvas.DrawImage(image, source, new SKRect(dst.Left, dst.Top, dst.Right, dst.Bottom), new SKSamplingOptions(SKFilterMode.Linear), paint.SKPaint);
		}
	}
}
