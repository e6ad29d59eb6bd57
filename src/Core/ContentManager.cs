/*
 * Gives access to the activity's packaged assets and loads media from file paths: an asset stream,
 * a prepared MediaPlayer, or a decoded Bitmap.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;

namespace Core
{
	public class ContentManager
	{
		public Activity activity;

		public ContentManager(Activity _activity)
		{
			activity = _activity;
		}

		public AssetManager GetAsset
		{
			get { return activity.Assets; }
		}

		public System.IO.Stream GetStream(string name)
		{
			return GetAsset.Open(name);
		}

		public MediaPlayer LoadMusic(string path)
		{
			MediaPlayer player = new MediaPlayer();
			try
			{
				player.SetDataSource(path);
				player.Prepare();
			}
			catch (Java.IO.IOException)
			{
				// If SetDataSource or Prepare throws an IO error, the player is released and null
				// is returned, so callers must check for null.
				player.Release();
				return null;
			}
			return player;
		}

		public Bitmap LoadPhoto(string path)
		{
			return BitmapFactory.DecodeFile(path);
		}
	}
}
