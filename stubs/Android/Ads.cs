// Stand-in for Android.Gms.Ads (AdView, InterstitialAd, AdRequest, AdListener): a phone with no network; each load is
// printed and fails about 2 s later, on another thread, with a network error.
using System;
using System.Threading;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
	public class AdListener
	{
		public virtual void OnAdLoaded()
		{
		}

		public virtual void OnAdFailedToLoad(int errorCode)
		{
		}

		public virtual void OnAdClosed()
		{
		}

		public virtual void OnAdLeftApplication()
		{
		}
	}

	public class AdRequest
	{
		const int ErrorCodeNetworkError = 2;

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}

		internal static void Load(string adUnitId, AdListener listener)
		{
			Console.WriteLine("ad load " + adUnitId);
			// Every load fails after two seconds with error code 2 on a background thread, so the
			// listener is not called on the main thread as the Google Mobile Ads SDK does.
			new Thread(() =>
			{
				Thread.Sleep(2000);
				listener.OnAdFailedToLoad(ErrorCodeNetworkError);
			}) { IsBackground = true }.Start();
		}
	}

	public class AdView : View
	{
		public AdView(Context context) : base(context)
		{
		}

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }

		public void LoadAd(AdRequest request)
		{
			AdRequest.Load(AdUnitId, AdListener);
		}
	}

	public class InterstitialAd
	{
		public InterstitialAd(Context context)
		{
		}

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }

		public void LoadAd(AdRequest request)
		{
			AdRequest.Load(AdUnitId, AdListener);
		}

		public void Show()
		{
			Console.WriteLine("ad show " + AdUnitId + ": not loaded");
		}
	}
}
