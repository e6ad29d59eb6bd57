using System;
using Android.Graphics;
using Android.Opengl;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Рисует текстуры сразу, по одной, в текущую цель устройства. Begin только выбирает смешивание.
	/// Цвет умножается на текстуру как есть (A цвета - прозрачность).
	/// </summary>
	public class SpriteBatch
	{
		GraphicsDevice GD;
		int srcRGB, dstRGB, srcA, dstA;
		/// <summary>
		/// Column-major 4x4 matrix. Entries 10 and 15 are set once. The entries written in DrawQuad
		/// change per draw, and the rest stay 0.
		/// </summary>
		float[] matrix = new float[16];

		public SpriteBatch(GraphicsDevice graphicsDevice)
		{
			GD = graphicsDevice;
			matrix[10] = 1;
			matrix[15] = 1;
			// Default blending, so a Draw before any Begin uses source-alpha blending.
			Begin();
		}

		/// <summary>
		/// Обычное смешивание по альфе источника (цвет: sA, 1-sA; альфа цели копит покрытие: 1, 1-sA)
		/// </summary>
		public void Begin()
		{
			srcRGB = GLES20.GlSrcAlpha;
			dstRGB = GLES20.GlOneMinusSrcAlpha;
			srcA = GLES20.GlOne;
			dstA = GLES20.GlOneMinusSrcAlpha;
		}

		public void Begin(bFactors src, bFactors dst)
		{
			Begin(src, dst, src, dst);
		}

		/// <summary>
		/// Раздельное смешивание для цвета и для альфы
		/// </summary>
		public void Begin(bFactors srcRGB, bFactors dstRGB, bFactors srcA, bFactors dstA)
		{
			this.srcRGB = Factor(srcRGB);
			this.dstRGB = Factor(dstRGB);
			this.srcA = Factor(srcA);
			this.dstA = Factor(dstA);
		}

		/// <summary>
		/// Maps the enum to GLES20 constants. Any other value throws.
		/// </summary>
		static int Factor(bFactors f)
		{
			switch (f)
			{
				case bFactors.zero: return GLES20.GlZero;
				case bFactors.one: return GLES20.GlOne;
				case bFactors.sColor: return GLES20.GlSrcColor;
				case bFactors.dColor: return GLES20.GlDstColor;
				case bFactors.sAlpha: return GLES20.GlSrcAlpha;
				case bFactors.dAlpha: return GLES20.GlDstAlpha;
				case bFactors.one_minus_sColor: return GLES20.GlOneMinusSrcColor;
				case bFactors.one_minus_dColor: return GLES20.GlOneMinusDstColor;
				case bFactors.one_minus_sAlpha: return GLES20.GlOneMinusSrcAlpha;
				case bFactors.one_minus_dAlpha: return GLES20.GlOneMinusDstAlpha;
			}
			throw new ArgumentOutOfRangeException("f", f, "unknown blend factor");
		}

		/// <summary>
		/// Вся текстура в натуральную величину, левым верхним углом в position
		/// </summary>
		public void Draw(Texture2D texture, Vector2 position, Color color)
		{
			DrawQuad(texture, position.X, position.Y, texture.Width, texture.Height, null, color, 0, 0, 0, null);
		}

		/// <summary>
		/// Вся текстура в прямоугольник dest
		/// </summary>
		public void Draw(Texture2D texture, Rectangle dest, Color color)
		{
			DrawQuad(texture, dest.X, dest.Y, dest.Width, dest.Height, null, color, 0, 0, 0, null);
		}

		/// <param name="dest">X/Y - куда попадает origin, Width/Height - размер на выходе</param>
		/// <param name="source">часть текстуры в пикселях, null = вся</param>
		/// <param name="rotation">поворот вокруг origin в градусах (по часовой стрелке на экране)</param>
		/// <param name="origin">точка привязки в пикселях источника</param>
		public void Draw(Texture2D texture, Rectangle dest, Rectangle source, Color color, float rotation, Vector2 origin)
		{
			DrawQuad(texture, dest.X, dest.Y, dest.Width, dest.Height, source, color, rotation, origin.X, origin.Y, null);
		}

		/// <param name="alphaParams">X - порог альфы текстуры, Y - контраст: альфа = (a - X) * Y в пределах [0;1]</param>
		public void Draw(Texture2D texture, Rectangle dest, Rectangle source, Color color, float rotation, Vector2 origin, Vector2 alphaParams)
		{
			DrawQuad(texture, dest.X, dest.Y, dest.Width, dest.Height, source, color, rotation, origin.X, origin.Y, alphaParams);
		}

		void DrawQuad(Texture2D texture, float x, float y, float w, float h, Rectangle source, Color color, float rotation, float ox, float oy, Vector2 alphaParams)
		{
			// Nothing is drawn if the texture cannot be prepared.
			if (!texture.Prepare())
				return;
			GD.PrepareDrawing();
			GD.FitViewport();

			float sx = 0, sy = 0, sw = texture.Width, sh = texture.Height;
			if (source != null)
			{
				sx = source.X;
				sy = source.Y;
				sw = source.Width;
				sh = source.Height;
			}

			// единичный квадрат (u, v) -> пиксели цели: масштаб до w x h, сдвиг origin в 0, поворот, перенос в (x, y)
			float kx = sw != 0 ? w / sw : 0;
			float ky = sh != 0 ? h / sh : 0;
			float oxk = ox * kx, oyk = oy * ky;
			double rad = rotation * Math.PI / 180.0;
			float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
			// Affine map of the unit quad to target pixels. The origin is scaled from source
			// pixels by kx, ky. With rotation 0: a = w, d = h, e = x - ox*kx.
			float a = w * cos, b = -h * sin, e = x - oxk * cos + oyk * sin;
			float c = w * sin, d = h * cos, f = y - oxk * sin - oyk * cos;

			// пиксели -> координаты отсечения; в текстуру-цель - перевёрнуто (строка 0 = верх)
			float toX = 2f / GD.TargetWidth;
			// GL clip y points up. On screen, pixel row 0 is the top, so y is flipped. Inside a
			// render target, row 0 maps to clip -1.
			float toY = GD.Target != null ? 2f / GD.TargetHeight : -2f / GD.TargetHeight;
			float y0 = GD.Target != null ? -1 : 1;
			matrix[0] = a * toX;
			matrix[1] = c * toY;
			matrix[4] = b * toX;
			matrix[5] = d * toY;
			matrix[12] = e * toX - 1;
			matrix[13] = f * toY + y0;

			shader sh0 = alphaParams == null ? GD.spriteShader : GD.blotShader;
			GD.UseShader(sh0);
			if (alphaParams != null)
				GLES20.GlUniform2f(GD.blotParamHandle, alphaParams.X, alphaParams.Y);
			GLES20.GlUniformMatrix4fv(sh0.mMVPMatrixHandle, 1, false, matrix, 0);
			// Source rectangle in 0..1 texture coordinates.
			GLES20.GlUniform4f(sh0.texCoordUniform, sx / texture.Width, sy / texture.Height, sw / texture.Width, sh / texture.Height);
			GLES20.GlUniform4f(sh0.mColorHandle, color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
			GLES20.GlBindTexture(GLES20.GlTexture2d, texture.id);
			// Blending is applied on every draw from the last Begin.
			GD.SetBlend(srcRGB, dstRGB, srcA, dstA);
			GLES20.GlDrawArrays(GLES20.GlTriangleStrip, 0, 4);
		}

		/// <summary>
		/// Цвет по тону h (0..1 - полный круг), насыщенности s и яркости v (0..1)
		/// </summary>
		public static Color HSV2RGB(float h, float s, float v)
		{
			// Example: h = 0.5 gives sector 3 with frac 0, so q = v. With s = 1, v = 1 the result
			// is (0, 255, 255). h = 1 wraps to sector 0.
			h = h % 1f * 6f;
			int sector = (int)h;
			float frac = h - sector;
			float p = v * (1 - s);
			float q = v * (1 - s * frac);
			float t = v * (1 - s * (1 - frac));
			float r, g, b;
			switch (sector)
			{
				case 0: r = v; g = t; b = p; break;
				case 1: r = q; g = v; b = p; break;
				case 2: r = p; g = v; b = t; break;
				case 3: r = p; g = q; b = v; break;
				case 4: r = t; g = p; b = v; break;
				default: r = v; g = p; b = q; break;
			}
			return new Color(ToByte(r), ToByte(g), ToByte(b));
		}

		static int ToByte(float c)
		{
			// Maps 0..1 to 0..255, rounding to nearest.
			return (int)Math.Round(c * 255f);
		}
	}
}
