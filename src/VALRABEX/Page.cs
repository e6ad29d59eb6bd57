/*
 * Holds a render target sized to the graphics device and resized by Resize; Release frees only
 * that target.
 */
using OpenTK;
using OpenTK.Graphics;
using VALRABEX.Graphics;
using Android.Graphics;

namespace VALRABEX
{
    public class Page:ctrl
    {
		public RenderTarget2D resTex;
        public Page(GraphicsDevice _gd)
        {
			resTex = new RenderTarget2D(_gd.Width,_gd.Height);
        }
		public void Resize(GraphicsDevice _gd)
		{
			Width  = _gd.Width ;
			Height = _gd.Height ;
			resTex.ChangeSize(_gd.Width,_gd.Height);
		}
		public override void Release()
		{
			resTex.Release();
		}
    }
}
