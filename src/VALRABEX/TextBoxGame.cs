/*
 * A text control that draws an optional diamond marker to the left of its box and its pre-rendered
 * text texture, then calls the base Refresh. The marker's size depends only on the device height,
 * and Margin follows the control's width once Init has hooked the resize handler.
 */
using System;
using VALRABEX.Graphics;
using Android.Graphics;
using System.Timers;

namespace VALRABEX
{
	public class TextBoxGame:ctwt
	{
		private int Margin = 10;
		public int	Index=-1;
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		System.Random rnd;
		protected Texture2D romb;
		public bool VisibleRomb=false;
		public Color colRomb=Color.Black;
		float scaleRomb = 1;
		public TextBoxGame(GraphicsDevice _gd,SpriteBatch _sp,int wd,int ht,Typeface Fnt,Textures txCollect):base(_gd)
		{
			GD=_gd;
			spriteBatch=_sp;
			Width=wd;
			Height=ht;
			romb=txCollect.GetTexture("t_romb");
			// The scale makes the marker 1/34 of the screen height; for example, GD.Height 1020
			// and a texture 60 tall give 30/60 = 0.5.
			scaleRomb=GD.Height/34f/romb.Height;
			if(Fnt!=null){ _font=Fnt;}
			rnd=new Random(DateTime.Now.Millisecond);


		}
		public void Init()
		{
			OnResize+=new EventHandler(TextBoxGame_OnResize);
			// Calling the handler once sets Margin for the current width before any resize
			// happens; a width of 400 gives 10.
			TextBoxGame_OnResize(this,EventArgs.Empty);
		}
		private void TextBoxGame_OnResize(object sender, EventArgs e)
		{
			Margin = (int)(Width/40.0);
		}

		public override void Refresh()
		{
			if(VisibleRomb)
			{
				// The marker sits two scaled marker widths left of the box and at its vertical
				// middle.
				spriteBatch.Draw(romb,new Graphics.Rectangle((int)(_drawRect.Left-romb.Width*scaleRomb*2f),_drawRect.Top+_drawRect.Height/2,(int)(romb.Width*scaleRomb),(int)(romb.Height*scaleRomb)),null,colRomb,0f,romb.p01);
			}
			if(Text!="")
			{
			
				// The text is anchored at the box's middle height and at its centre, left edge or
				// right edge; any other alignment draws no text.
				switch(TextAlign)
				{
					case textAlign.hCenter:
					{
						spriteBatch.Draw(tText,new Graphics.Rectangle(_drawRect.Left+_drawRect.Width/2,_drawRect.Top+_drawRect.Height/2,tText.Width,tText.Height),null,Color.White,0f,tText.p11);

					}
					break;
					case textAlign.hLeft:
					{
						spriteBatch.Draw(tText,new Graphics.Rectangle(_drawRect.Left,_drawRect.Top+_drawRect.Height/2,tText.Width,tText.Height),null,Color.White,0f,tText.p01);

					}
					break;
					case textAlign.hRight:
					{
						spriteBatch.Draw(tText,new Graphics.Rectangle(_drawRect.Left+_drawRect.Width,_drawRect.Top+_drawRect.Height/2,tText.Width,tText.Height),null,Color.White,0f,tText.p21);

					}
					break;

				}
			}

			base.Refresh();
		}
		public override void Release()
		{
			
			base.Release ();
		}
	}
}
