// Stand-in for Android.OS, Android.Net, Android.Util and Android.Runtime (Bundle, Vibrator, Process, Uri, Log, DisplayMetrics).
using System;

namespace Android.OS
{
	public class Bundle
	{
	}

	public class Vibrator
	{
		public void Vibrate(long milliseconds)
		{
			Console.WriteLine("vibrate " + milliseconds);
		}
	}

	public static class Process
	{
		public static int MyPid()
		{
			return Environment.ProcessId;
		}

		// Only this process can be killed here; as on a phone, it ends at once.
		public static void KillProcess(int pid)
		{
			Environment.Exit(0);
		}
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return text;
		}
	}
}

namespace Android.Util
{
	public class DisplayMetrics
	{
		public int WidthPixels { get; set; } = 720;
		public int HeightPixels { get; set; } = 1280;
		public float Xdpi { get; set; } = 320;
	}

	// Logcat: goes to the trace listeners, which print nothing unless one is added.
	public static class Log
	{
		public static int Debug(string tag, string msg)
		{
			System.Diagnostics.Trace.WriteLine("D/" + tag + ": " + msg);
			return msg.Length;
		}
	}

	public class Size
	{
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		// Xamarin renumbers the resource ids of referenced Android libraries here; there are no packaged resources to renumber.
		public static void UpdateIdValues()
		{
		}
	}
}
