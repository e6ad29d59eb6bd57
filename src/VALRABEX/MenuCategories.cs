/*
 * Builds and lays out a scrollable menu of category and level buttons, rendered into its own
 * texture. SmallInit adds one button per call until InitDone; a category keeps its own index as
 * the button index and a level gets a negative one. Rearrange then shows either the category set
 * or the level set, colors each button by progress and scrolls to the first unfinished one. Scroll
 * shifts every child by an offset, vertically in portrait and horizontally in landscape, and
 * Refresh updates and draws only the buttons in view. Button clicks raise OnAnswer on a separate
 * thread.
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
using Java.Lang;

namespace VALRABEX
{
	public class MenuCategories:ctrl
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		public RenderTarget2D resTex;
		public int _scroll;
		public int MaxScroll;
		Textures txCollect;
		Core.DataBaseGM dbGM;
		MusicNote.MusicNote game;

		Texture2D btCheck;

		/// <summary>
		/// The constructor subscribes the empty OA, so raising this event never meets a null
		/// delegate.
		/// </summary>
		public event EventHandler OnAnswer;
		public bool InitDone = false;
		int cntInit;
		float ScaleBtCheck=1;


		/// <summary>
		/// Buttons per column: 1 in portrait, 2 in landscape, set by Rearrange.
		/// </summary>
		int cntInColumn = 1;
		int middleWidthButton = 1;
		int InitIndex=0;

		int sizeText = 1;



		int hInterval=0;

		bool online;

		bool ReDrawing;

		int LastLevel=-1;

		public MenuCategories(MusicNote.MusicNote Game,GraphicsDevice _gd,SpriteBatch _sb,Core.DataBaseGM DBGM,int WD,int HT,Textures texCollect)
		{
			game = Game;
			GD = _gd;
			spriteBatch = _sb;
			Top = 0;
			Left = 0;
			Width = WD;
			Height = HT;
			dbGM = DBGM;
			txCollect = texCollect;

			btCheck = txCollect.GetTexture ("bt_check");
			ScaleBtCheck = GD.Height/40.0f/btCheck.Width;
			this.resTex = new RenderTarget2D(this.Width, this.Height);
			GD.SetRenderTarget(resTex);

			// Clears the new target to white with zero alpha, so it starts out transparent.
			GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));

			GD.SetSecondRenderTarget();
			OnAnswer+= new EventHandler(OA);
		}

		/// <summary>
		/// Meant for repeated calls: each call creates at most one button, so construction is
		/// spread out. InitIndex walks the categories first, then the levels; the call after the
		/// last level only sets InitDone.
		/// </summary>
		public void SmallInit()
		{
			if (InitDone)
				return;
			int i = InitIndex;
			cntInit = dbGM.Categories.Count+dbGM.Levels.Count;


			int wd = (int)(this.Width*8/10.0f);
			int ht = (int)(this.GD.fontSize*4f);

			// In landscape a button is a quarter of 80% of the width; e.g. Width 1000 gives 200
			// instead of 800.
			if (GD.Width>GD.Height) wd=(int)(wd/4.0f);
			if (i<dbGM.Categories.Count)
			{
				int j = i;
				// The last category gets no button, only an index step.
				if (j == dbGM.Categories.Count - 1)//Last
				{
					InitIndex++;
					return;
				}
				ButtonCategory bt = new ButtonCategory(GD,spriteBatch,wd,ht,txCollect);
				bt._font = GD.Handy;
				bt.Left = this.Width-wd;
				bt.Init();
				bt.OnClick+= new EventHandler(onClickButtonAnswer);
				bt.OnClickUnabled+= new EventHandler(BC_OnClickUnabled);
				bt.TextAlign = textAlign.hLeft;
				bt.Index = i;

				bt.SetFontSizeByHeight((int)GD.fontSize);
				bt.Text = dbGM.Categories[i].name;
				bt.Parent = this;
				bt.VisibleRomb = true;
				bt.colRomb =SpriteBatch.HSV2RGB(46f/60.0f,0.22f,0.84f);

				bt.Visible = false;
				bt.Update();

				InitIndex++;
			}
			else
			{
				i -= dbGM.Categories.Count;
				if(i<dbGM.Levels.Count)
				{
					ButtonCategory bt = new ButtonCategory(GD,spriteBatch,wd,ht,txCollect);

					bt._font = GD.Handy;
					bt.Left = this.Width-wd;
					bt.Init();
					bt.OnClick+= new EventHandler(onClickButtonAnswer);
					bt.TextAlign = textAlign.hLeft;
					// Level buttons get -(i+1), so level 0 is -1 and level 3 is -4, which keeps
					// them negative and apart from category 0.
					bt.Index = -(i+1);
					bt.SetFontSizeByHeight((int)GD.fontSize);
					bt.Text = dbGM.Levels[i].name;
					bt.Parent = this;
					bt.VisibleRomb = true;
					bt.colRomb =SpriteBatch.HSV2RGB(46f/60.0f,0.22f,0.84f);
					bt.Visible = false;
					bt.Update();

					InitIndex++;
				}
				else InitDone=true;
			}
		}

		/// <summary>
		/// Decodes the index, then sets the diamond color and label from progress. A level counts
		/// as complete at 5 right answers and a category at 20; in between the count is shown, e.g.
		/// "name (3/5)". A category is enabled when affordable at the player's level or already
		/// started.
		/// </summary>
		void UpdateButton(ButtonCategory bC)
		{
			int i = bC.Index;
			if (bC.Index<0){
				i = -bC.Index-1;
				if (dbGM.Levels[i].RightAnswers>=5)
				{
					bC.colRomb = SpriteBatch.HSV2RGB(163f/360.0f,0.28f,0.75f);
						bC.Text = dbGM.Levels[i].name;
				}
				else
					if (dbGM.Levels[i].RightAnswers>0&&dbGM.Levels[i].RightAnswers<5)
				{
					bC.colRomb = SpriteBatch.HSV2RGB(45f/360.0f,0.28f,0.75f);
						bC.Text = dbGM.Levels[i].name+" ("+dbGM.Levels[i].RightAnswers.ToString()+"/"+"5)";
				}
				else
				{
					bC.colRomb =SpriteBatch.HSV2RGB(46f/60.0f,0.22f,0.84f);
						bC.Text = dbGM.Levels[i].name;
				}
				return;
			}
			bC.Enable = dbGM.Categories[i].cost<=dbGM.LevelPlayer||dbGM.Categories[i].RightAnswers>0;
			if (dbGM.Categories[i].RightAnswers>=20)
			{
				bC.colRomb = SpriteBatch.HSV2RGB(163f/360.0f,0.28f,0.75f);
					bC.Text = dbGM.Categories[i].name;
			}
			else
				if (dbGM.Categories[i].RightAnswers>0&&dbGM.Categories[i].RightAnswers<20)
			{
				bC.colRomb = SpriteBatch.HSV2RGB(45f/360.0f,0.28f,0.75f);
					bC.Text = dbGM.Categories[i].name+" ("+dbGM.Categories[i].RightAnswers.ToString()+"/"+"20)";
			}
			else
			{
				bC.colRomb =SpriteBatch.HSV2RGB(46f/60.0f,0.22f,0.84f);
					bC.Text = dbGM.Categories[i].name;
			}
			bC.Update();

		}
		public void Rearrange(int Level=-1)
		{
			// -2 reuses the previous choice; -1 selects categories; any other value shows all
			// level buttons and is remembered for later -2 calls.
			if(Level==-2){Level = LastLevel;}else LastLevel = Level;
			// Resets the offsets before the positions are rewritten.
			Scroll = 0;
			int maxTop=0;

			int wd = (int)(Width*8/10f);
			int ht = (int)(GD.fontSize*3.5f);

			bool SmallRHt = GD.Width>GD.Height;


			if (SmallRHt)
			{
				wd = (int)(this.GD.Width/3.0f);
				cntInColumn = 2;
			}
			else
			{
				cntInColumn = 1;
				ht = (int)(GD.fontSize*4);
			}
			// Gap for the diamond: a third of the width in landscape, capped at 1/30 of the
			// screen, otherwise a fifth. E.g. a screen width of 1200 gives wd 400 and min(133, 40)
			// = 40.
			int lengthToRomb =SmallRHt?wd/3:wd/5;
			if(SmallRHt)lengthToRomb = System.Math.Min(lengthToRomb,GD.Width/30);

			bool foundUnfinished=false;

			int scrollToUnfinished=0;
			int inCol = 0;
			for (int i = 0; i < this.Controls.Count; i++) {
				if (this.Controls[i] as ButtonCategory !=null) {
					ButtonCategory bt = this.Controls[i] as ButtonCategory;
					bt.lengthToRomb = lengthToRomb;
					bt.Visible = false;
					// j < 0 marks a category button; j >= 0 is the level index.
					int j = -bt.Index-1;
					if (Level==-1&&j<0||
						Level!=-1 &&j>=0
					)
					{
						bt.Visible = true;
						bool b=false;
						if(j>=0&&Level!=-1)
						{
							bt.Enable = dbGM.Levels[j].cost<=dbGM.LevelPlayer;
							// b marks an unfinished entry; the first one found sets the scroll
							// target.
							b = dbGM.Levels[j].RightAnswers<5;
						}else{
							b = dbGM.Categories[bt.Index].RightAnswers<20;
						}

						if (SmallRHt)
						{
							// Landscape fills two rows, then moves right; e.g. inCol 3 with ht
							// 100, wd 400 and gap 40 gives Top 100 and Left 440 + 160 = 600.
							bt.Top = inCol%cntInColumn*ht;
							bt.Left = inCol/cntInColumn*(wd+lengthToRomb)+lengthToRomb*4;
							if (b&&!foundUnfinished){scrollToUnfinished = bt.Left - bt.lengthToRomb*3;foundUnfinished=true;}//3-подсчет длины гипотенузы ромба
						}
						else
						{
							bt.Top = inCol*ht;
							bt.Left = lengthToRomb;
							if (b&&!foundUnfinished){scrollToUnfinished = bt.Top;foundUnfinished=true;}
						}
						bt.Width = wd;
						bt.Height = ht;
						maxTop = System.Math.Max(maxTop,bt.Top+ht);
						bt.SetFontSizeByHeight((int)GD.fontSize);
						UpdateButton(bt);
						// Regenerates the text texture at once with the new size and label.
						bt.ForceUpdate();
						inCol++;
					}
				}
			}
			if(SmallRHt){
				// Columns needed times button width: 5 buttons give (2 + 1) * wd.
				MaxScroll = wd * (inCol/cntInColumn+inCol%cntInColumn);
				MaxScroll = System.Math.Max(0, MaxScroll);
			}
			else{
				// Portrait allows scrolling until the bottom of the last button reaches three
				// quarters of the height.
				MaxScroll = maxTop - (int)(Height * 3 / 4.0f);
			}
			// The setter clamps this value into [0, MaxScroll].
			Scroll = scrollToUnfinished;
		}
		public void ChangeRegime(bool OnlineOn)
		{
			online = OnlineOn;
		}
		/// <summary>
		/// Alternative vertical layout: Levels picks level or category buttons, and level buttons
		/// are further filtered to those whose cost equals Level. The first visible button sits at
		/// a fifth of the height, and each next one sits below the previous with a GD.Height/50
		/// gap; buttons that are filtered out take no space.
		/// </summary>
		public void Rearrange2(bool Levels,int Level)
		{
			_scroll=0;
			int cnt=0;
			int maxTop=0;
			for (int i = 0; i < this.Controls.Count; i++) {
				if (this.Controls[i] as ButtonCategory !=null) {
					ButtonCategory bt = this.Controls[i] as ButtonCategory;
					bt.Visible = false;
					if ((bt.Index<0&Levels)||(bt.Index>=0&(!Levels)))
					{
						if (cnt==0)bt.Top = this.Height/5;
						else
							bt.Top = maxTop;
						bt.Visible = true;
						int j = bt.Index;
						if (bt.Index<0)
						{
							j = -bt.Index-1;
							if(dbGM.Levels[j].cost==Level)
							{
								bt.Enable = true;
								bt.Visible = true;
							}
							else
							{
								bt.Enable = false;
								bt.Visible = false;
								continue;
							}
							if (dbGM.Levels[j].RightAnswers>=5)
							{
								bt.colRomb = SpriteBatch.HSV2RGB(163f/360.0f,0.28f,0.75f);
							}
							else
								if (dbGM.Levels[j].RightAnswers>0&&dbGM.Levels[j].RightAnswers<5)
							{
								bt.colRomb = SpriteBatch.HSV2RGB(45f/360.0f,0.28f,0.75f);
								bt.Text = dbGM.Levels[j].name+" ("+dbGM.Levels[j].RightAnswers.ToString()+"/"+"5)";
							}
							else
							{
								bt.colRomb =SpriteBatch.HSV2RGB(46f/60.0f,0.22f,0.84f);
							}
						}
						else
						{
							bt.Enable = dbGM.Categories[j].cost<=dbGM.LevelPlayer;
							if (dbGM.Categories[j].RightAnswers>=20)
							{
								bt.colRomb = SpriteBatch.HSV2RGB(163f/360.0f,0.28f,0.75f);
							}
							else
								if (dbGM.Categories[j].RightAnswers>0&&dbGM.Categories[j].RightAnswers<20)
							{
								bt.colRomb = SpriteBatch.HSV2RGB(45f/360.0f,0.28f,0.75f);
								bt.Text = dbGM.Categories[j].name+" ("+dbGM.Categories[j].RightAnswers.ToString()+"/"+"20)";
							}
							else
							{
								bt.colRomb =SpriteBatch.HSV2RGB(46f/60.0f,0.22f,0.84f);
							}
						}
						maxTop = bt.Top+bt.Height+GD.Height/50;
							cnt++;
						}
					}
				}
			MaxScroll = maxTop - (int)(Height * 3 / 4.0f);
		}
		public void Resize(int width,int height)
		{
			Width  = width ;
			Height = height ;
			resTex.ChangeSize(Width,Height);
		}

		protected void OA(object sender,EventArgs e)
		{
		}
		/// <summary>
		/// Runs OnAnswer on a new Java thread with ReDrawing set for its duration, so the handlers
		/// run off the calling thread.
		/// </summary>
		protected void onClickButtonAnswer(object sender, EventArgs e)
		{
			new Java.Lang.Thread(()=>{
				ReDrawing = true;
				OnAnswer(sender,e);
				ReDrawing = false;
			}).Start();
		}
		/// <summary>
		/// Handles a click on a disabled category. It builds an ordinal from cost+1, e.g. cost 0
		/// gives "1st", 2 gives "3rd" and 10 gives "11th". It then queues a message carrying the
		/// category index plus one. Level buttons are ignored.
		/// </summary>
		void BC_OnClickUnabled(object sender, EventArgs e)
		{
			ButtonCategory bt = sender as ButtonCategory;
			int j = bt.Index;
			if (j<0)
			{
				return;
			}
			else
			{
				int a = dbGM.Categories[j].cost+1;
				string str = "st";
				switch (a) {
				case 1: str = "st";break;
				case 2: str = "nd";break;
				case 3: str = "rd";break;
				default:str = "th";break;
				}

				game.nm.Enqueue (new MusicNote.NewMessage (){Title = "Attention", Text = "\rYou need to reach the " + a.ToString () + str + " level or watch the video ",Buttons = MusicNote.ButtonsMessageWindow.btYES_NO_OPEN,param=j+1});
			}
		}
		public int Scroll
		{
			get { return _scroll; }
			// Clamps to [0, MaxScroll] and applies the offset on one axis only, resetting the
			// other axis to 0.
			set {
				bool SmallRHt = GD.Width>GD.Height;
				_scroll = value;
				_scroll = System.Math.Max(0,_scroll);
				_scroll = System.Math.Min(MaxScroll,_scroll);
				if (!SmallRHt)
				for (int i = 0; i < this.Controls.Count; i++) {
					Controls[i].OffsetX = 0;
					Controls[i].OffsetY = -_scroll;
				}
				else
					for (int i = 0; i < this.Controls.Count; i++) {
						Controls[i].OffsetX = -_scroll;
						Controls[i].OffsetY = 0;
					}
			}
		}
		public override void Refresh()
		{
			// Children are cast without a check, so only ButtonCategory controls may be added.
			// This pass updates buttons by their unscrolled bounds; the draw pass below culls by
			// scrolled bounds.
			for (int i = 0; i < this.Controls.Count; i++){

				ButtonCategory bt = this.Controls[i] as ButtonCategory;

				if(bt.Top+bt.Height>0 && bt.Top<this.Height)
				{
					bt.Update();
				}
			}
			GD.SetRenderTarget(resTex);

			GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));

			spriteBatch.Begin();

			for (int i = 0; i < Controls.Count; i++) {
				ButtonCategory bt = Controls[i] as ButtonCategory;
				if(bt.Top+bt.Height+bt.OffsetY>0 && bt.Top+bt.OffsetY<this.Height)
					bt.Refresh ();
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
