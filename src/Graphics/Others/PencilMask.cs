/*
 * Draws pen strokes into a transparent render target, resTex, along point lists given in 0..1
 * coordinates. Resize sizes the target and derives the pen width and the inner area the points are
 * scaled into. A Start overload then loads the points and colour, and each Iter call stamps the
 * pen along the next segments until a per-call pixel budget, speed, is spent. Points are removed
 * from the list as they are drawn. MakePath builds rotated zigzag point lists for Start.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Рисует полоски только в resTex по координатам, заданным в диапазоне "0;1"
	/// </summary>
	public class PaintMask
	{
		GraphicsDevice graphDev;
		SpriteBatch spriteBatch;
		public RenderTarget2D resTex;

		public int szmPar = 18;
		int sizeMapX = 18,//Параметр
			sizeMapY = 3;//Параметр
		int Width, Height;
		Vector2 SPosition;
		Vector2 FPosition; //Параметр

		Texture2D Pen;//Параметр

		List<Vector2> mpZ = new List<Vector2>(); // массив точечек

		System.Random rnd;

		int speed;
		int wd; // параметр толщины маски в пикселях

		int l; // расстояние до следующей точки
		int offsetX, offsetY;//Параметр
		int inWidth, inHeight;//Параметр
		public bool difLines;//Параметр
		bool Done = true; // закончил ли работу?
		bool IsWork;//Параметр
		float x, y;
		/// <summary>
		/// Step in pixels between pen stamps, and also what each stamp costs from the speed budget.
		/// </summary>
		float m = 4;
		Vector2 v;
		Color col;

		public PaintMask(GraphicsDevice GD, int width, int height, Textures txCollect)
		{
			graphDev = GD;
			spriteBatch = new SpriteBatch(GD);
			Pen = txCollect.GetTexture("Pen4");
			rnd = new Random(DateTime.Now.Millisecond);
			speed = 100;
			Resize(width, height);
		}
		public PaintMask(GraphicsDevice GD, int width, int height, Texture2D pen)
		{
			graphDev = GD;
			spriteBatch = new SpriteBatch(GD);
			Pen = pen;
			rnd = new Random(DateTime.Now.Millisecond);
			speed = 100;
			Resize(width, height);
		}

		/// <summary>
		/// Параметр скорости полоски
		/// </summary>
		public int Speed
		{
			set
			{
				// Scales the budget by screen density relative to 205.45 dpi, so a stroke covers
				// about the same physical length per call; at 411 dpi a value of 100 becomes 200.
				speed = (int)(value * graphDev.dpi / 205.45f);
			}
		}

		/// <summary>
		/// очищает RenderTarget
		/// </summary>
		public void Release()
		{
			resTex.Release();
		}

		/// <summary>
		/// Начать рисовку полоски
		/// </summary>
		public void Start(Color color)
		{
			mpZ.Clear(); // массив точечек
			mpZ = MakePath(true, 5, rnd.Next(360));
			Done = false;
			l = 0;
			col = color;
			if (mpZ.Count == 0)
				return;
			int i = 0;
			FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
			x = FPosition.X;
			y = FPosition.Y;
			IsWork = true;

		}
		/// <summary>
		/// The list is kept by reference, and Iter removes points from it as it draws, so the
		/// caller's list is emptied.
		/// </summary>
		public void Start(List<Vector2> ArrPoints, Color color)
		{
			mpZ = ArrPoints;
			Done = false;
			l = 0;
			col = color;
			if (mpZ.Count == 0)
				return;
			int i = 0;
			FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
			x = FPosition.X;
			y = FPosition.Y;
			IsWork = true;

		}
		public void Start(List<Vector2> ArrPoints, Color color, float MN)
		{
			mpZ = ArrPoints;
			m = MN;
			Done = false;
			l = 0;
			col = color;
			if (mpZ.Count == 0)
				return;
			int i = 0;
			FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
			x = FPosition.X;
			y = FPosition.Y;
			IsWork = true;

		}
		/// <summary>
		/// WidthPen replaces wd until the next Resize; the offsets and inner area are not
		/// recomputed here.
		/// </summary>
		public void Start(List<Vector2> ArrPoints, int WidthPen, Color color)
		{
			wd = WidthPen;
			mpZ = ArrPoints;
			Done = false;
			l = 0;
			col = color;
			if (mpZ.Count == 0)
				return;
			int i = 0;
			FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
			x = FPosition.X;
			y = FPosition.Y;
			IsWork = true;

		}
		public void Start(List<Vector2> ArrPoints, int WidthPen, Color color,float MN)
		{
			wd = WidthPen;
			m = MN;
			mpZ = ArrPoints;
			Done = false;
			l = 0;
			col = color;
			if (mpZ.Count == 0)
				return;
			int i = 0;
			FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
			x = FPosition.X;
			y = FPosition.Y;
			IsWork = true;

		}
		/// <summary>
		/// Функция пересчёта при изменении параметров
		/// </summary>
		public void Resize(int width, int height)
		{
			mpZ.Clear(); // массив точечек
			Done = true;
			Width = width;
			Height = height;
			if (resTex == null)
				resTex = new RenderTarget2D(Width, Height);
			else
				resTex.ChangeSize(Width, Height);
			graphDev.SetRenderTarget(resTex);
			graphDev.Clear(new Color(255, 255, 255, 0));
			graphDev.SetRenderTarget(null);
			// Pen width is a ninth of width plus height: 900×600 gives 166, so the offsets are 83
			// and the inner area is 734×434.
			wd = (int)((Width / 3f + Height / 3f) / 3f);

			offsetX = wd / 2;
			offsetY = wd / 2;
			inWidth = Width - offsetX * 2;
			inHeight = Height - offsetY * 2;
			// The longer side gets szmPar cells and the shorter side proportionally fewer, rounded
			// up: with the inner area above, ceil(18 / (734/434)) = 11.
			if (Width>Height)
			{ 
				sizeMapX = szmPar;//Параметр
				sizeMapY = (int)Math.Ceiling(szmPar/(inWidth/(float)inHeight));//Параметр
			}
			else
			{
				sizeMapY = szmPar;//Параметр
				sizeMapX =(int) Math.Ceiling( szmPar / (inHeight/ (float)inWidth));
			}
		}
		public void Resize(int WidthPen, int width, int height)
		{
			mpZ.Clear(); // массив точечек
			Done = true;
			Width = width;
			Height = height;
			if (resTex == null)
				resTex = new RenderTarget2D(Width, Height);
			else
				resTex.ChangeSize(Width, Height);
			graphDev.SetRenderTarget(resTex);
			graphDev.Clear(new Color(255, 255, 255, 0));
			graphDev.SetRenderTarget(null);
			wd = WidthPen;
			offsetX = wd / 2;
			offsetY = wd / 2;
			inWidth = Width - offsetX * 2;
			inHeight = Height - offsetY * 2;
			if (Width > Height)
			{
				sizeMapX = szmPar;//Параметр
				sizeMapY = (int)Math.Ceiling(szmPar/ (inWidth / (float)inHeight));//Параметр
			}
			else
			{
				sizeMapY = szmPar;//Параметр
				sizeMapX = (int)Math.Ceiling( szmPar/ (inHeight / (float)inWidth));//Параметр
			}
		}
		/// <summary>
		/// Функция отрисовки очередного шага полоски
		/// </summary>
		public void Iter()
		{
			if (!IsWork)
				return;
			// Pixel budget for this call; segments keep being fetched and drawn until it is spent,
			// a zero-length segment appears or the points run out.
			int SpeedIter = speed;
			do
			{
				if (Done)
				{
					IsWork = false;
					return;
				}
				if (l == 0)
				{
					// With difLines each stroke needs two points, so a single leftover point ends
					// the drawing just as an empty list does.
					if (mpZ.Count == 0 || difLines && mpZ.Count == 1)
					{
						Done = true;
						break;
					}
					int i = 0;
					// Connected mode: the new segment starts where the previous one ended. Right
					// after Start, FPosition already holds the first point, so the first segment
					// runs from that point to itself, has length 0 and ends this call without
					// drawing.
					if (!difLines)
					{
						if (FPosition != null)
						{
							SPosition = new Vector2(FPosition.X, FPosition.Y);
							FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
						}
						else
						{
							FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
							SPosition = new Vector2(FPosition.X, FPosition.Y);
						}
						mpZ.Remove(mpZ[i]);
					}
					else
					{
						SPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
						mpZ.Remove(mpZ[i]);
						FPosition = new Vector2(mpZ[i].X * inWidth, mpZ[i].Y * inHeight);
						mpZ.Remove(mpZ[i]);
					}
					x = SPosition.X;
					y = SPosition.Y;
					v = FPosition - SPosition;
					l = (int)Math.Round(v.Length());
					v = v.Normalize();
				}
				if (l == 0)
					break;

				graphDev.SetRenderTarget(resTex);

				spriteBatch.Begin(bFactors.one, bFactors.one_minus_sAlpha, bFactors.one, bFactors.one);
				// производим рисовку, меняем координаты
				do
				{
					
					// Points live in the inner area, so the offsets shift each stamp by half a pen
					// width into the full texture.
					spriteBatch.Draw(Pen, new Rectangle((int)x + offsetX, (int)y + offsetY, wd, wd), null, col, 0, Pen.p11);
					x += v.X * m;
					y += v.Y * m;
					// Each stamp costs (int)m from both the segment length and the budget: with m
					// = 4 and speed 100, one call places 25 stamps.
					l -= (int)(m);
					SpeedIter -= (int)m;
				} while (l > 0 && SpeedIter > 0);
				if (l < 0) l = 0;

			} while (SpeedIter > 0);
			graphDev.SetRenderTarget(null);
		}
        /// <summary>
        /// Erases all strokes by clearing the target to transparent white; the point list and
        /// progress are left unchanged.
        /// </summary>
        public void Clear()
		{
			graphDev.SetRenderTarget(resTex);
			graphDev.Clear(new Color(255, 255, 255, 0));
			graphDev.SetSecondRenderTarget();
		}

		/// <summary>
		/// Функция возвращает массив нормированных точечек, повёрнутых на заданный угол.
		/// </summary>
		/// <param name="HaV">Указывается, добавлять ли после горизонтальных также вертикальные.</param>
		/// <param name="size">Указывается, сколько точек должно появиться в каждом направлении.</param>
		public static List<Vector2> MakePath(bool HaV, int size, float angle)
		{
			List<Vector2> arr = new List<Vector2>();

			// Horizontal pass in the -1..1 square: x alternates -1, 1 and y steps by 2/size, so
			// size 5 gives (-1,-1), (1,-0.6), (-1,-0.2), (1,0.2), (-1,0.6).
			for (int i = 0; i < size; i++)
			{
				arr.Add(new Vector2(((i % 2) - 0.5f) * 2, (i * (1f / size) - 0.5f) * 2));
			}
			// Vertical pass swaps the roles: x steps by 2/size and y alternates starting at 1,
			// giving (-1,1), (-0.6,-1), (-0.2,1) and so on.
			if (HaV)
				for (int i = 0; i < size; i++)
				{
					arr.Add(new Vector2((i * (1f / size) - 0.5f) * 2, (((i + 1) % 2) - 0.5f) * 2));
				}

			// Each point is rotated by angle degrees about the square's centre, then mapped from
			// -1..1 to 0..1; rotation can carry corner points past that range before Saturate is
			// applied.
			for (int i = 0; i < arr.Count; i++)
			{
				arr[i] = rotate((float)(angle / 180f * Math.PI), arr[i]);
                arr[i] = new Vector2((arr[i].X / 2.0f + 0.5f), (arr[i].Y / 2.0f + 0.5f));
				arr[i] = arr[i].Saturate();
			}
			return arr;
		}
		public static List<Vector2> MakePath(bool HaV, int size, float scale, float angle)
		{
			List<Vector2> arr = new List<Vector2>();

			for (int i = 0; i < size; i++)
			{
				arr.Add(new Vector2(((i % 2) - 0.5f) * 2, (i * (1f / size) - 0.5f) * 2));
			}
			if (HaV)
				for (int i = 0; i < size; i++)
				{
					arr.Add(new Vector2((i * (1f / size) - 0.5f) * 2, (((i + 1) % 2) - 0.5f) * 2));
				}

			for (int i = 0; i < arr.Count; i++)
			{
				arr[i] = rotate((float)(angle / 180f * Math.PI), arr[i]);
				arr[i] = scale2(scale, scale, arr[i]);
                arr[i] = new Vector2((arr[i].X / 2.0f +0.5f), (arr[i].Y / 2.0f + 0.5f));
				arr[i] = arr[i].Saturate();
			}
			return arr;
		}
		/// <summary>
		/// Changes the given list in place and returns it; the points are expected in -1..1, like
		/// MakePath's points before mapping.
		/// </summary>
		public static List<Vector2> AfterPath(List<Vector2> points,float scale, float angle)
		{
			for (int i = 0; i < points.Count; i++)
			{
				points[i] = rotate((float)(angle / 180f * Math.PI), points[i]);
				points[i] = scale2(scale, scale, points[i]);
                points[i] = new Vector2(points[i].X / 2.0f + 0.5f, points[i].Y / 2.0f + 0.5f);
				points[i] = points[i].Saturate();
			}
			return points;
		}
		/// <summary>
		/// Counterclockwise rotation by phi radians in standard axes: at 90 degrees, (1,0) becomes
		/// (0,1).
		/// </summary>
		static Vector2 rotate(float phi, Vector2 v)
		{
			double[,] rMt = new double[2, 2];
			rMt[0, 0] = Math.Cos(phi);
			rMt[1, 0] = -Math.Sin(phi);
			rMt[0, 1] = Math.Sin(phi);
			rMt[1, 1] = Math.Cos(phi);
			return new Vector2((float)(v.X * rMt[0, 0] + v.Y * rMt[1, 0]), (float)(v.X * rMt[0, 1] + v.Y * rMt[1, 1]));
		}

		static Vector2 scale2(float sx,float sy, Vector2 v)
		{
			double[,] rMt = new double[2, 2];
			rMt[0, 0] = sx;
			rMt[1, 0] = 0;
			rMt[0, 1] = 0;
			rMt[1, 1] = sy;
			return new Vector2((float)(v.X * rMt[0, 0] + v.Y * rMt[1, 0]), (float)(v.X * rMt[0, 1] + v.Y * rMt[1, 1]));
		}
		public bool isDone
		{
			get
			{
				return Done;
			}
		}
	}
}
