/*
 * Hosts the game on Android. The activity sets up a banner ad, an interstitial ad and the in-app
 * billing connection, then shows a GameView. Once its GL surface loads, the view creates the
 * MusicNote game with the screen size and the Textures asset names. Each frame it then calls
 * Update, Render and a buffer swap. Lifecycle callbacks, the back button, touches and ad events
 * are forwarded to the game.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Gms.Ads;

using OpenTK.Platform.Android;

using Xamarin.InAppBilling;
using VALRABEX.Graphics;

namespace MusicNote
{
	public class MainActivity : Activity
	{
		public GameView gv;
		public AdView av;
		public InterstitialAd vidAd;
		public AdRequest ar;
		/// <summary>
		/// Stays null until the billing OnConnected handler finishes querying the two donation
		/// products.
		/// </summary>
		public IList<Product> _products;
		public InAppBillingServiceConnection _serviceConnection;

		public int ScreenResX;
		public int ScreenResY;
		public bool VibroOn = true;
		public bool AddForAd = false;

		public MusicNote game;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// РЕКЛАМА
			ar = new AdRequest.Builder().Build();
			av = new AdView(this);
			av.AdUnitId = "ca-app-pub-0000000000000000/0000000000";
			av.AdListener = new BannerListener(this);
			vidAd = new InterstitialAd(this);
			vidAd.AdUnitId = "ca-app-pub-0000000000000000/0000000001";
			vidAd.AdListener = new VideoListener(this);

			// ПОКУПКИ
			_serviceConnection = new InAppBillingServiceConnection(this, "");
			_serviceConnection.OnConnected += async () =>
			{
				_products = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string> { "donate_small", "donate_big" }, ItemType.Product);
			};
			_serviceConnection.Connect();

			gv = new GameView(this);
			SetContentView(gv);
		}

		public void ShowAds()
		{
			av.LoadAd(ar);
		}

		/// <summary>
		/// Base is not called, so back never runs the default activity behaviour; the game alone
		/// decides what back does.
		/// </summary>
		public override void OnBackPressed()
		{
			if (game != null)
				game.Back();
		}

		protected override void OnPause()
		{
			base.OnPause();
			if (game != null)
				game.Pause();
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (game != null)
				game.Resume();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (game != null)
				game.Destroying();
		}

		class BannerListener : AdListener
		{
			MainActivity context;
			public BannerListener(MainActivity _context)
			{
				context = _context;
			}
			public override void OnAdLeftApplication()
			{
				// A banner click that leaves the app awards the game extra scores.
				context.game.AddScoresForClick();
			}
		}

		class VideoListener : AdListener
		{
			MainActivity context;
			public VideoListener(MainActivity _context)
			{
				context = _context;
			}
			public override void OnAdLoaded()
			{
				// When loaded, the interstitial closes the advise message with code 0 and shows at
				// once; a load failure closes it with -1.
				context.game.CloseAdviseMessage(0);
				context.vidAd.Show();
			}
			public override void OnAdFailedToLoad(int errorCode)
			{
				context.game.CloseAdviseMessage(-1);
			}
			public override void OnAdClosed()
			{
				// AddForAd becomes true only after the interstitial is dismissed.
				context.AddForAd = true;
			}
		}
	}

	public class GameView : AndroidGameView
	{
		MainActivity context;

		public GameView(MainActivity _context) : base(_context)
		{
			context = _context;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			context.ScreenResX = Width;
			context.ScreenResY = Height;
			List<string> list = new List<string>();
			// Every file name under the asset folder Textures is handed to the game.
			foreach (string name in context.Assets.List("Textures"))
				list.Add(name);
			// The game is created only once the surface is ready. Until then, the activity
			// callbacks and OnTouchEvent skip it.
			context.game = new MusicNote(context, new Core.ContentManager(context), Width, Height, list.ToArray());
			// Starts the render loop that calls OnRenderFrame.
			Run();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			context.ScreenResX = Width;
			context.ScreenResY = Height;
			// до окончания загрузки размеры применит сама загрузка
			if (context.game != null && context.game.IterLoading > 19)
				context.game.ChangeSize = true;
		}

		protected override void OnRenderFrame(OpenTK.FrameEventArgs e)
		{
			base.OnRenderFrame(e);
			context.game.Update();
			context.game.Render();
			SwapBuffers();
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (context.game == null)
				return false;
			Vector2 coords = new Vector2(e.GetX(), e.GetY());
			// Only Down, Move and Up are forwarded. Other actions, such as Cancel, still return
			// true and so are consumed.
			switch (e.Action)
			{
				case MotionEventActions.Down:
					context.game.OnTapDown(coords);
					break;
				case MotionEventActions.Move:
					context.game.OnTapMove(coords);
					break;
				case MotionEventActions.Up:
					context.game.OnTapUp(coords);
					break;
			}
			return true;
		}
	}
}
