/*
 * Declares names for the blending factors and a shader record holding a GL program id and the
 * handles of its matrix, color, coordinate and texture inputs.
 */
using Android.Opengl;

using OpenTK;
using Java.Nio;
using Android.Content.Res;

using Android.Graphics;

namespace VALRABEX.Graphics
{
	public enum bFactors {
		zero,
		one  ,
		sColor,
		dColor,
		sAlpha,
		dAlpha,
		one_minus_sColor,
		one_minus_dColor,
		one_minus_sAlpha,
		one_minus_dAlpha,
	};

	public struct shader
	{
		public int prog;

		public int mMVPMatrixHandle;
		public int mColorHandle;
		public int mCoordHandle;
		public int textureUniform;
		public int texCoordUniform;
	}
}
