/*
 * Builds a scrollable grid of numbered level buttons, rendered into its own texture. SmallInit
 * adds one ButtonSticker per call, colors it by how much of the level is done and enables it up to
 * the player's level. Rearrange re-places and recolors all buttons for the current orientation,
 * and Resize calls it. Scroll shifts the children vertically, Refresh updates and draws only those
 * in view, and clicks raise OnAnswer on a new thread.
 */
using System;
using System.Linq;

using OpenTK;
using OpenTK.Graphics;
using VALRABEX.Graphics;
using System.Threading;
using Android.Media;
using Android.Graphics;
using Android.OS;
using VALRABEX;

namespace VALRABEX
{
	public class MenuLevels:ctrl
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		public RenderTarget2D resTex;
		public int _scroll;
		public int MaxScroll;
		Textures txCollect;
		Core.DataBaseGM dbGM;

		/// <summary>
		/// The constructor subscribes the empty OA, so invoking this event never meets a null
		/// delegate.
		/// </summary>
		public event EventHandler OnAnswer;
		public bool InitDone = false;
		int InitIndex=0;

		int LastHeight;
		int wd,ht;
		Android.Graphics.Color LiD,LnB,LiB;
		Graphics.Texture2D tiny;
		public MenuLevels(GraphicsDevice _gd,SpriteBatch _sb,Core.DataBaseGM DBGM,int WD,int HT,Textures texCollect)
		{
			GD = _gd;
			spriteBatch = _sb;
			Top = 0;
			Left = 0;
			Width = WD;
			Height = HT;
			dbGM = DBGM;
			txCollect = texCollect;

			this.resTex = new RenderTarget2D(this.Width, this.Height);

			GD.SetRenderTarget(resTex);
			GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));
			GD.SetSecondRenderTarget();

			tiny = txCollect.GetTexture ("tiny");

			LiD = SpriteBatch.HSV2RGB (83/360.0f,0.38f,0.95f);
			LiB = SpriteBatch.HSV2RGB (55/360.0f,0.38f,0.95f);
			LnB = SpriteBatch.HSV2RGB (120/180.0f,0.22f,0.94f);
			OnAnswer+= new EventHandler(OA);
		}

		public void SmallInit()
		{
			if (InitDone)
				return;

			int i = InitIndex;
			bool SmallRHt = GD.Width>GD.Height;
			// Buttons are squares a sixth of the smaller screen side, placed four per row and
			// centered on the width; e.g. a 720 px side gives 120 px, and i = 5 lands at Left 240,
			// Top 120.
			int Margin = (int)(System.Math.Min(GD.Width,GD.Height)/6.0f);
			wd = Margin;
			ht = Margin;

			ButtonSticker bt = new ButtonSticker(GD,spriteBatch,wd,ht,txCollect);

			bt._font = GD.Handy;
			bt.Left = Width/2-wd*2+wd*(i%4);
			bt.Top = wd*(i/4);
			bt.Init();
			bt.OnClick+= new EventHandler(onClickButtonAnswer);
			bt.TextAlign = textAlign.hCenter;
			bt.Index = i;
			bt.SetFontSizeByHeight((int)GD.fontSize);
			bt.FakeItalic =true;
			bt.Text = (i+1).ToString();
			bt.Parent = this;
			bt.Visible = true;

			int Done = LevelIsDone (bt.Index);
			bt.picColor = Done==1?LiB:(Done==2?LiD:LnB);
			bt.Enable = LevelIsEnable (bt.Index);

			// The gap below the last button is 1/50 of the screen height in landscape and 1/6 in
			// portrait.
			LastHeight = bt.Top + bt.Height + GD.Height / ( SmallRHt ? 50 : 6);

			this.MaxScroll = System.Math.Max(LastHeight - (int)(Height * 3 / 4.0f), 0);
			
			InitIndex++;
			// Creates MaxLevel+1 buttons, labelled 1 to MaxLevel+1.
			InitDone = InitIndex>=dbGM.MaxLevel+1;
		}
		bool LevelIsEnable(int lev)
		{
			return lev<=dbGM.LevelPlayer;
		}
		/// <summary>
		/// Sums the right answers of the level entries whose cost equals lev, capped at 5 each.
		/// Above 16 it returns 2, above 0 it returns 1, else 0; e.g. 5, 5, 4 and 3 sum to 17,
		/// giving 2.
		/// </summary>
		int LevelIsDone(int lev)
		{
			int a = 0;
			for (int i = 0; i < dbGM.Levels.Count; i++)
				if (dbGM.Levels [i].cost == lev)
					a += System.Math.Min(dbGM.Levels [i].RightAnswers,5);

			if (a/20.0f > 0.8f)
				return 2;

			if (a > 0)
				return 1;

			return 0;
		}

		public void Rearrange()
		{
			int cLstInRow = 8;
			// Orientation here comes from the control's own size. Landscape uses eight buttons per
			// row, centered, and places each button by its position in Controls.
			bool SmallRHt = Width>Height;
			if(SmallRHt)
			{
				for (int i = 0; i < this.Controls.Count; i++) {
					if (this.Controls[i] as ButtonSticker !=null) {
						ButtonSticker bt = this.Controls[i] as ButtonSticker;
						bt.Left = wd*(i%cLstInRow)+(this.Width/2-wd*cLstInRow/2);
						bt.Top = wd*(i/cLstInRow);

						int Done = LevelIsDone (bt.Index);
						bt.picColor = Done==1?LiB:(Done==2?LiD:LnB);
						bt.Enable = LevelIsEnable (bt.Index);
					}
				}
			}
			else
			{
				for (int i = 0; i < this.Controls.Count; i++) {
					if (this.Controls[i] as ButtonSticker !=null) {
						ButtonSticker bt = this.Controls[i] as ButtonSticker;

						bt.Left = Width/2-wd*2+wd*(i%4);
						bt.Top = wd*(i/4);

						int Done = LevelIsDone (bt.Index);
						bt.picColor = Done==1?LiB:(Done==2?LiD:LnB);
						bt.Enable = LevelIsEnable (bt.Index);
					}
				}
			}
		}
		public void Resize(int width,int height)
		{
			Width  = width ;
			Height = height ;
			resTex.ChangeSize(width,height);

			Rearrange();
		}

		protected void OA(object sender,EventArgs e)
		{
		}
		protected void onClickButtonAnswer(object sender, EventArgs e)
		{
			new Java.Lang.Thread(()=>{
				ReDrawing = true;
				OnAnswer(sender,e);
				ReDrawing = false;
			}).Start();
		}

		public int Scroll
		{
			get { return _scroll; }
			set {
				_scroll = value;
				_scroll = System.Math.Max(0,_scroll);
				// The clamp keeps the scroll within [0, MaxScroll]; only the vertical offset
				// moves.
				_scroll = System.Math.Min(MaxScroll,_scroll);
				for (int i = 0; i < this.Controls.Count; i++) {
					Controls[i].OffsetY = -_scroll;
				}
			}
		}
		bool ReDrawing;
		/// <summary>
		/// Every child must be a ButtonSticker; both passes cull by scrolled bounds.
		/// </summary>
		public override void Refresh()
		{
			for (int i = 0; i < this.Controls.Count; i++){
				ButtonSticker bt = this.Controls[i] as ButtonSticker;
				if(bt.Top+bt.Height+bt.OffsetY>0 && bt.Top+bt.OffsetY<this.Height)
				{
					bt.Update();
				}
			}
			GD.SetRenderTarget(resTex);

			GD.Clear(new Android.Graphics.Color(0, 0, 0, 0));

			spriteBatch.Begin();

			for (int i = 0; i < Controls.Count; i++) {
				ButtonSticker bt = Controls[i] as ButtonSticker;
				if(bt.Top+bt.Height+bt.OffsetY>0 && bt.Top+bt.OffsetY<this.Height)
				{
					bt.Refresh ();
				}
			}

			GD.SetSecondRenderTarget();
		}
		public override void Release()
		{
			resTex.Release ();
			base.Release ();
		}
	}
}
