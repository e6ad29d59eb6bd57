/*
 * Shows four answer buttons on a panel that draws itself into its own off-screen render target,
 * and fades its Opacity toward 0 or 1 on successive refreshes. The constructor creates and clears
 * that target. Init must run before fillButtons or Resize, because both index the Answers array
 * that Init fills. A click on any button is forwarded to subscribers of OnAnswer with the clicked
 * button as sender. The layout is one column in portrait and a two-by-two grid in landscape.
 */
using System;
using System.Linq;
using VALRABEX.Graphics;
using System.Timers;
using Android.Graphics;

namespace VALRABEX
{
	public class GameLevel:ctrl
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		public RenderTarget2D resTex;
		public float Opacity = 0f;
		ButtonAnswer[] Answers;
		Textures txCollect;
		public event EventHandler OnAnswer;
		/// <summary>
		/// 1 fades in, -1 fades out and 0 holds; Refresh resets it to 0 once Opacity reaches its
		/// limit.
		/// </summary>
		public int fadeRegime = 0;

		public GameLevel(GraphicsDevice _gd,SpriteBatch _sb,int WD,int HT,Textures texCollect)
		{
			GD=_gd;
			spriteBatch=_sb;
			Top=0;
			Left=0;

			Width=WD;Height=HT;
			txCollect=texCollect;
			resTex= new Graphics.RenderTarget2D(Width,Height);
			// The new target is cleared to transparent and drawing is switched back, so nothing is
			// drawn into it until Refresh.
			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255,255,255,0));
			GD.SetSecondRenderTarget();
			OnAnswer+=new EventHandler(OA);
			
		}
		public void Init()
		{
			Answers=new ButtonAnswer[4];
			for(int i=0;i<4;i++)
			{
				Answers[i]=new ButtonAnswer(GD,spriteBatch,(int)(Width*8/10f),(int)(Height*3/13f),txCollect);
				Answers[i]._font=GD.Handy;
				Answers[i].Left=(int)(Width/10f);
				Answers[i].Top=(int)(i*(Height*4/18f));
				Answers[i].Parent=this;
				Answers[i].Index=i;
				Answers[i].Init();
				Answers[i].OnClick+=new EventHandler(onClickButtonAnswer);
				
				Answers[i].TextAlign=textAlign.hCenter;
				Answers[i].SetFontSizeByHeight((int)GD.fontSize);
			}
		}
		public void fillButtons()
		{
			// bHor is the number of buttons per column. In landscape, i=3 gives column 3/2=1, so
			// Left=Width/10+Width/2.2, and row 3%2=1, so Top=Height*4/9. In portrait every button
			// gets column 0, and Top steps by Height*4/18.
			bool IsLand=GD.Width>GD.Height;
			int bHor=4;
			if(IsLand){bHor=2;}
			for(int i=0;i<4;i++)
			{
				if(IsLand)
				{
					Answers[i].Width=(int)(Width/2.5f);
				}
				else
				{
					Answers[i].Width=(int)(Width*8/10f);
				}
				Answers[i].Height=(int)(Height*3/13f);
				Answers[i].Left=(int)(Width/10f+Width/2.2f*(i/bHor));
				Answers[i].Top=(int)((i%bHor)*(Height*4/18f));
				if(IsLand)
				{
					Answers[i].Top=(int)((i%bHor)*(Height*4/9f));
					Answers[i].VertAlign=textAlign.hCenter;
				}
				else
				{
					Answers[i].Top=(int)((i%bHor)*(Height*4/18f));
					Answers[i].VertAlign=textAlign.hCenter;
				}
				Answers[i].SetFontSizeByHeight((int)GD.fontSize);
				Answers[i].Update();
				Answers[i].ForceUpdate();
			
			}
		}

		public void Resize(int width, int height)
		{
			this.Width=width;
			this.Height=height;
			resTex.ChangeSize(this.Width,this.Height);
			fillButtons();
		}

		protected void OA(object sender, EventArgs e)
		{
			
		}

		public void FadeIn()
		{
			fadeRegime=1;
		} 
		public void FadeOut()
		{
			fadeRegime=-1;
		} 
		protected void onClickButtonAnswer(object sender, EventArgs e)
		{
			OnAnswer(sender,e);
		}
		public override void Refresh()
		{
			if(fadeRegime!=0)
			{
				if(fadeRegime<0)
				{
					// Each refresh moves Opacity by 0.1, so a full fade takes about ten calls. The
					// clamp makes the exact comparison with the limit succeed even though float
					// steps drift.
					Opacity=Math.Max(0f,Opacity-0.1f);
					if(Opacity==0)
					{
						Opacity=0f;
						fadeRegime=0;
					}
				}
				if(fadeRegime>0)
				{
					Opacity=Math.Min(1f,Opacity+0.1f);
					if(Opacity==1)
					{
						Opacity=1f;
						fadeRegime=0;
					}
				}
			}
			for(int i=0;i< Controls.Count;i++)
			{
				(Controls[i] as ButtonAnswer).Update();
			}
			// The level is redrawn each time into resTex on a transparent background, and the
			// earlier target is restored afterwards.
			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255,255,255,0));
			spriteBatch.Begin();
			base.Refresh();
			GD.SetSecondRenderTarget();
		}
		
		public override void Release()
		{
			resTex.Release();
		
			base.Release();
		}
	}
}
