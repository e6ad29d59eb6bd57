/*
 * Pairs a screen point with an alpha value.
 */
using Android.Graphics;
using Java.Lang;
using Android.Content.Res;

namespace MusicNote
{
	public struct m_path {
		public Point position;
		public float alpha;
	}
}
