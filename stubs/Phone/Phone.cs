// Stand-in for the phone: starts MainActivity on an offscreen surface of the given size and does what a phone
// does for it (touches, the back key, pause/resume, screenshots, dialog buttons), one stdin command a line.
using System;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content.Res;
using Android.Views;
using MusicNote;

public static class Phone
{
	public static MainActivity Start(int width, int height)
	{
		Resources.System.DisplayMetrics.WidthPixels = width;
		Resources.System.DisplayMetrics.HeightPixels = height;
		MainActivity activity = new MainActivity();
		activity.PerformCreate(null);
		activity.PerformResume();
		return activity;
	}

	static void Touch(MainActivity activity, MotionEventActions action, float x, float y)
	{
		activity.gv.OnTouchEvent(MotionEvent.Obtain(0, 0, action, x, y, 0));
		Thread.Sleep(40);
	}

	// Returns false on quit.
	public static bool Command(MainActivity activity, string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return true;
		switch (a[0])
		{
			case "tap":
				Touch(activity, MotionEventActions.Down, float.Parse(a[1]), float.Parse(a[2]));
				Touch(activity, MotionEventActions.Up, float.Parse(a[1]), float.Parse(a[2]));
				break;
			case "drag":
				float x1 = float.Parse(a[1]), y1 = float.Parse(a[2]), x2 = float.Parse(a[3]), y2 = float.Parse(a[4]);
				Touch(activity, MotionEventActions.Down, x1, y1);
				for (int i = 1; i <= 10; i++)
					Touch(activity, MotionEventActions.Move, x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
				Touch(activity, MotionEventActions.Up, x2, y2);
				break;
			case "back":
				activity.OnBackPressed();
				break;
			case "wait":
				Thread.Sleep(int.Parse(a[1]));
				break;
			case "shot":
				File.WriteAllBytes(a[1], activity.gv.TakeScreenshot());
				break;
			case "dialog":
				if (AlertDialog.Showing != null)
					AlertDialog.Showing.Click(int.Parse(a[1]));
				break;
			case "pause":
				activity.PerformPause();
				break;
			case "resume":
				activity.PerformResume();
				break;
			case "quit":
				return false;
			default:
				Console.Error.WriteLine("unknown command: " + line);
				break;
		}
		return !activity.IsFinishing;
	}

	static void Main(string[] args)
	{
		int width = 720, height = 1280;
		if (args.Length > 0)
		{
			string[] size = args[0].Split('x');
			width = int.Parse(size[0]);
			height = int.Parse(size[1]);
		}
		MainActivity activity = Start(width, height);
		string line;
		while ((line = Console.ReadLine()) != null && Command(activity, line))
		{
		}
		// the phone closes the activity as Android does: pause, then destroy
		activity.PerformPause();
		activity.PerformDestroy();
	}
}
