/*
 * Animates an ink blot in its own square render target, a quarter of the device width across. Each
 * Iter redraws the target from transparent: a faint grey disc and the blot, both sized by the step
 * counter i, then a full-size blot pass blended over them; i then advances toward LifeTime.
 */
using System;
using Android.Graphics;

namespace VALRABEX.Graphics
{
	public class Blot
	{
		public int numPic;
		public Vector2 coords;
		public float size;
		public float angle;
		public Color color;
		public int LifeTime;
		public RenderTarget2D resTex;
		Texture2D blot, circle;
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		public int i;

		public Blot(GraphicsDevice gd, SpriteBatch sp, int NumPic, Vector2 Coords, float Size, float Angle, Color col, Textures txCollect)
		{
			GD = gd;
			spriteBatch = sp;
			numPic = NumPic;
			coords = Coords;
			size = Size;
			angle = Angle;
			color = col;
			blot = txCollect.GetTexture("ink" + NumPic.ToString());
			circle = txCollect.GetTexture("pBack");

			// LifeTime equals this side, so i rises by side/30 per Iter: a 1080-pixel-wide device
			// gives a side of 270, a step of 9, and 30 calls.
			resTex = new RenderTarget2D(GD.Width / 4, GD.Width / 4);
			LifeTime = Math.Max(resTex.Width, resTex.Height);
			i = 0;
		}
		/// <summary>
		/// Keeps the existing render target and disc texture; only the parameters and ink texture
		/// change, and the animation restarts at i = 0.
		/// </summary>
		public void New(int NumPic, Vector2 Coords, float Size, float Angle, Color col, Textures txCollect)
		{
			numPic = NumPic;
            coords = Coords;
			size = Size;
			angle = Angle;
			color = col;
			blot = txCollect.GetTexture("ink" + NumPic.ToString());
			i = 0;
		}
		public void Iter()
		{
			// ffscale falls from 1 to 0 over the animation, e.g. 0.5 at i = LifeTime/2.
			float ffscale = 1.0f - (float)i / LifeTime;
			GD.SetRenderTarget(resTex);

			GD.Clear(new Color(255, 255, 255, 0));
			spriteBatch.Begin(bFactors.one, bFactors.zero, bFactors.one, bFactors.one);
			
			spriteBatch.Draw(circle, new Rectangle(resTex.Width / 2, resTex.Height / 2, i * 2, i * 2), null, new Color(230, 230, 230, 50), 0, new Vector2(circle.Width / 2, circle.Height / 2), new Vector2(0.6f * ffscale, 8f));
			
			spriteBatch.Begin(bFactors.one, bFactors.one, bFactors.one, bFactors.one);
			spriteBatch.Draw(blot, new Rectangle(resTex.Width / 2, resTex.Height / 2, i * 1, i * 1), null, Color.White, 0, new Vector2(blot.Width / 2, blot.Height / 2), new Vector2(0.4f * ffscale + 0.1f, 4f));

			spriteBatch.Begin(bFactors.zero, bFactors.one, bFactors.zero, bFactors.sAlpha);
			spriteBatch.Draw(blot, new Rectangle(resTex.Width / 2, resTex.Height / 2, resTex.Width + 2, resTex.Height + 2), null, Color.White, 0f, blot.p11);
			if (i < LifeTime)
				i += LifeTime / 30;
		}
		public void Release()
		{
			resTex.Release();
		}
	}
}
