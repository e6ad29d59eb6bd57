// Stand-in for Android.Media (MediaPlayer, SoundPool): a phone with no speaker, each sound printed as one line.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;

namespace Android.Media
{
	public enum Stream
	{
		Music = 3
	}

	public class MediaPlayer
	{
		string path;
		volatile bool playing;

		public void SetDataSource(string path)
		{
			if (!File.Exists(path))
				throw new Java.IO.IOException("setDataSource failed: " + path);
			this.path = path;
		}

		public void Prepare()
		{
		}

		public void Start()
		{
			Console.WriteLine("MediaPlayer start " + path);
			playing = true;
		}

		public void Pause()
		{
			Console.WriteLine("MediaPlayer pause");
			playing = false;
		}

		public void Stop()
		{
			Console.WriteLine("MediaPlayer stop");
			playing = false;
		}

		public void SetVolume(float leftVolume, float rightVolume)
		{
		}

		public bool IsPlaying
		{
			get { return playing; }
		}

		public void Release()
		{
			playing = false;
		}
	}

	public class SoundPool
	{
		readonly List<string> sounds = new List<string>();
		int streams;

		public SoundPool(int maxStreams, Stream streamType, int srcQuality)
		{
		}

		public int Load(AssetFileDescriptor afd, int priority)
		{
			lock (sounds)
			{
				sounds.Add(afd.Name);
				return sounds.Count;
			}
		}

		/// <summary>
		/// An unknown sound ID throws here, where Android's play answers 0; the volumes, loop and
		/// rate are ignored.
		/// </summary>
		public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
		{
			string name;
			lock (sounds)
			{
				name = sounds[soundID - 1];
				streams++;
			}
			Console.WriteLine("SoundPool play " + name);
			return streams;
		}
	}
}
