/*
 * Renders a stack of rotating layers into the square render target resTex, with a photo that can
 * grow out of or shrink back into the centre. Each layerPlate picks one of three textures and
 * turns by its own step on every Iter. Render draws the layers centred and, while the photo shows,
 * the circular photo texture on top. The photo is composed separately in circlePhoto, and only
 * while it opens, closes or after a resize.
 */
using System;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Java.Lang;
using Math = System.Math;
using Random = System.Random;
using Size = Android.Util.Size;
using Android.Widget;
using Uri = Android.Net.Uri;
using Android.Opengl;
using Android.Views;
using Java.Nio;
using Javax.Microedition.Khronos.Opengles;
using Java.Lang.Reflect;
using System.Collections.Generic;
using System.Linq;

namespace VALRABEX.Graphics
{
	public class PlateCenter : VALRABEX.ctrl
	{
		List<layerPlate> lps = new List<layerPlate>();
		public RenderTarget2D resTex;
		GraphicsDevice graphDev;
		SpriteBatch spriteBatch;
		Texture2D[] simbols;
		Vector2 centerback;
		Vector2 centerphoto;
		Random rnd;
		Color col;

		int _sizep;
		int _sizeb;
		RenderTarget2D circlePhoto;
		Texture2D Photo,m_Circle;
		public float ScalePhoto;
		bool RenderingPhoto = false;
		int regime = 0;
		public PlateCenter(GraphicsDevice GD, Textures txCollect, int Size)
		{
			rnd = new Random(DateTime.Now.Millisecond);
			m_Circle = txCollect.GetTexture("m_Circle");
			simbols = new Texture2D[3]; //0pBack, 1pbRing, 2Title
			simbols[0] = txCollect.GetTexture("pBack");
			simbols[1] = txCollect.GetTexture("pbRing");
			simbols[2] = txCollect.GetTexture("Title");

            graphDev = GD;
			spriteBatch = new SpriteBatch(GD);
			resTex = new RenderTarget2D(Size, Size);
			Width = Size;
			Height = Size;
			_sizeb = Size;
			// The photo circle is the plate size divided by 1.2911: a 1000-pixel plate gives a
			// 774-pixel photo.
			_sizep = (int)(Size / 1.2911f);
			circlePhoto = new RenderTarget2D(_sizep, _sizep);
			centerback = new Vector2(_sizeb / 2, _sizeb / 2);
			centerphoto = new Vector2(_sizep / 2, _sizep / 2);
            
			int Step = 1;
			// One turning layer of pBack and one still layer of Title, both at level 0 and so at
			// full size.
			lps.Add(new layerPlate(0, 0, Step));
			lps.Add(new layerPlate(2, 0, 0));
			Enable = false;
			col = Color.White;
		}

		public void Resize(int Size)
		{
			Width = Size;
			Height = Size;
			_sizeb = Size;
			_sizep = (int)(Size / 1.2911f);
			resTex.ChangeSize(Width, Height);
			circlePhoto.ChangeSize(_sizep, _sizep);
			centerback = new Vector2(_sizeb / 2, _sizeb / 2);
			centerphoto = new Vector2(_sizep / 2, _sizep / 2);
			// A photo that is partly or fully shown must be recomposed at the new size.
			if (ScalePhoto != 0) RenderingPhoto = true;
		}
		public void ChangePhoto(Bitmap Pic)
		{
			// A new photo starts hidden and is not composed until RollUpDown requests it.
			ScalePhoto = 0.0f;
			if (Photo != null)
				Photo.ChangeTexture(Pic, true);
            else Photo = new Texture2D(Pic, true);
		}
		public Texture2D GetPhoto()
		{
			return Photo;
		}
		/// <summary>
		/// A positive reg opens the photo and a negative one closes it; each Render then moves it
		/// one step.
		/// </summary>
		public void RollUpDown(int reg)
		{
			regime = reg;
			RenderingPhoto = true;
		}
		public void ForcedRollDown()
		{
			Enable = false;
			ScalePhoto = 0.0f;
			RenderingPhoto = true;
		}
		private void RenderPhoto()
		{
			// ScalePhoto moves 0.1 per call, so opening takes ten frames; Min and Max clamp it so
			// the exact comparisons with 1 and 0 are reached despite float rounding. Enable turns
			// true only when fully open and false as soon as closing starts.
			if (regime > 0) { ScalePhoto = Math.Min(ScalePhoto + 0.1f,1.0f);if (ScalePhoto == 1.0f) { regime = 0;Enable = true; } }
			else if (regime < 0) { Enable = false; ScalePhoto = Math.Max(ScalePhoto - 0.1f,0.0f); if (ScalePhoto == 0.0f) { regime = 0; } }
			
			graphDev.SetRenderTarget(circlePhoto);
			graphDev.Clear(new Color(255, 255, 255, 0));
			spriteBatch.Begin();
			spriteBatch.Draw(m_Circle, new Rectangle((int)centerphoto.X, (int)centerphoto.Y, (int)(_sizep * ScalePhoto), (int)(_sizep * ScalePhoto)), null, Color.White, 0, m_Circle.p11);
			// The photo is drawn with a blend that uses destination alpha, so the circle drawn
			// just before decides which part of it remains.
			spriteBatch.Begin(bFactors.one, bFactors.zero, bFactors.zero, bFactors.dAlpha);
            spriteBatch.Draw(Photo, new Rectangle(0, 0, _sizep, _sizep), null, Color.White, 0f, Vector2.Zero);

			if (ScalePhoto == 0.0f || ScalePhoto == 1.0f) RenderingPhoto = false;
		}
		public void Iter()
		{
			for (int i = 0; i < lps.Count; i++)
			{
				lps[i].Iter();
			}
		}
		public void Render()
		{
			if (RenderingPhoto) RenderPhoto();


			graphDev.SetRenderTarget(resTex);
			graphDev.Clear(new Color(255, 255, 255, 0));
			spriteBatch.Begin(bFactors.one, bFactors.one_minus_sAlpha, bFactors.one, bFactors.one);
			Vector2 origin = new Vector2(simbols[1].Width / 2, simbols[1].Height / 2);
			for (int i = 0; i < lps.Count; i++)
			{
				int numImg = lps[i].n_simb;
				float angle = lps[i].Angle;
				// Each level shrinks the layer by 0.75: level 0 is full size, level 1 three
				// quarters.
				float scale = (float)Math.Pow(0.75, lps[i].lev);
				int _scalew = (int)(_sizeb * scale), _scaleh = (int)(_sizeb * scale);
				spriteBatch.Draw(simbols[lps[i].n_simb], new Rectangle((int)centerback.X, (int)centerback.Y, _scalew, _scaleh), simbols[numImg].Bounds, col, (angle), origin);
				// After the last layer, a new batch with default blending puts the photo circle on
				// top.
				if (ScalePhoto > 0.0f && (i == lps.Count - 1))
				{
					spriteBatch.Begin();
					spriteBatch.Draw(circlePhoto, new Rectangle((int)centerback.X, (int)centerback.Y, _sizep, _sizep), circlePhoto.Bounds, col, 0, circlePhoto.p11);
				}
			}

			graphDev.SetRenderTarget(null);
		}

		public override void Release()
		{
			lps.Clear();
			for (int i = 0; i < simbols.Count(); i++)
				simbols[i].Release();
			resTex.Release();
			circlePhoto.Release();
			if (Photo != null)
				Photo.Release();
		}
	}
	public class layerPlate // класс слоя пластинки
	{
		public int n_simb;
		public float lev;
		public int Angle;
		public int newLevel = -1;
		int v; // угловая скорость
		float mlV = 0.1f;
		public layerPlate(int Num_simb, float Level, int V)
		{
			n_simb = Num_simb;
			v = V;
			lev = Level;
			Angle = 0;
		}
		public void Iter()
		{
			// Angle grows by v on each Iter with no wrap-around; the still layer has v = 0.
			Angle += v;
		}
	}
}
