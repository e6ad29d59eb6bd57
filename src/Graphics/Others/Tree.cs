/*
 * Holds state only, with no methods: a current qu, a queue of qu, colour black by default, limit
 * 1.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace VALRABEX.Graphics
{
	public class tree
	{
		public qu CurrentST;
		public int len;
		public float angl;
		public int i;
		public Queue<qu> ques = new Queue<qu>();
		public Color CurCol = Color.Black;
		public int limit = 1;
	}
}
