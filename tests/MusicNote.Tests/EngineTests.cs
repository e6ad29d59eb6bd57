using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Android.Graphics;
using ArcManager;
using SkiaSharp;
using VALRABEX;
using VALRABEX.Graphics;
using Xunit;

namespace MusicNote.Tests
{
	// One started app for the engine and control tests. Run does GL work on the app's GL thread, inside a frame
	// (when the game draws its score), as the game's own drawing does.
	public sealed class App : IDisposable
	{
		/// <summary>
		/// One Device for the whole "App" collection, so every test in it shares the same game and
		/// its saved state.
		/// </summary>
		public readonly Device D = new Device();

		/// <summary>
		/// Blocks until the next draw of tbScores has run work. An exception thrown there is
		/// rethrown here with its original stack trace.
		/// </summary>
		public void Run(Action<GraphicsDevice> work)
		{
			TextBoxGame scores = Device.Get<TextBoxGame>(D.Game, "tbScores");
			ExceptionDispatchInfo error = null;
			bool done = false;
			EventHandler once = null;
			once = (s, e) =>
			{
				// The handler unhooks itself first, so work runs in exactly one frame, even when
				// it throws.
				scores.OnDraw -= once;
				try
				{
					work(D.Game.GD);
				}
				catch (Exception x)
				{
					error = ExceptionDispatchInfo.Capture(x);
				}
				// Set only after any error is captured, so the wait never ends before the failure
				// is known.
				done = true;
			};
			scores.OnDraw += once;
			D.WaitUntil(() => done);
			if (error != null)
				error.Throw();
		}

		public void Dispose()
		{
			D.Dispose();
		}
	}

	[CollectionDefinition("App")]
	public class AppCollection : ICollectionFixture<App>
	{
	}

	// The sprite engine as the game uses it, read back by pixels; the packs of tunes and photos.
	[Collection("App")]
	public class EngineTests
	{
		readonly App app;

		public EngineTests(App app)
		{
			this.app = app;
		}

		[DllImport("libGLESv2.so.2")]
		static extern void glReadPixels(int x, int y, int width, int height, int format, int type, byte[] pixels);

		// the current target's pixels, RGBA, GL's bottom row first (a render target's row 0 is its top)
		static byte[] ReadPixels(int w, int h)
		{
			// Four one-byte channels a pixel, so a 10x10 read takes 400 bytes.
			byte[] p = new byte[w * h * 4];
			glReadPixels(0, 0, w, h, 0x1908, 0x1401, p);
			return p;
		}

		static string At(byte[] p, int w, int x, int y)
		{
			// Rows come one after another, 4 bytes a pixel. In a 10-wide image, (2, 3) starts at
			// byte (3*10+2)*4 = 128.
			int i = (y * w + x) * 4;
			return p[i] + "," + p[i + 1] + "," + p[i + 2] + "," + p[i + 3];
		}

		// a texture of the given pixels (rows top first), drawn sharp
		static Texture2D Tex(int w, params uint[] argb)
		{
			// The height is argb.Length / w, so argb should hold whole rows.
			Bitmap b = Bitmap.CreateBitmap(w, argb.Length / w, Bitmap.Config.Argb8888);
			for (int i = 0; i < argb.Length; i++)
				b.SKBitmap.SetPixel(i % w, i / w, new SKColor(argb[i]));
			return new Texture2D(b, false);
		}

		// draws into a fresh w x h render target cleared to clear, returns its pixels (row 0 = top)
		byte[] DrawInto(int w, int h, Android.Graphics.Color clear, Action<SpriteBatch> draw)
		{
			byte[] pixels = null;
			app.Run(gd =>
			{
				RenderTarget2D rt = new RenderTarget2D(w, h);
				gd.SetRenderTarget(rt);
				gd.Clear(clear);
				draw(new SpriteBatch(gd));
				pixels = ReadPixels(w, h);
				// Released only after the read, while the target is still bound.
				rt.Release();
			});
			return pixels;
		}

		[Fact]
		public void Draw_Tinted_MultipliesTheTextureByTheColourInsideTheDestOnly()
		{
			byte[] p = DrawInto(10, 10, Android.Graphics.Color.Transparent,
				sb => sb.Draw(Tex(1, 0xFFFFFFFF), new VALRABEX.Graphics.Rectangle(2, 3, 6, 4), new Android.Graphics.Color(200, 100, 50)));
			// The dest (2, 3, 6, 4) covers x 2..7 and y 3..6. These are its corners; (1, 3) and
			// (2, 7) lie just outside.
			Assert.Equal("200,100,50,255", At(p, 10, 2, 3));
			Assert.Equal("200,100,50,255", At(p, 10, 7, 6));
			Assert.Equal("0,0,0,0", At(p, 10, 1, 3));
			Assert.Equal("0,0,0,0", At(p, 10, 2, 7));
		}

		[Fact]
		public void Draw_RotatedAboutP11_TurnsClockwiseAboutTheDestXY()
		{
			// 2x1 texture, red | blue, drawn 20x10 centred on (20, 20) and turned 90 degrees: red on top
			byte[] p = DrawInto(40, 40, Android.Graphics.Color.Transparent, sb =>
			{
				Texture2D t = Tex(2, 0xFFFF0000, 0xFF0000FF);
				sb.Draw(t, new VALRABEX.Graphics.Rectangle(20, 20, 20, 10), null, Android.Graphics.Color.White, 90, t.p11);
			});
			// Turned about (20, 20), the 20x10 dest stands 10 wide and 20 tall. Red fills y 10..19
			// and blue y 20..29, and x 12 and 28 fall outside the band 15..24.
			Assert.Equal("255,0,0,255", At(p, 40, 20, 13));
			Assert.Equal("0,0,255,255", At(p, 40, 20, 27));
			Assert.Equal("0,0,0,0", At(p, 40, 12, 20));
			Assert.Equal("0,0,0,0", At(p, 40, 28, 20));
		}

		[Fact]
		public void Draw_SourceRectangle_DrawsOnlyThatPartOfTheTexture()
		{
			// 2x2 texture: red green / blue yellow; its bottom row stretched over 8x4
			byte[] p = DrawInto(8, 4, Android.Graphics.Color.Transparent, sb =>
				sb.Draw(Tex(2, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFFFF00), new VALRABEX.Graphics.Rectangle(0, 0, 8, 4),
					new VALRABEX.Graphics.Rectangle(0, 1, 2, 1), Android.Graphics.Color.White, 0, VALRABEX.Graphics.Vector2.Zero));
			// Source row 1 is blue and yellow, each texel stretched to 4 columns: x 0..3 are blue,
			// x 4..7 yellow.
			Assert.Equal("0,0,255,255", At(p, 8, 1, 0));
			Assert.Equal("0,0,255,255", At(p, 8, 2, 3));
			Assert.Equal("255,255,0,255", At(p, 8, 6, 0));
			Assert.Equal("255,255,0,255", At(p, 8, 5, 3));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void RenderTarget_DrawnBack_IsUpright(bool toScreen)
		{
			byte[] p = null;
			int h = 0;
			app.Run(gd =>
			{
				RenderTarget2D a = new RenderTarget2D(10, 10);
				RenderTarget2D b = new RenderTarget2D(10, 10);
				SpriteBatch sb = new SpriteBatch(gd);
				gd.SetRenderTarget(a);
				gd.Clear(Android.Graphics.Color.Black);
				sb.Draw(Tex(1, 0xFFFFFFFF), new VALRABEX.Graphics.Rectangle(0, 0, 10, 3), new Android.Graphics.Color(255, 0, 0));
				gd.SetRenderTarget(toScreen ? null : b);
				sb.Draw(a, VALRABEX.Graphics.Vector2.Zero, Android.Graphics.Color.White);
				// The screen is read at full height so its top row can be counted down from the
				// bottom.
				h = toScreen ? gd.Height : 10;
				p = ReadPixels(10, h);
				a.Release();
				b.Release();
			});
			// row 0 of the read-back is the screen's bottom row, a render target's top row
			int top = toScreen ? h - 1 : 0, step = toScreen ? -1 : 1;
			// The red band is the top 3 rows. Row 1 lies inside it and row 5 in the black below.
			Assert.Equal("255,0,0,255", At(p, 10, 5, top + step));
			Assert.Equal("0,0,0,255", At(p, 10, 5, top + 5 * step));
		}

		// 50% red over 50% blue, with each blend the game selects: Begin() (straight alpha, coverage adds up),
		// colour already weighted with the target's alpha kept (the hints, the flag), the composite of the pages over the screen
		[Theory]
		[InlineData("", "128,0,127,192")]
		[InlineData("one one_minus_sAlpha zero one", "255,0,127,128")]
		[InlineData("sAlpha one_minus_sAlpha sAlpha dAlpha", "128,0,127,128")]
		public void Begin_SelectsTheBlend(string factors, string pixel)
		{
			byte[] p = DrawInto(4, 4, new Android.Graphics.Color(0, 0, 255, 128), sb =>
			{
				if (factors == "")
					sb.Begin();
				else
				{
					// The four names are parsed as bFactors in the order Begin takes them.
					bFactors[] f = Array.ConvertAll(factors.Split(' '), Enum.Parse<bFactors>);
					sb.Begin(f[0], f[1], f[2], f[3]);
				}
				sb.Draw(Tex(1, 0xFFFFFFFF), new VALRABEX.Graphics.Rectangle(0, 0, 4, 4), new Android.Graphics.Color(255, 0, 0, 128));
			});
			string[] got = At(p, 4, 1, 1).Split(','), want = pixel.Split(',');
			// Each channel may differ by 2 to allow for rounding in the blend.
			for (int i = 0; i < 4; i++)
				Assert.InRange(int.Parse(got[i]), int.Parse(want[i]) - 2, int.Parse(want[i]) + 2);
		}

		// one entry a song (ms.dat) or an artist (pc.dat), each a whole file of its kind (first and last bytes), no two the same
		[Theory]
		[InlineData("ms.dat", ".mid", "4D546864", "FF2F00")]
		[InlineData("pc.dat", ".jpg", "FFD8FF", "FFD9")]
		public void Decompress_GivesEachEntryAsAWholeFile(string pack, string ext, string head, string tail)
		{
			Decompress dec = new Decompress(new Core.ContentManager(app.D.Activity), pack, app.D.Home + "/unpack/");
			int count = Device.Get<int>(dec, "countFiles");
			// The pack holds exactly one entry per song or per artist of db.dat.
			Assert.Equal(pack == "ms.dat" ? app.D.Db.Songs.Count : app.D.Db.Artists.Count, count);
			HashSet<string> seen = new HashSet<string>();
			for (int i = 0; i < count; i++)
			{
				string hex = Convert.ToHexString(File.ReadAllBytes(dec.DecompFile(i, ext)));
				Assert.StartsWith(head, hex);
				Assert.EndsWith(tail, hex);
				// Entries are compared as whole hex strings, so any repeated entry fails.
				Assert.True(seen.Add(hex), pack + " entry " + i + " repeats an earlier one");
			}
		}
	}
}
