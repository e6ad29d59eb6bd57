// Stand-in for Android.Views (View, MotionEvent): a view gets the screen's size when it is made the content view.
namespace Android.Views
{
	public class View
	{
		public View(Android.Content.Context context)
		{
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		internal virtual void Attach(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2
	}

	public class MotionEvent
	{
		float x, y;

		public MotionEventActions Action { get; private set; }

		/// <summary>
		/// Times and meta state are dropped here; Android keeps them.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent { Action = action, x = x, y = y };
		}

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}
	}
}
