/*
 * Plays a full-screen logo animation. Start resets the state and starts a background thread that
 * ramps Opacity up, holds it, ramps it down while slowly growing scale, then sets WorkState to
 * Done. Refresh, called from the render loop, draws the logo at the current scale into resTex.
 * Callers poll WorkState to learn when the animation has finished.
 */
using System;
using VALRABEX.Graphics;
using OpenTK.Graphics.ES11;

namespace VALRABEX
{
    public class Logo:ctrl
    {
        GraphicsDevice GD;
        SpriteBatch spriteBatch;
		public RenderTarget2D resTex;
        
        Texture2D inkLogo;

        PaintMask Mask;
		
        public float Opacity;


        WorkStates ws;
        public bool soundStart;

        float scale = 1.0f;
        float scaleBr = 1.0f;

        public Logo(GraphicsDevice _gd,SpriteBatch _sb,Textures txCollect)
        {
            GD = _gd;
			spriteBatch = _sb;
            Top = 0;
            Left = 0;
            Width = GD.Width;
            Height = GD.Height;

			this.resTex = new RenderTarget2D(this.Width,this.Height);

            inkLogo = txCollect.GetTexture("inkS");

            Mask = new PaintMask(GD, inkLogo.Width * 2, inkLogo.Height * 4, txCollect);
        }
        public void Start()
        {
            Mask.Clear();
            Opacity = 0;
			// Sizes the logo so its width is half the smaller screen side; e.g. 720x1280 with a
			// 360 px texture gives scale 1.
			scale = Math.Min(this.Width, this.Height) / 2f / inkLogo.Width;
			scaleBr = Math.Min(this.Width, this.Height) / 2f / inkLogo.Width;

            ws = WorkStates.Working;
            new Java.Lang.Thread(Working).Start();
        }
        private void Working()
        {
            soundStart = true;
            // Each phase steps every 10 ms: fade-in takes 50 steps, the hold 100 and the fade-out
            // 50, about 2 s in all before sleep overhead.
            while (Opacity < 1)
            {
                scale += 0.0001f;
                Opacity += 0.02f;
                Opacity = Math.Min(1, Opacity);
                System.Threading.Thread.Sleep(10);
            }
            for (int i = 100; i > 0; i--)
            {
                scale += 0.0001f;
                System.Threading.Thread.Sleep(10);
            }
            while (Opacity >0)
            {
                scale += 0.0001f;
                Opacity -= 0.02f;
                Opacity = Math.Max(0, Opacity);
                System.Threading.Thread.Sleep(10);
            }
            ws = WorkStates.Done;
        }
        public WorkStates WorkState
        {
            get { return ws; }
        }
		public override void Refresh()
		{
			GD.SetRenderTarget(resTex);

			GD.Clear(new Android.Graphics.Color(0, 0, 0, 0));

			spriteBatch.Begin();
			// Drawn at the center of the target, with the texture's p11 as origin.
			spriteBatch.Draw(inkLogo, new Rectangle(this.Width / 2, this.Height / 2, (int)(inkLogo.Width * scale), (int)(inkLogo.Height * scale)), null, Android.Graphics.Color.White, 0, inkLogo.p11);
			base.Refresh();

			GD.SetSecondRenderTarget();
		}
		public override void Release ()
		{
			resTex.Release ();
			Mask.Release ();
			base.Release ();
		}
    }
}
