/*
 * Runs the quiz's screens, rounds and drawing. The constructor loads sound effects, archives and
 * textures; Update advances state once per call, Render composites one frame, and the touch
 * handlers pass input to the page of the current state. While gameState is Logo, Update calls
 * Loading for one step per call to build controls and start the database load, and ResizeAll then
 * lays everything out for the orientation. GoTo sets lastStateTurning and Blocked, and Render
 * plays a page turn and clears both at its end. Dialogs queue in nm, worker threads included, and
 * Update shows them one at a time.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Speech;
using Android.Views;
using Android.Widget;


using OpenTK.Graphics;
using OpenTK.Audio;

using OpenTK.Graphics.ES20;

using Android.Graphics;
using Android.Bluetooth;
using Android.Media;
using Android.Text.Format;
using Android.Content.Res;
using Java.IO;
using System.IO;
using Android.Preferences;
using Android.Net;
using Android.Views.InputMethods;
using Java.Net;
using Xamarin.InAppBilling;
using Android.Content.PM;
using VALRABEX.Graphics;
using Graphics = VALRABEX.Graphics;
using VALRABEX;
using Core;
using ArcManager;

namespace MusicNote
{
	public class MusicNote
	{
		/// <summary>
		/// One render page per screen, indexed by (int)gameState in the touch handlers and in
		/// Render, so every state used as gameState must have a value below 8. Loading attaches
		/// controls to pages 1 to 5 and 7 only.
		/// </summary>
		VALRABEX.Page[] pages = new VALRABEX.Page[8];
		/// <summary>
		/// Input gate: the three tap handlers ignore touches while it is true. GoTo and the answer
		/// handlers set it; the end of a page turn in Render, NewLevel and the dialog display in
		/// Update clear it.
		/// </summary>
		public bool Blocked = true;
		/// <summary>
		/// Entries 0 to 2 are horizontal strips and 3 to 5 vertical ones; the page-turn painters
		/// cycle through each group with i % 3.
		/// </summary>
		Texture2D[] tapeFlag = new Texture2D[6];
		/// <summary>
		/// Tape scale comes from the constructor; the two counts are recomputed in ResizeAll so the
		/// strips cover the whole screen.
		/// </summary>
		float scale_Tape = 1;
		float scale_bFlag = 1;
		float scale_bRays = 1;
		float scale_tStar = 1;
		int count_TapesH = 3;
		int count_TapesV = 3;

		/// <summary>
		/// Flat key and path pairs: the key is at each even index and the asset path follows it, so
		/// the length must stay even. The constructor turns each pair into an fxDict entry.
		/// </summary>
		string[] fxes = new string[]{
			"fxWin", "Sounds/fxWin.wav",
			"fxLose", "Sounds/fxLose.wav",
			"fxHint", "Sounds/fxHint.wav",
			"fxPen", "Sounds/fxPen.mp3",
			"fxAppl1", "Sounds/fxAppl1.wav",
			"fxAppl2", "Sounds/fxAppl2.wav",
		};
		/// <summary>
		/// Phrase keys for an ordinary right answer; one is picked at random and passed to
		/// m_litleText.Start by Update.
		/// </summary>
		string[] rnds_n_msgs = new string[]{ "m_incredible", "m_perfectly", "m_welldone", "m_wow" };

		/// <summary>
		/// Time of the last tap-up that hit a control. OnTapDown ignores presses within 200 ms of
		/// it, so one tap is not read twice.
		/// </summary>
		DateTime dtOnTapUp = DateTime.Now;

		public OnlineGame OG;

		Core.ContentManager Content;
		MainActivity context;

		Page pageBack;

		int numSong = 1253;
		int DirectTurning = 1;

		string _50x50_Text = "";
		string _photo_Text = "";
		string _skip_Text = "";

		Vibrator Vibro;
		Decompress dataMus;
		Decompress dataPic;
		public string DataLocation;

		/// <summary>
		/// Shared by the hint picks, phrase choice, page-turn effect and menu music choice.
		/// </summary>
		Random rnd = new Random(DateTime.Now.Millisecond);
		string CurrentPhrase = "";
		string scorePlus = "";

		float OpacityAds = 0.1f;
		float bgListScale = 1;
		public float PPI = 100.45f;

		/// <summary>
		/// The screen being left while a page turn plays; None means no turn is running. Update
		/// shows no dialog and the Back worker threads keep waiting until it returns to None.
		/// </summary>
		GameStates lastStateTurning = GameStates.None;
		/// <summary>
		/// The screen the current game was started from. Back, NextLevel and NewLevel use it to
		/// choose between the category list and the level slots.
		/// </summary>
		GameStates lastState = GameStates.MainMenu;

		/// <summary>
		/// Circle and line layout values, all recomputed by ResizeAll for each orientation.
		/// </summary>
		int SizeCircle = 250;
		Vector2 PositionCircle;
		int IntervalLines = 10;
		int CountLines;

		/// <summary>
		/// Touch tracking. The three coordinates are null while no finger is down. LastSpeed holds
		/// the last move delta, and Update keeps scrolling with it and decays it after release.
		/// </summary>
		Vector2 FirstMouseCoords;
		Vector2 LastMouseMoveCoords;
		Vector2 LastMouseCoords;
		Vector2 LastSpeed = Vector2.Zero;

		/// <summary>
		/// Background art and its scales; ResizeAll paints them once into BackTex.
		/// </summary>
		Texture2D bgSpring;
		float ScaleSpring;
		Texture2D bgLine;
		float ScaleLine;

		Texture2D btCross;
		Texture2D btBlock;
		/// <summary>
		/// Centre of the lives marker, placed on the circle by ResizeAll and drawn by Render.
		/// </summary>
		Vector2 BlockCross;
		Texture2D btCheck;
		float ScaleBtCross;
		float ScaleBtCheck;

		Texture2D bFlag;
		Texture2D bRays;
		Texture2D tStar;

		/// <summary>
		/// Requests set by handlers, some on worker threads, and carried out by Update: list
		/// rearranges, a new photo and a new set of answer buttons.
		/// </summary>
		bool UpdateCats = false;
		bool UpdateLevs = false;
		bool UpdateNet = false;
		bool UpdateGenre = false;
		bool UpdatePhoto = false;
		bool UpdateAnswers = false;
		/// <summary>
		/// Category to start after a rewarded video, stored as index + 1; 0 means the reward is
		/// 1000 points instead.
		/// </summary>
		int CategoryAfterVid = 0;
		/// <summary>
		/// Level passed to mCats.Rearrange when the slot list is rebuilt.
		/// </summary>
		int UpdateLevel;
		/// <summary>
		/// Set by a dialog's cancel button; Render turns it into GetBack once the dialog is no
		/// longer visible.
		/// </summary>
		bool BackAfterMessage = false;

		/// <summary>
		/// Opacity of the final page draw. It starts at 0; in MainMenu Update takes the larger of
		/// it and GlobalFading, so it reaches 1 while GlobalFading is 1.
		/// </summary>
		float AllOpacity = 0;

		public SoundPool fxSounds;
		Dictionary<string, int> fxDict;

		public bool ChangeSize = false;
		bool hOrient = false;

		public int IterLoading = 0;
		float scale;

		int WidthHL;
		int WidthHC;
		int WidthHR;
		int HeightH;
		int interval;
		int HalfSize;
		int HalfSizeCircle;
		int offsetYmCat;

		/// <summary>
		/// GlobalAlpha moves by 0.1 per Update toward 1 or 0 as GlobalFading is 1 or -1, and
		/// GlobalFading returns to 0 at the end. GlobalVolume and FadingVolume work the same way
		/// for the music.
		/// </summary>
		float GlobalAlpha = 0;
		int GlobalFading = 0;
		float GlobalVolume = 0;
		int FadingVolume = 0;

		/// <summary>
		/// Pending dialogs. Worker threads and handlers enqueue; Update dequeues one whenever the
		/// dialog window is fully transparent and no page turn runs.
		/// </summary>
		public System.Collections.Concurrent.ConcurrentQueue<NewMessage> nm;

		/// <summary>
		/// Step counter for the sequence after an answer, run in Update's Game branch. 0 is idle, 1
		/// waits over 10 updates, 2 fades the answers out, 3 waits for that, 4 and 5 clear the
		/// answered button's mask, 6 ends the slot or loads the next question.
		/// </summary>
		int NEWLEVELING = 0;
		ButtonAnswer answeredButton;
		int NEWLEVELING_timer = 0;

		int timer;
		bool changeAchieves;

		/// <summary>
		/// Position 0 to 14 in the highlight cycle that Update plays over the hint buttons while
		/// hints are free.
		/// </summary>
		int hintsCol = 0;
		/// <summary>
		/// Page-turn progress from 0 to 90, moved by 3 per Render in DirectTurning's direction;
		/// typeTurning picks one of three strip effects.
		/// </summary>
		int angleTurning = 0;
		int typeTurning = 0;

		/// <summary>
		/// Set by Pause when it stops playing music, so Resume restarts only what Pause
		/// interrupted.
		/// </summary>
		bool pPlayed=false;
		MediaPlayer midi;
		DataBaseGM dbGM;
		VALRABEX._game Game;
		VALRABEX._level CurLevel;
		int LevelInOutYet;

		m_Litle m_plusScore;
		m_Litle m_litleText;
		int FadeIn=0;
		float FadeOpac=0;

		/// <summary>
		/// GetBack asks Update to call Back. Backing stays true while a Back worker thread runs,
		/// and further Back calls return at once until it clears.
		/// </summary>
		bool GetBack=false;
		bool Backing = false;

		/// <summary>
		/// tmpRT holds background plus screen content, and BackTex the static background painted in
		/// ResizeAll. All three match the screen size.
		/// </summary>
		RenderTarget2D tmpRT;
		RenderTarget2D tmpRT2;
		RenderTarget2D BackTex;

		Texture2D tiny;
		Texture2D bgListV;
		Texture2D bgListH;
		float PI = 3.14159265f;

		ButtonHint _50x50;
		ButtonHint _photo;
		ButtonHint _skip;
		TextBoxGame tbTitle;
		TextBoxGame tbScores;

		_Bigphoto BigPhoto;
		_message MSG;

		// COLLECTS
		public Textures txCollect;

		/// <summary>
		/// Current screen; it also picks which page receives input and is drawn.
		/// </summary>
		GameStates gameState = GameStates.Logo;

		public PlateCenter PC;
		Logo lg;
		GameLevel ButtonsAnswerSimpleGame;

		MenuCategories mCats;
		MenuLevels mLevs;
		AuthorsMenu auMenu;
		MainMenu mMenu;

		// ANDROID
		public GraphicsDevice GD;
		public SpriteBatch spriteBatch;

		// CONSTRUCTOR
		public MusicNote(MainActivity Context, Core.ContentManager _content, int Width, int Height, string[] list)
		{
			// Only the fields needed before loading are built here; the menus, dialogs and buttons
			// are made step by step in Loading.
			Content = _content;
			context = Context;

			// The database object exists from the start, but its content is loaded on a worker
			// thread in Loading step 15.
			dbGM = new DataBaseGM(Content);
			Vibro = (Vibrator)context.GetSystemService(Android.Content.Context.VibratorService);

			// Подгрузка звуковых эффектов
			fxSounds = new SoundPool(10, Android.Media.Stream.Music, 1);
			fxDict = new Dictionary<string, int>();
			// Walks fxes in pairs: for ix = 1 the key "fxLose" maps to the id the pool returns for
			// the asset at index 3. A repeated key would make Dictionary.Add throw.
			for (int ix = 0; ix < fxes.Length / 2; ix++)
			{
				fxDict.Add(fxes[ix * 2], fxSounds.Load(Content.GetAsset.OpenFd(fxes[ix * 2 + 1]), 1));
			}

			// Открыть архивы с музыкой и обложками
			DataLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/";
			// dataMus supplies .mid files by song id and dataPic .jpg files by artist id, both
			// through DecompFile.
			dataMus = new Decompress(Content, "ms.dat", DataLocation + "dat/");
			dataPic = new Decompress(Content, "pc.dat", DataLocation + "dat/");

			// -----------------------------------------//
            GD = new GraphicsDevice(context, Content, Width, Height);
            // Clearing to white and swapping buffers once puts a blank screen up before the slower
            // texture loading starts.
            GD.SetRenderTarget(null);
			GD.Clear(Android.Graphics.Color.White);
			context.gv.SwapBuffers();
            spriteBatch = new SpriteBatch(GD);
			// Every GetTexture name used below must be among the textures loaded here.
			txCollect = new Textures(Content, list);

			// -----------------------------------------//

			BackTex = new RenderTarget2D(GD.Width, GD.Height);
			// Made at the starting size; ResizeAll changes them with ChangeSize instead of
			// creating new ones.
			tmpRT = new RenderTarget2D(GD.Width, GD.Height);
			tmpRT2 = new RenderTarget2D(GD.Width, GD.Height);

			tiny = txCollect.GetTexture("tiny");
			bgListH = txCollect.GetTexture("bg_listH");
			bgListV = txCollect.GetTexture("bg_listV");
			bgSpring = txCollect.GetTexture("bg_Spring");
			bgLine = txCollect.GetTexture("bg_Line");
			btBlock = txCollect.GetTexture("bt_block");
			btCross = txCollect.GetTexture("bt_cross");
			btCheck = txCollect.GetTexture("bt_check");
			bFlag = txCollect.GetTexture("b_flag");
			bRays = txCollect.GetTexture("b_rays");
			// Fits the rays texture to the shorter screen side; for example 720 over a
			// 512-pixel-wide texture gives 1.40625.
			scale_bRays = (float)Math.Min(GD.Width, GD.Height) / bRays.Width;
			tStar = txCollect.GetTexture("t_star");
			// Stars are one twenty-fifth of the shorter side tall; a 720-pixel side gives
			// 28.8-pixel stars.
			scale_tStar = Math.Min(GD.Width, GD.Height) / 25f / tStar.Height;

			tapeFlag[0] = txCollect.GetTexture("lh_blue");
			tapeFlag[1] = txCollect.GetTexture("lh_red");
			tapeFlag[2] = txCollect.GetTexture("lh_white");

			tapeFlag[3] = txCollect.GetTexture("lv_blue");
			tapeFlag[4] = txCollect.GetTexture("lv_red");
			tapeFlag[5] = txCollect.GetTexture("lv_white");
			// One horizontal strip spans 99% of the longer side; the vertical strips use the same
			// scale.
			scale_Tape = Math.Max(GD.Width, GD.Height) / (float)tapeFlag[0].Width * 0.99f;
				
			nm = new System.Collections.Concurrent.ConcurrentQueue<NewMessage>();
			lg = new Logo(GD, spriteBatch, txCollect);

			PC = new PlateCenter(GD, txCollect, 128);
			// Tapping the centre plate opens its current photo full size through BigPhoto.
			PC.OnClick += Photo_OnClick;

			// Pages start empty; Loading adds the shared controls to them later.
			for (int i = 0; i < pages.Length;i++ )
			{
				pages[i] = new Page(GD);
			}
		}

		public void ResizeAll()
		{
			// ResizeAll runs at Loading step 18 and later whenever Update sees ChangeSize. It
			// touches nearly every control made in Loading steps 0 to 13, so it must not run
			// before they exist.
			GD.Width = context.ScreenResX;
			GD.Height = context.ScreenResY;

			// Screen diagonal in inches: 960 x 1440 at 480 dpi gives sqrt(2² + 3²) = 3.606, and
			// 6.31 after the 1.75 factor is passed to GD.Resize.
			float ssize = (float)Math.Sqrt(Math.Pow(GD.Width / GD.dpi, 2) + Math.Pow(GD.Height / GD.dpi, 2));
			GD.Resize(ssize * 1.75f);

			tmpRT.ChangeSize(GD.Width, GD.Height);
			tmpRT2.ChangeSize(GD.Width, GD.Height);
			BackTex.ChangeSize(GD.Width, GD.Height);

			// Landscape when wider than tall; this picks one of the two layout branches below.
			hOrient = GD.Width > GD.Height;

			int WidthList = 0;
			int dHeight = 0;

			if (!hOrient)
			{
				// SPRING
				ScaleSpring = Math.Min((float)GD.Height / bgSpring.Height, (GD.Width / 14f / bgSpring.Width));
				// LINES
				ScaleLine = (float)GD.Width / bgLine.Width * .85f;
				// CIRCLE
				SizeCircle = (int)(GD.Height / 2.9f);
				// Portrait puts the circle centred near the top: on 720 x 1280 SizeCircle is 441
				// and the centre is (360, 317.6).
				PositionCircle = new Vector2(GD.Width / 2f, GD.Height / 4.03f);
				// LIST
				bgListScale = SizeCircle * .9f / (bgListV.Width * .8f);
				// LINES
				IntervalLines = GD.Height / 30;
				// Lines that fit the height, less three for the header; 1280 / 30 = 42 spacing
				// gives 1280 / 42 = 30, minus 3 is 27.
				CountLines = GD.Height / IntervalLines - 3;
				// Cross
				BlockCross = new Vector2((float)(Math.Cos(2.6179938155736564) * SizeCircle * .65f), (float)(Math.Sin(2.6179938155736564) * SizeCircle * .65f));
				// The constants above give an offset of 0.65 circle diameters from the centre;
				// adding the centre turns it into screen coordinates for the lives marker.
				BlockCross = BlockCross + PositionCircle;
				ScaleBtCross = SizeCircle / 6.65f / btBlock.Width;
				ScaleBtCheck = GD.Height / 40f / btCheck.Width;
				// CENTERCIRCLE
				PC.Resize(SizeCircle);
				// Plate origin is the circle's top-left corner, so its square matches the circle
				// drawn in Render.
				PC.Left = (int)(PositionCircle.X - SizeCircle / 2);
				PC.Top = (int)(PositionCircle.Y - SizeCircle / 2);

				scale = SizeCircle;

				// Hint buttons: the middle one is a third of the circle wide and the side ones 21%
				// wider; for SizeCircle 441 that gives 147, 177 and 177 wide by 102 high.
				WidthHC = (int)(SizeCircle / 3.0f);
				WidthHL = (int)(WidthHC * 1.21f);
				WidthHR = (int)(WidthHC * 1.21f);
				HeightH = (int)(SizeCircle / 4.3f);

				interval = HeightH + (int)(SizeCircle / 30f);
				HalfSize = (int)((float)interval * 2);
				// МЕНЮ КАТЕГОРИЙ
				offsetYmCat = (int)(PositionCircle.Y - IntervalLines * 2 + 4 * IntervalLines);

				// Bottom of the circle; below the hint row it becomes the top of every menu and of
				// the answer panel.
				HalfSizeCircle = (int)(PositionCircle.Y + SizeCircle / 2.0d);
				// MAINMENU
				mMenu.Resize(GD.Width, GD.Height - (int)(SizeCircle / 2 + PositionCircle.Y));
				// СПИСОК
				WidthList = (int)(bgListV.Width * .8f * bgListScale);

				// MESSAGE
				MSG.Resize((int)(GD.Width / 4f * 3));


				// ХИНТЫ БЕЗ ОТОБРАЖЕНИЯ ЦЕНТРИРОВАНИЯ НЕ НА ЧТО
				_50x50.showBack = _photo.showBack = _skip.showBack = false;

				// Portrait title runs centred along the top edge.
				tbTitle.Left = (int)(GD.Width / 2f - tbTitle.Width / 2f);
				tbTitle.Top = 0;
				tbTitle.TextAlign = textAlign.hCenter;
				tbTitle.VertAlign = textAlign.hCenter;
				tbTitle.SetFontSizeByHeight((int)(GD.fontSize * 1.1f));
				tbTitle.ForceUpdate();

				tbScores.Left = GD.Width - tbScores.Width;
				// Scores sit at the right edge, level with the top of the circle.
				tbScores.Top = (int)(PositionCircle.Y - SizeCircle / 2f);
				tbScores.TextAlign = textAlign.hCenter;
				tbScores.VertAlign = textAlign.hCenter;
				tbScores.SetFontSizeByHeight((int)(GD.fontSize * 1.1f));
				tbScores.ForceUpdate();

				// Hint row under the circle: 50/50 centred, photo to its left and skip to its
				// right, all at the circle's bottom edge.
				_50x50.Left = (int)PositionCircle.X - WidthHC / 2;
				_50x50.Top = (int)(PositionCircle.Y + SizeCircle / 2f);
				_photo.Left = (int)PositionCircle.X - WidthHC / 2 - WidthHL;
				_photo.Top = (int)(PositionCircle.Y + SizeCircle / 2f);
				_skip.Left = (int)PositionCircle.X + WidthHC / 2;
				_skip.Top = (int)(PositionCircle.Y + SizeCircle / 2f);
				_photo.Resize(WidthHL, HeightH);
				_50x50.Resize(WidthHC, HeightH);
				_skip.Resize(WidthHR, HeightH);
				// Menus start below the hint row, so its height is added to the circle bottom.
				HalfSizeCircle += _50x50.Height;
			}
			else
			{
				// SPRING
				ScaleSpring = Math.Min((float)GD.Height / bgSpring.Height, (GD.Width / 16.2f / bgSpring.Width));
				// LINES
				ScaleLine = (float)GD.Width / bgLine.Width * .85f;
				// CIRCLE
				SizeCircle = (int)(GD.Height / 2f);
				// Landscape puts the circle in the left quarter: on 1280 x 720 SizeCircle is 360
				// and the centre is (320, 200).
				PositionCircle = new Vector2(GD.Width / 4f, GD.Height / 3.6f);
				// LIST
				bgListScale = SizeCircle * .9f / (bgListH.Height * .8f);
				// LINES
				IntervalLines = (int)(GD.Height / 26.8f);
				// Same line count rule as portrait with a 26.8 divisor; 720 / 26 = 27 spacing
				// gives 26 - 3 = 23 lines.
				CountLines = GD.Height / IntervalLines - 3;
				// Cross
				BlockCross = new Vector2((float)(Math.Cos(2.4434609944039534) * SizeCircle * .65f), (float)(Math.Sin(2.4434609944039534) * SizeCircle * .65f));
				BlockCross = BlockCross + PositionCircle;
				ScaleBtCross = SizeCircle / 6.65f / btBlock.Width;
				ScaleBtCheck = GD.Height / 40f / btCheck.Width;
				// CENTERCIRCLE
				PC.Resize(SizeCircle);
				PC.Left = (int)(PositionCircle.X - SizeCircle / 2);
				PC.Top = (int)(PositionCircle.Y - SizeCircle / 2);

				scale = SizeCircle;

				WidthHC = (int)(SizeCircle / 3.0f);
				WidthHL = (int)(WidthHC * 1.21f);
				WidthHR = (int)(WidthHC * 1.21f);
				HeightH = (int)(SizeCircle / 4.3f);

				interval = HeightH + (int)(SizeCircle / 30f);
				HalfSize = (int)((float)interval * 2);
				// МЕНЮ КАТЕГОРИЙ
				HalfSizeCircle = (int)(PositionCircle.Y + SizeCircle / 2d * 1.1f);
				offsetYmCat = (int)(PositionCircle.Y - IntervalLines * 2 + 4 * IntervalLines);
				// MAINMENU
				mMenu.Resize(GD.Width, GD.Height - (int)(SizeCircle / 2 + PositionCircle.Y));
				// СПИСОК
				WidthList = GD.Width;
				// MESSAGE
				MSG.Resize((int)(GD.Height / 4f * 2.5f));

				// ХИНТЫ БЕЗ ОТОБРАЖЕНИЯ ЦЕНТРИРОВАНИЯ НЕ НА ЧТО
				_50x50.showBack = _photo.showBack = _skip.showBack = false;

				// Scores at the top right with a margin of one twenty-fifth of the width; the
				// title goes directly below them.
				tbScores.Left = (int)(GD.Width - tbScores.Width - GD.Width / 25f);
				tbScores.Top = 0;
				tbScores.TextAlign = textAlign.hRight;
				tbScores.VertAlign = textAlign.hCenter;
				tbScores.SetFontSizeByHeight((int)(GD.fontSize * 1.1f));
				tbScores.ForceUpdate();

				tbTitle.Left = (int)(GD.Width - tbTitle.Width - GD.Width / 25f);
				tbTitle.Top = tbScores.Top + tbScores.Height;
				tbTitle.TextAlign = textAlign.hRight;
				tbTitle.VertAlign = textAlign.hCenter;
				tbTitle.SetFontSizeByHeight((int)(GD.fontSize * 1.1f));
				tbTitle.ForceUpdate();

				// Hints sit on a ring of radius SizeCircle/2 + HeightH/2 at -5°, -30° and +20°.
				// With y pointing down, negative angles lie above the centre line, so photo is
				// highest and skip below. Each position is shifted by half a button to centre it.
				double angle = -PI / 36;
				_50x50.Left = (int)(PositionCircle.X + (float)(Math.Cos(angle) * (SizeCircle / 2f + HeightH / 2d) - WidthHC / 2f));
				_50x50.Top = (int)(PositionCircle.Y + (float)(Math.Sin(angle) * (SizeCircle / 2f + HeightH / 2d) - HeightH / 2f));

				angle = -PI / 6;
				_photo.Left = (int)(PositionCircle.X + (float)(Math.Cos(angle) * (SizeCircle / 2f + HeightH / 2d) - WidthHC / 2f));
				_photo.Top = (int)(PositionCircle.Y + (float)(Math.Sin(angle) * (SizeCircle / 2f + HeightH / 2d) - HeightH / 2f));

				angle = PI / 9;
				_skip.Left = (int)(PositionCircle.X + (float)(Math.Cos(angle) * (SizeCircle / 2f + HeightH / 2d) - WidthHC / 2f));
				_skip.Top = (int)(PositionCircle.Y + (float)(Math.Sin(angle) * (SizeCircle / 2f + HeightH / 2d) - HeightH / 2f));

				_photo.Resize(WidthHL, HeightH);
				_50x50.Resize(WidthHC, HeightH);
				_skip.Resize(WidthHR, HeightH);
			}
			// Gap of one twentieth of the shorter side that keeps the phrase and the score label
			// apart.
			int textGap = Math.Min(GD.Width, GD.Height) / 20;
			// M_ALL
			m_litleText.ClearPath();
			m_litleText.ApplyPath(	new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 2 + textGap), alpha = 0 }, 
				new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 + textGap), alpha = 1 }, 5);
			m_litleText.ApplyPath(	new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 + textGap), alpha = 1 }, 
				new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 + textGap), alpha = 1 }, 20);
			m_litleText.ApplyPath(	new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 + textGap), alpha = 1 }, 
				new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 + textGap), alpha = 0 }, 5);

			// Score label rises above the phrase, holds (15), then flies to the centre of tbScores
			// while fading (10). tbScores must already be positioned, and it is, above.
			m_plusScore.ClearPath();
			m_plusScore.ApplyPath(	new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 2 - textGap), alpha = 0 },
				new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 - textGap), alpha = 1 }, 5);
			m_plusScore.ApplyPath(	new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 - textGap), alpha = 1 }, 
				new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 - textGap), alpha = 1 }, 15);
			m_plusScore.ApplyPath(	new m_path { position = new Android.Graphics.Point(GD.Width / 2, GD.Height / 3 - textGap), alpha = 1 }, 
				new m_path { position = new Android.Graphics.Point(tbScores.Left + tbScores.Width / 2, tbScores.Top + tbScores.Height / 2), alpha = 0 }, 10);

			// Large photo centred on the screen.
			BigPhoto.Left = GD.Width / 2 - BigPhoto.Width / 2;
			BigPhoto.Top = GD.Height / 2 - BigPhoto.Height / 2;

			mLevs.Top = HalfSizeCircle;

			MSG.Left = GD.Width / 2 - MSG.Width / 2;
			// Dialog centred vertically but kept at 0 or below when it is taller than the screen.
			MSG.Top = (int)Math.Max((GD.Height / 2 - MSG.DrawingRect.Height / 2f), 0);

			// Enough strips to cover the screen plus one spare for the sliding offset; a 720 width
			// with 100-pixel strips gives ceil(7.2) + 1 = 9.
			count_TapesV = (int)Math.Ceiling(GD.Width / (tapeFlag[3].Width * scale_Tape)) + 1;
			count_TapesH = (int)Math.Ceiling(GD.Height / (tapeFlag[0].Height * scale_Tape)) + 1;		

			mMenu.Top = HalfSizeCircle;
			mMenu.Left = 0;

			auMenu.Top = HalfSizeCircle;
			auMenu.Resize(GD.Width, GD.Height - HalfSizeCircle);

			// Lists get the height below the circle minus the ad view at the bottom.
			dHeight = GD.Height - HalfSizeCircle - context.av.Height;
			mCats.Resize(WidthList, dHeight);
			mCats.Top = HalfSizeCircle;

			// Landscape lists start at the left edge; portrait centres them under the circle.
			if (hOrient)
			{
				mCats.Left = 0;
			}
			else
			{
				mCats.Left = (int)(PositionCircle.X - mCats.Width / 2f);
			}

			ButtonsAnswerSimpleGame.Resize(GD.Width, GD.Height - HalfSizeCircle - context.av.Height);
			ButtonsAnswerSimpleGame.Top = HalfSizeCircle;

			// The level list fills the width to the right of the scaled spring graphic.
			mLevs.Resize((int)(GD.Width - bgSpring.Width * ScaleSpring), GD.Height - offsetYmCat);
			mLevs.Left = (int)(bgSpring.Width * ScaleSpring);

			for (int i = 0; i < pages.Length; i++)
			{
				pages[i].Resize(GD);
			}
			pageBack.Resize(GD);
			// Rebuilds the category list at once after rotation if it is on screen, because Update
			// only rearranges it on request.
			if (gameState == GameStates.MenuSlots || gameState == GameStates.MenuCat)
			{
				mCats.Rearrange(-2);
			}
			// The static background is painted into BackTex once per resize, so Render only copies
			// it each frame.
			GD.SetRenderTarget(BackTex);
			GD.Clear(new Android.Graphics.Color(251, 242, 220));

			spriteBatch.Begin();

			// Landscape draws the flag at the circle centre, scaled to cover the larger of the
			// width right of the circle or the circle height. Portrait draws rays above the
			// circle. Draws between the factored Begin and the plain Begin use one /
			// one-minus-source-alpha blending.
			if (hOrient)
			{
				Vector2 pos = PositionCircle;
				scale_bFlag = (GD.Width - PositionCircle.X) / bFlag.Width;
				float scale_bFlag2 = (float)SizeCircle / bFlag.Height;
				scale_bFlag = Math.Max(scale_bFlag, scale_bFlag2);
				spriteBatch.Begin(Graphics.bFactors.one, Graphics.bFactors.one_minus_sAlpha, Graphics.bFactors.zero, Graphics.bFactors.one);
				spriteBatch.Draw(bFlag, new Rectangle(pos.X, pos.Y, bFlag.Width * scale_bFlag, bFlag.Height * scale_bFlag), null, Android.Graphics.Color.White,
					0, bFlag.p01);
				spriteBatch.Begin();
			}
			else
			{
				spriteBatch.Begin(Graphics.bFactors.one, Graphics.bFactors.one_minus_sAlpha, Graphics.bFactors.zero, Graphics.bFactors.one);
				spriteBatch.Draw(bRays, new Rectangle(PositionCircle.X, PositionCircle.Y - SizeCircle / 5f, bRays.Width * scale_bRays, bRays.Height * scale_bRays), null, Android.Graphics.Color.White,
					0, bRays.p10);
				spriteBatch.Begin();
			}

			// Separator thickness is the scaled texture height, capped at one ninetieth of the
			// shorter side.
			float srcHeight = Math.Min(bgLine.Height * ScaleLine, Math.Min(GD.Height, GD.Width) / 90f);

			// Three separators: under the title (portrait only), at the circle bottom, and under
			// the answer panel.
			if (!hOrient)
				spriteBatch.Draw(bgLine, new Rectangle((int)(GD.Width / 2 - bgLine.Width * ScaleLine / 2f), 
					tbTitle.Top + tbTitle.Height * 1.2f - (int)(bgLine.Height * ScaleLine) / 2,
					(int)(bgLine.Width * ScaleLine), srcHeight), new Android.Graphics.Color(255, 255, 255));
			spriteBatch.Draw(bgLine, new Rectangle(GD.Width / 2, HalfSizeCircle, (int)(bgLine.Width * ScaleLine), srcHeight), null, 
				new Android.Graphics.Color(255, 255, 255), 0, bgLine.p11);
			spriteBatch.Draw(bgLine, new Rectangle((int)(GD.Width / 2 - bgLine.Width * ScaleLine / 2f), ButtonsAnswerSimpleGame.Top +
					ButtonsAnswerSimpleGame.Height - (int)(bgLine.Height * ScaleLine) / 2,
				(int)(bgLine.Width * ScaleLine), srcHeight), new Android.Graphics.Color(255, 255, 255));
			GD.SetSecondRenderTarget();
		}
		// LOAD TEXTURES AND DATA
		void Loading()
		{
			// Called by Update on each Logo-state call; each call does one step and increments
			// IterLoading, which stops at 20. Step 14 has no case but still counts, and Update
			// leaves Logo only after IterLoading passes 19.
			if (IterLoading > 19)
				return;
			switch (IterLoading)
			{
				// BUTTON BACK
				case 0:
					// Full-screen layer that Render shows only while a dialog or big photo is up,
					// so taps outside them land here.
					pageBack = new Page(GD);
					pageBack.Left = 0;
					pageBack.Top = 0;
					pageBack.Width = GD.Width;
					pageBack.Height = GD.Height;
					pageBack.OnClick += PageBack_OnClick;
					pageBack.Visible = false;
					break;
				// BIG PHOTO
				case 1:
					BigPhoto = new _Bigphoto(GD, spriteBatch, txCollect);
					BigPhoto.OnClick += BigPhoto_OnAnswer;

					// One BigPhoto instance is shared by every page except 0 and 6.
					pages[1].Controls.Add(BigPhoto);
					pages[2].Controls.Add(BigPhoto);
					pages[3].Controls.Add(BigPhoto);
					pages[4].Controls.Add(BigPhoto);
					pages[5].Controls.Add(BigPhoto);
					pages[7].Controls.Add(BigPhoto);
					break;
				// MESSAGE
				case 2:
					MSG = new _message(GD, spriteBatch, (int)(GD.Width / 4f * 3), txCollect);
					MSG.OnAnswer += MSG_OnAnswer;

					// MSG and pageBack go on pages 1 to 7 except 6, with pageBack added after the
					// dialog.
					for (int i = 1; i <= 7; i++ )
						if( i != 6)
						{
							pages[i].Controls.Add(MSG);
							pages[i].Controls.Add(pageBack);
						}
					break;
				// ХИНТЫ
				case 3:
					// WidthHL and HeightH are still their defaults here; ResizeAll at step 18
					// sizes the hint buttons properly.
					_photo = new ButtonHint(GD, spriteBatch, -1, txCollect.GetTexture("tiny"), txCollect.GetTexture("hPhoto"), WidthHL, HeightH);
					_photo.Enable = false;
					_photo.OnClick += _hint_OnClick;
					_photo.colorButton = new Android.Graphics.Color(0,38,100);

					pages[7].Controls.Add(_photo);
					break;
				case 4:
					_50x50 = new ButtonHint(GD, spriteBatch, 0, txCollect.GetTexture("tiny"), txCollect.GetTexture("h50x50"), WidthHC, HeightH);
					_50x50.Enable = false;
					_50x50.OnClick += _hint_OnClick;
					_50x50.colorButton = new Android.Graphics.Color(177,35,50);

					pages[7].Controls.Add(_50x50);
					break;
				case 5:
					_skip = new ButtonHint(GD, spriteBatch, 1, txCollect.GetTexture("tiny"), txCollect.GetTexture("hSkip"), WidthHR, HeightH);
					_skip.Enable = false;
					_skip.OnClick += _hint_OnClick;
					_skip.colorButton = new Android.Graphics.Color(255, 255, 255 );

					pages[7].Controls.Add(_skip);
					// The centre plate takes input only on the game page.
					pages[7].Controls.Add(PC);
					break;
				// Очки
				case 6:
					// Scores box is a third of the shorter side wide.
					tbScores = new TextBoxGame(GD, spriteBatch, (int)(Math.Min(GD.Width, GD.Height) / 3f), (int)(GD.fontSize * 1.2f), GD.Arctica, txCollect);
					tbScores.TextAlign = textAlign.hCenter;
					tbScores.SetFontSizeByHeight((int)(GD.fontSize * 1.1f));

					pages[1].Controls.Add(tbScores);
					pages[2].Controls.Add(tbScores);
					pages[3].Controls.Add(tbScores);
					pages[4].Controls.Add(tbScores);
					pages[5].Controls.Add(tbScores);
					pages[7].Controls.Add(tbScores);
					break;
				// Заголовки
				case 7:
					tbTitle = new TextBoxGame(GD, spriteBatch, GD.Width, (int)(GD.fontSize * 1.4f), GD.Handy, txCollect);
					tbTitle.TextAlign = textAlign.hLeft;
					tbTitle.VertAlign = textAlign.hCenter;
					tbTitle.SetFontSizeByHeight((int)(GD.fontSize * 1.1f));

					pages[1].Controls.Add(tbTitle);
					pages[2].Controls.Add(tbTitle);
					pages[3].Controls.Add(tbTitle);
					pages[4].Controls.Add(tbTitle);
					pages[5].Controls.Add(tbTitle);
					pages[7].Controls.Add(tbTitle);
					break;
				// КНОПКИ ИГРОВОЙ
				case 8:
					// Answer panel starts at two fifths of the height; ResizeAll later sets its
					// real size and top.
					ButtonsAnswerSimpleGame = new GameLevel(GD, spriteBatch, GD.Width, (int)(GD.Height * 2 / 5f), txCollect);
					ButtonsAnswerSimpleGame.OnAnswer += ButtonsAnswerSimpleGame_OnAnswer;
					ButtonsAnswerSimpleGame.Top = (int)(GD.Height - GD.Height * 2 / 4f);
					ButtonsAnswerSimpleGame.Init();

					pages[7].Controls.Add(ButtonsAnswerSimpleGame);
					break;
				//НАДПИСЬ
				case 9:
					m_litleText = new m_Litle(GD, spriteBatch, GD.Width, GD.Height, txCollect);
					m_litleText.Top = 0;
					m_litleText.Left = 0;

					m_plusScore = new m_Litle(GD, spriteBatch, GD.Width, GD.Height, txCollect);
					m_plusScore.Top = 0;
					m_plusScore.Left = 0;
					break;

				// СПИСОК КАТЕГОРИЙ
				case 10:
					// bgListScale and offsetYmCat still hold their starting values here; ResizeAll
					// later sizes the list.
					mCats = new MenuCategories(this, GD, spriteBatch, dbGM, (int)(bgListV.Width * .8f * bgListScale), GD.Height - offsetYmCat, txCollect);
					mCats.OnAnswer += mCats_OnAnswer;

					pages[4].Controls.Add(mCats);
					pages[3].Controls.Add(mCats);
					break;

				// СПИСОК УРОВНЕЙ
				case 11:
					mLevs = new MenuLevels(GD, spriteBatch, dbGM, GD.Width, GD.Height - offsetYmCat, txCollect);
					mLevs.OnAnswer += MLevs_OnAnswer;

					pages[2].Controls.Add(mLevs);
					break;

				// ГЛАВНОЕ МЕНЮ
				case 12:
					mMenu = new MainMenu(GD, spriteBatch, GD.Width, GD.Height, txCollect);
					mMenu.OnAnswer += mMenu_OnAnswer;

					pages[1].Controls.Add(mMenu);
					break;
				// АВТОРЫ
				case 13:
					auMenu = new AuthorsMenu(GD, spriteBatch, GD.Width, GD.Height, txCollect);

					pages[5].Controls.Add(auMenu);
					break;
				// Загрузка БД
				case 15:
					// The database loads on a worker thread; Update uses the lists only after
					// dbGM.LoadingDone, and the Logo exit waits for it.
					Thread th = new Thread(() => 
					{ 
						dbGM.LoadAllBin(DataLocation);
					});
					th.Start();
					break;
				case 16:
					// Entry order matches the cases in mMenu_OnAnswer: 0 slots, 1 categories, 2
					// feedback dialog, 3 store page.
					mMenu.Init(new[] { "Play by levels", "Play by Categories", "More", "Other Games" });
					break;
				case 17:
					auMenu.Init();
					break;
				case 18:
					// Layout runs last, once every control it positions exists.
					ResizeAll();
					break;
				case 19:
					break;
				case 20:
					break;
				default:
					break;
			}
			IterLoading++;
		}

		// КНОПКА "НАЗАД"
		void ButBack_OnClick(object sender, EventArgs e)
		{
			GetBack = true;
		}

		void PageBack_OnClick(object sender, EventArgs e)
		{
			// With a dialog open, a tap outside it triggers its visible button with Index 3 if
			// there is one; otherwise nothing happens. Without a dialog it closes the big photo.
			if (MSG.Visible)
			{
				int ind = -1;

				for (int i = 0; i < MSG.Controls.Count; i++)
				{
					ButtonMessage to = MSG.Controls[i] as ButtonMessage;
					if (to != null)
					{
						if (to.Index == 3 && to.Visible)
						{
							ind = i;
							break;
						}
					}
				}
				if (ind != -1)
				{
					ButtonMessage to = MSG.Controls[ind] as ButtonMessage;
					to.ProgramClick();
				}
			}
			else if (BigPhoto.Visible)
			{
				BigPhoto.Close();
			}
		}

		// ЗАКРЫТЬ ОКНО ФОТО
		void BigPhoto_OnAnswer(object sender, EventArgs e)
		{
			BigPhoto.Close();
		}

		// КОМАНДА НА ОТКРЫТИЕ + ОЧКИ
		void _plus_OnClick(object sender, EventArgs e)
		{
			// Queued with param 0; the dialog shows when Update next finds the window free.
			NewMessage message;
			message.Title = "Пополнить очки";
			message.Text = "\rВы можете посмотреть видео, чтобы пополнить счет на 1000 очков";
			message.Buttons = ButtonsMessageWindow.btYES_NO_OPEN;
			message.param = 0;
			nm.Enqueue(message);
		}

		public int cost50x50()
		{
			// Cost is |base × per-hint multiplier × mHints|. With base 50, multiplier 2 and mHints
			// 1 it is 100; mHints 0 makes every hint free. The other two cost methods follow the
			// same rule.
			return (int)Math.Abs(DataBaseGM._50x50Cost * dbGM.m50x50Cost * dbGM.mHints);
		}
		public int costPhoto()
		{
			return (int)Math.Abs(DataBaseGM.PhotoCost * dbGM.mPhotoCost * dbGM.mHints);
		}
		public int costSkip()
		{
			return (int)Math.Abs(DataBaseGM.SkipCost * dbGM.mSkipCost * dbGM.mHints);
		}
		void _hint_OnClick(object sender, EventArgs e)
		{
			// Free hints apply at once. Otherwise a confirmation is queued whose param (0, 1 or 2)
			// MSG_OnAnswer case 5 maps back to the hint. Any button that is neither 50/50 nor
			// photo counts as skip.
			ButtonHint bh = sender as ButtonHint;
			if (bh == null) return;
			int fiftyCost = cost50x50();
			int photoCost = costPhoto();
			int skipCost = costSkip();

			NewMessage message;
			if (bh == _50x50)
			{
				if (fiftyCost == 0)
				{
					_50x50_OnClick(_50x50, e);
					return;
				}
				message.Title = "50/50";
				message.Text = "\rDo you want to use the hint for " + fiftyCost + "points?";
				message.Buttons = ButtonsMessageWindow.btYESNO;
				message.param = 0;
			}
			else if (bh == _photo)
			{
				if (photoCost == 0)
				{
					_photo_OnClick(_photo, e);
					return;
				}
				message.Title = "Show photo";
				message.Text = "\rDo you want to use the hint for " + photoCost + "points?";
				message.Buttons = ButtonsMessageWindow.btYESNO;
				message.param = 1;
			}
			else
			{
				if (skipCost == 0)
				{
					_skip_OnClick(_skip, e);
					return;
				}
				message.Title = "Skip the melody";
				message.Text = "\rDo you want to skip the melody for " + skipCost + "points?";
				message.Buttons = ButtonsMessageWindow.btYESNO;
				message.param = 2;
			}
			nm.Enqueue(message);
		}

		void Vibrate()
		{
			// Buzzes for 100 ms only when the activity's vibration setting is on.
			if (context.VibroOn)
				Vibro.Vibrate(100);
		}

		// СМЕНА ЭКРАНА
		void GoTo(GameStates gs)
		{
			// Blocks input and records the screen being left, which starts the page turn in
			// Render. Worker threads call it too.
			Blocked = true;
			lastStateTurning = gameState;

			switch (gs)
			{
				// ГЛАВНОЕ МЕНЮ
				case GameStates.MainMenu:
					tbTitle.Height = GD.Height / 30;
					tbTitle.Text = "Menu";
					// Only the title and target state change here; the list rebuild flags are read
					// by Update.
					gameState = gs;
					break;
				//Уровни
				case GameStates.MenuLevels:
					tbTitle.Height = GD.Height / 30;
					gameState = GameStates.MenuLevels;
					tbTitle.Text = "Play by levels";
					UpdateLevs = true;
					break;
				// ВЫБОР СЛОТА
				case GameStates.MenuSlots:
					tbTitle.Height = GD.Height / 30;
					gameState = GameStates.MenuSlots;
					UpdateCats = true;
					break;
				// МЕНЮ КАТЕГОРИЙ
				case GameStates.MenuCat:
					tbTitle.Height = GD.Height / 30;
					gameState = GameStates.MenuCat;
					tbTitle.Text = "Play by Categories";
					UpdateCats = true;
					break;
				// МЕНЮ АВТОРОВ
				case GameStates.AuthorsMenu:
					tbTitle.Height = GD.Height / 30;
					gameState = GameStates.AuthorsMenu;
					tbTitle.Text = "Создатели";
					changeAchieves = true;
					break;
				// ИГРОВОЙ ЭКРАН
				case GameStates.Game:
					// Remembers where the game started, so Back and NextLevel return to the same
					// kind of list.
					lastState = gameState;
					gameState = GameStates.Game;
					// Hint buttons get fade mode 1 on entering the game screen.
					FadeHINTS(1);
					break;
				default:
					break;
			}

			// Direction follows enum order: a move to a higher state value turns forward from 0,
			// any other move turns backward from 90.
			if (lastStateTurning < gameState)
			{
				angleTurning = 0;
				DirectTurning = 1;
			}
			else
			{
				angleTurning = 90;
				DirectTurning = -1;
			}
			// Picks one of the three strip effects in Render: 0 horizontal, 1 vertical, 2
			// alternating horizontal.
			typeTurning = rnd.Next(3);
		}

		// СПИСОК УРОВНЕЙ
		void MLevs_OnAnswer(object sender, EventArgs e)
		{
			// A level sticker opens that level's slot list; the sticker's Index becomes
			// UpdateLevel and the title shows it plus one.
			ButtonSticker bs = sender as ButtonSticker;

			Vibrate();
			mCats.ChangeRegime(false);
			GoTo(GameStates.MenuSlots);
			UpdateLevel = bs.Index;
			tbTitle.Height = GD.Height / 30;
			tbTitle.Text = "Level " + (bs.Index + 1);
		}

		// ЗАКРЫТЬ ПРОГРАММУ
		public void Close()
		{
			context.Finish();
		}
		public void Destroying()
		{
			// The music fade is only requested here, so the process may end before it moves.
			ChangeVolume(-1);
			if (dbGM != null)
			{
				dbGM.SaveGame();
			}
			try
			{
				// Releases the view and every render resource; the process is killed in both the
				// catch and the finally, so it ends whether or not the releases succeed.
				context.gv.Stop();
				context.gv.Dispose();
				tbTitle.Release();
				tbScores.Release();
				m_litleText.Release();
				m_plusScore.Release();
				MSG.Release();
				ButtonsAnswerSimpleGame.Release();
				BigPhoto.Release();
				mCats.Release();
				mLevs.Release();
				mMenu.Release();
				PC.Release();
				tmpRT2.Release();
				tmpRT.Release();
				pageBack.Release();
				for (int i = 0; i < pages.Length;i++)
					pages[i].Release();
				txCollect.Release();
			}
			catch (System.Exception)
			{
				Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
			}
			finally
			{
				Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
			}
		}
		void ChangeVolume(int fade)
		{
			// Sets the fade direction (1 up, -1 down); Update applies 0.1 per call while music
			// exists.
			FadingVolume = fade;
		}
		// TAP DOWN
		public void OnTapDown(Vector2 coords)
		{
			// Coordinates are stored before the debounce check, so drag tracking and scrolling
			// still work during the 200 ms window.
			LastMouseCoords = new Vector2(coords.X, coords.Y);
			LastMouseMoveCoords = new Vector2(coords.X, coords.Y);
			FirstMouseCoords = new Vector2(coords.X, coords.Y);

			if ((DateTime.Now - dtOnTapUp).TotalMilliseconds < 200) return;
			if (!Blocked)
				pages[(int)gameState].MouseDown(ref coords);
		}
		// TAP UP
		public void OnTapUp(Vector2 coords)
		{
			// Clearing these ends the drag; Update then scrolls with the last LastSpeed and decays
			// it.
			LastMouseCoords = null;
			LastMouseMoveCoords = null;
			FirstMouseCoords = null;

			if (Blocked) return;
			// Any result other than -1 means a control took the tap, so the debounce timer
			// restarts.
			int clk = pages[(int)gameState].MouseUp(coords);
			if (clk != -1)
			{
				dtOnTapUp = DateTime.Now;
			}
		}

		// TAP MOVE
		public void OnTapMove(Vector2 coords)
		{
			if (LastMouseCoords == null) return;
			if (Blocked) return;

			// Delta is previous minus new, so a drag from y 500 to 480 gives LastSpeed.Y 20 and
			// raises Scroll by 20.
			Vector2 newItem = new Vector2(coords.X, coords.Y);
			LastSpeed = LastMouseMoveCoords - newItem;

			if (!MSG.Visible)
			{
				switch (gameState)
				{
					case GameStates.MenuLevels:
						mLevs.Scroll += (int)LastSpeed.Y;
						break;
					case GameStates.MenuSlots:
						// Portrait category lists scroll vertically and landscape ones
						// horizontally.
						mCats.Scroll += !hOrient ? (int)LastSpeed.Y : (int)LastSpeed.X;
						break;
					case GameStates.MenuCat:
						mCats.Scroll += !hOrient ? (int)LastSpeed.Y : (int)LastSpeed.X;
						break;
				}
			}

			LastMouseMoveCoords = newItem;

			if (Blocked) return;
			pages[(int)gameState].MouseMove(coords);
		}

		// Проверка запуска определённой активности (необходимо для перехода в маркет)
		private bool isActivityStarted(Intent aIntent)
		{
			// Reports any failure to start as false, so callers can retry with a web address.
			try
			{
				context.StartActivity(aIntent);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// ОТВЕТ НА ОКНО И УДАЛЕНИЕ
		void MSG_OnAnswer(object sender, EventArgs e)
		{
			// Index picks the action: 0 cancel, 1 rate, 2 continue, 3 exit, 4 new game, 5 use
			// hint, 6 rewarded video, 7 donation, 8 feedback then continue. Every case but 1 ends
			// by closing the dialog.
			ButtonMessage bm = sender as ButtonMessage;

			Vibrate();

			switch (bm.Index)
			{
				// ОТМЕНА
				case 0:
					BackAfterMessage = true;
					break;
				// ЛЕНИВЫЕ
				case 1:
					Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.example.melodyquiz"));
					
					// The store app is tried first and the web page only when it cannot be
					// started; the dialog stays open because this case returns.
					if (!isActivityStarted(intent))
					{
						intent.SetData(Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.example.melodyquiz"));
						isActivityStarted(intent);
					}
					return;
				// ИГРАТЬ ДАЛЬШЕ
				case 2:
					NextLevel();
					break;
				// ВЫХОД
				case 3:
					// Only a dialog whose param is 911 closes the app here; other dialogs with
					// this button only close.
					if (MSG.Param == 911)
					{
						Close();
						context.FinishActivity(0);
					}
					break;
				// НОВАЯ ИГРА
				case 4:
					// Param convention: 0 or more is a category index, and a negative value n is
					// level -n - 1.
					NewGame(MSG.Param);
					break;
				// ИСПОЛЬЗОВАНИЕ ХИНТА
				case 5:
					switch (MSG.Param)
					{
						case 0:
							_50x50_OnClick(_50x50, e);
							break;
						case 1:
							_photo_OnClick(_photo, e);
							break;
						case 2:
							_skip_OnClick(_skip, e);
							break;
					}
					break;
				case 6:
					// Param must be the category index plus one, because Update starts
					// CategoryAfterVid - 1 and treats 0 as a points reward.
					CategoryAfterVid = MSG.Param;
					context.vidAd.LoadAd(context.ar);
					NewMessage message;
					message.Title = "Advertising";
					message.Text = "\rPlease wait. Advertising clip is downloaded";
					message.Buttons = ButtonsMessageWindow.btNone;
					message.param = 0;
					nm.Enqueue(message);
					break;
				case 7:
					// Android reports dialog buttons with negative Which values and the trailing
					// "Maybe next time" item at index Count, so the range check buys only a real
					// product.
					EventHandler<DialogClickEventArgs> in_handler = delegate(object s, DialogClickEventArgs r) 
					{
						if (r.Which >= 0 && r.Which < context._products.Count)
						{
							context._serviceConnection.BillingHandler.BuyProduct(context._products[r.Which]);
						}
					};
					AlertDialog.Builder builder = new AlertDialog.Builder(context);
					if (context._products != null && context._products.Count > 0)
					{
						builder.SetTitle("Choose the size of the donation");
						List<String> items = new List<String>();
						for(int i = 0; i < context._products.Count; i++)
						{
							String temp = context._products[i].Title;
							// A title such as "Small (Game)" loses everything from the parenthesis
							// and becomes "Small " plus the price.
							int paren = temp.IndexOf('(');
							if (paren >= 0)
								temp = temp.Remove(paren);
							items.Add(temp + " " + context._products[i].Price);
						}

						items.Add("Maybe next time");
						builder.SetItems(items.ToArray(), in_handler);
					}
					else
					{
						builder.SetTitle("Sorry").SetMessage("For some reason now it is impossible to make donations").SetCancelable(false).SetNegativeButton("Maybe next time", in_handler);
					}
					AlertDialog alert = builder.Create();
					alert.Show();
					break;
				case 8:
					NewMessage msg;
					msg.Title = "Reference";
					msg.Text = "\rYou can help us become better.\nJust leave a feedback or make a donation";
					msg.Buttons = ButtonsMessageWindow.btFEEDBACK_DON_TURNOFF;
					msg.param = 0;
					nm.Enqueue(msg);

					// The feedback dialog is queued before the next question loads, so it appears
					// once the window is free.
					NextLevel();
					break;
			}
			(bm.Parent as _message).Close();
		}

		public void CloseAdviseMessage(int err)
		{
			// On error -1 a worker queues an error dialog, waits 3 s and closes the window again;
			// the first Close always runs and clears the waiting dialog.
			if (err == -1)
				new Thread(() =>
				{
					NewMessage mess;
					mess.Title = "Error";
					mess.Text = "\rCould not load ad. Check your Internet connection";
					mess.Buttons = ButtonsMessageWindow.btNone;
					mess.param = 0;
					nm.Enqueue(mess);
					Thread.Sleep(3000);
					MSG.Close();
				}).Start();
			MSG.Close();
		}
		void Photo_OnClick(object sender, EventArgs e)
		{
			// Opens the photo the plate currently shows.
			BigPhoto.Show(PC.GetPhoto());
		}

		// ГЛАВНОЕ МЕНЮ
		void mMenu_OnAnswer(object sender, EventArgs e)
		{
			ButtonCategory bC = sender as ButtonCategory;

			Vibrate();
			// Index follows the entry order set in Loading step 16.
			switch (bC.Index)
			{
				// ВЫБОР УРОВНЕЙ
				case 0:
					// Slot mode: the list rebuilds for UpdateLevel on the next Update.
					UpdateCats = true;
					GoTo(GameStates.MenuSlots);
					break;
				// ВЫБОР КАТЕГОРИИ
				case 1:
					mCats.ChangeRegime(false);
					GoTo(GameStates.MenuCat);
					break;
				// ПОХВАЛИТЬ
				case 2:
					NewMessage msg;
					msg.Title = "Reference";
					msg.Text = "\rYou can help us become better.\nJust leave a feedback or make a donation";
					msg.Buttons = ButtonsMessageWindow.btFEEDBACK_DON_TURNOFF;
					msg.param = 0;
					nm.Enqueue(msg);
					break;
				// ДРУГИЕ ИГРЫ
				case 3:
					Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://dev?id=0000000000000000000"));
					if (!isActivityStarted(i))
					{
						i.SetData(Android.Net.Uri.Parse("https://play.google.com/store/apps/dev?id=0000000000000000000"));
						isActivityStarted(i);
					}
					break;
			}
		}
		// СПИСОК КАТЕГОРИЙ
		void mCats_OnAnswer(object sender, EventArgs e)
		{
			ButtonCategory bC = sender as ButtonCategory;

			Vibrate();

			// ПОЛНЫЙ СПИСОК
			if (gameState == GameStates.MenuCat)
			{
				// Category games get 20 songs in the full list, matching the 20-tune help text
				// below.
				Game = new _game(dbGM, dbGM.Categories[bC.Index], 20, false);
			}
			// ИГРОВОЕ МЕНЮ
			else
			{
				// In slot mode Index is negative: -3 selects Levels[2]. A slot with no right
				// answers first shows its intro, and its New button reaches NewGame with this
				// Index.
				if (dbGM.Levels[-bC.Index - 1].RightAnswers == 0)
				{
					NewMessage message;
					message.Title = dbGM.Levels[-bC.Index - 1].name;
					message.Text = "\r" + dbGM.Levels[-bC.Index - 1].text;
					message.Buttons = ButtonsMessageWindow.btNEW_NO;
					message.param = bC.Index;
					nm.Enqueue(message);
					return;
				}
				// Slots hold 5 songs and use the true flag.
				Game = new _game(dbGM, dbGM.Levels[-bC.Index - 1], 5, true);
			}

			tbTitle.Text = Game.CurCategory.name;
			ChangeVolume(-1);

			// The switch runs on a worker: GoTo starts the page turn, a 500 ms pause follows, a
			// one-time help dialog may be queued, then NewLevel loads the first question.
			new Thread(() =>
			{
				tbTitle.Height = GD.Height / 30;
				GoTo(GameStates.Game);

				Thread.Sleep(500);

				// The help shows only for categories, since slot indices are negative.
				if (!dbGM.hlp_Game20 && bC.Index >= 0)
				{
					NewMessage message;
					message.Title = "Reference";
					message.Text = "\rTo complete the category, you need to guess 20 tunes";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					dbGM.hlp_Game20 = true;
				}

				NewLevel(false);
			}).Start();
		}

		//	Go to certain Category
		void ForcedStartCategory(int ind) 
		{
			// Same start as a category pick, but by index and without the menu; Update calls it
			// after a rewarded video.
			Game = new _game(dbGM, dbGM.Categories[ind], 20, false);

			tbTitle.Text = Game.CurCategory.name;
			ChangeVolume(-1);

			new Thread(() =>
			{
				tbTitle.Height = GD.Height / 30;
				GoTo(GameStates.Game);

				Thread.Sleep(500);

				if (!dbGM.hlp_Game20 && ind >= 0)
				{
					NewMessage message;
					message.Title = "Reference";
					message.Text = "\rTo complete the category, you need to guess 20 tunes";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					dbGM.hlp_Game20 = true;
				}

				NewLevel(false);
			}).Start();
		}

		// Плавно скрыть хинты
		void FadeHINTS(int i )
		{
			// All three hint buttons get the same fade mode.
			_photo.FadeRegime = i;
			_50x50.FadeRegime = i;
			_skip.FadeRegime = i;
		}

		// НОВАЯ ИГРА
		void NewGame(int Index)
		{
			// Param convention as in MSG_OnAnswer: negative values select level -Index - 1.
			if (Index >= 0)
			{
				Game = new _game(dbGM, dbGM.Categories[Index], 20, false);
			}
			// ИГРОВОЙ
			else
			{
				Game = new _game(dbGM, dbGM.Levels[-Index - 1], 5, true);
			}

			tbTitle.Text = Game.CurCategory.name;
			ChangeVolume(-1);

			new Thread(() =>
			{
				// Waits until the dialog that started the game has faded out completely before the
				// page turn begins.
				while (MSG.Opacity > 0)
					Thread.Sleep(20);
				
				tbTitle.Height = GD.Height / 30;
				GoTo(GameStates.Game);

				Thread.Sleep(500);

				// The five-tune help appears once, for slot games only.
				if (!dbGM.hlp_Game5 && Index < 0)
				{
					NewMessage message;
					message.Title = "Reference";
					message.Text = "\rTo complete the slot, you need to guess 5 tunes";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					dbGM.hlp_Game5 = true;
				}

				NewLevel(false);
			}).Start();
		}

		// Изображение проявляется
		void DrawImage()
		{
			// Starts the 0.1-per-Update fade of GlobalAlpha up to 1; ClearImage fades it to 0.
			GlobalFading = 1;
		}
		// Изображение скрывается
		void ClearImage()
		{
			GlobalFading = -1;
		}

		// ПЕРЕКРАСКА ХИНТОВ
		void RollHints()
		{
			// Uses the same cost formula as cost50x50 and its siblings.
			bool canCost50 = dbGM.Scores >= Math.Abs(DataBaseGM._50x50Cost * dbGM.m50x50Cost * dbGM.mHints);
			bool canCostPhoto = dbGM.Scores >= Math.Abs(DataBaseGM.PhotoCost * dbGM.mPhotoCost * dbGM.mHints);
			bool canCostSkip = dbGM.Scores >= Math.Abs(DataBaseGM.SkipCost * dbGM.mSkipCost * dbGM.mHints);

			_50x50.Colored = true;
			_photo.Colored = true;
			_skip.Colored = true;

			// 50/50 and photo can be used once per question; skip depends only on the score.
			_50x50.Enable = canCost50 && !Game.Got50x50;
			_photo.Enable = canCostPhoto && !Game.GotPhoto;
			_skip.Enable = canCostSkip;

			// A worker animates opacity in 20 steps of 0.05 with 10 ms sleeps, about 200 ms. Each
			// button moves toward 1 if enabled or 0 if not; one already at its target is left
			// alone.
			new Thread(() =>
			{
				float scale = 0;
				while (scale < 1)
				{
					scale += .05f;
					if (scale > 1)
						scale = 1;

					float l_scale = 1 - scale;

					if (_50x50.Opacity < 1 && _50x50.Enable)
						_50x50.Opacity = scale;
					else if (_50x50.Opacity > 0 && !_50x50.Enable)
						_50x50.Opacity = l_scale;

					if (_photo.Opacity < 1 && _photo.Enable)
						_photo.Opacity = scale;
					else if (_photo.Opacity > 0 && !_photo.Enable)
						_photo.Opacity = l_scale;

					if (_skip.Opacity < 1 && _skip.Enable)
						_skip.Opacity = scale;
					else if (_skip.Opacity > 0 && !_skip.Enable)
						_skip.Opacity = l_scale;
					Thread.Sleep(10);
				}
			}).Start();
		}

		void ChangeScoreText()
		{
			string st = dbGM.Scores.ToString();
			// Scores of 9000 or more display as "9000+".
			if (dbGM.Scores >= 9000) st = "9000+";
			tbScores.Text = "Scores: " + st;
		}

		// APPLODS
		public void Applods()
		{
			// rnd.Next(2) + 1 picks "fxAppl1" or "fxAppl2".
			fxSounds.Play(fxDict["fxAppl" + (rnd.Next(2) + 1)], 1f, 1f, 1, 0, 1);
		}
		// ВЫБОР ОТВЕТА
		void ButtonsAnswerSimpleGame_OnAnswer(object sender, EventArgs e)
		{
			Vibrate();

			// Once every help flag is set and no hint is affordable, the ad-bonus tip may be
			// offered.
			if (dbGM.hlp_Mis && dbGM.hlp_Game5 && dbGM.hlp_Game20 && dbGM.hlp_Slot && dbGM.hlp_Lev &&
				dbGM.Scores < cost50x50() && dbGM.Scores < costPhoto() && dbGM.Scores < costSkip() && !dbGM.hlp_ad_today)
			{
				// Milliseconds since the last ad click; 86,400,000 is 24 hours.
				long r = new Java.Util.Date().Time - dbGM.LastClick.Time;
				if (r >= 86400000)
				{
					NewMessage message;
					message.Title = "Reference";
					message.Text = "\rOnce a day, you can receive 500 bonus points per click on an advertising banner at the bottom";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					dbGM.hlp_ad_today = true;
					dbGM.hlp_ad = true;
				}
			}

			ButtonAnswer ba = sender as ButtonAnswer;

			// The answer is right when the song on the pressed button is the question song.
			if (CurLevel.Question == CurLevel.Answers[ba.Index])
			{
				Blocked = true;

				fxSounds.Play(fxDict["fxWin"], 1f, 1f, 1, 0, 1f);
				// Hue 110/360 at low saturation gives a pale green tint; alpha 30 keeps the text
				// readable.
				Android.Graphics.Color rightColor = SpriteBatch.HSV2RGB(110f / 360f, .4f, .8f);

				rightColor.A = 30;
				ba.Fill(rightColor);

				// RightAnswer returns the current streak, which picks the phrase below.
				int inRow = Game.RightAnswer();

				// Milestone dialogs at 100 and 1000 right answers; NewLevel gives a free photo at
				// 99 and 999, just before them.
				if (dbGM.TotalRightAnswers == 100 || dbGM.TotalRightAnswers == 1000)
				{
					NewMessage message;
					message.Title = "Congratulations!";
					message.Text = "\rYou named the " + dbGM.TotalRightAnswers + " tunes!";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					Applods();
				}
				if (inRow == 5 && !dbGM.hlp_5RA)
				{
					NewMessage message;
					message.Title = "Reference";
					message.Text = "\rYou named 5 tunes in a row. You are given a free hint";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					dbGM.hlp_5RA = true;
					Applods();
				}
				// A streak of 3 shows the three-in-a-row phrase with the +30 label, 5 the
				// free-hint phrase, anything else a random praise phrase with +10.
				if (inRow == 3)
				{
					CurrentPhrase = "m_3inrow";
					scorePlus = "m_p30";
				}
				else if (inRow == 5)
				{
					CurrentPhrase = "m_freehint";
					scorePlus = "m_p10";
				}
				else
				{
					CurrentPhrase = rnds_n_msgs[rnd.Next(rnds_n_msgs.Length)];
					scorePlus = "m_p10";
				}
				tbTitle.Text = Game.CurCategory.name;
				// Adds right answers, capped at 5 per slot, over slots whose cost equals the
				// player level. At 80% of 20, say 5+5+4+2 = 16, the player moves up a level.
				int RightQ = 0;
				for (int i = 0; i < dbGM.Levels.Count;i++ )
				{
					if (dbGM.Levels[i].cost == dbGM.LevelPlayer)
						RightQ += Math.Min(dbGM.Levels[i].RightAnswers,5);
				}
				if ((float)RightQ/20 >= .8f)
				{
					dbGM.LevelPlayer++;
					// The new-levels dialog shows only while LevelPlayer + 1 is below 17; the save
					// happens either way.
					if (dbGM.LevelPlayer + 1 < 17)
					{
						NewMessage message;
						message.Title = "Congratulations!";
						message.Text = "New levels are available to you";
						message.Buttons = ButtonsMessageWindow.btOK;
						message.param = 0;
						nm.Enqueue(message);
						Applods();
					}
					dbGM.SaveGame();
				}
			}
			else
			{
				Blocked = true;

				fxSounds.Play(fxDict["fxLose"], 1f, 1f, 1, 0, 1f);
				// Hue 0 at the same saturation gives a pale red tint for a wrong answer.
				Android.Graphics.Color noRightColor = SpriteBatch.HSV2RGB(360f * (0f / 360f), .4f, .8f);

				noRightColor.A = 30;
				ba.Fill(noRightColor);

				Game.WrongAnswer();
				// The warning phrase shows only when exactly one life remains after the mistake.
				if (Game.Lifes == 1) CurrentPhrase = "m_ops";

				if (!dbGM.hlp_Mis)
				{
					NewMessage message;
					message.Title = "Reference";
					message.Text = "\rYou are mistaken. In each slot you have 1 right to an error";
					message.Buttons = ButtonsMessageWindow.btOK;
					message.param = 0;
					nm.Enqueue(message);
					dbGM.hlp_Mis = true;
				}
			}

			// A revealed photo rolls back before the next question.
			if (Game.GotPhoto)
				PC.RollUpDown(-1);

			if (midi != null)
			{
				ChangeVolume(-1);
			}
			// Update's step counter takes over from here, fading out and loading the next
			// question.
			NEWLEVELING = 1;
			answeredButton = ba;
			NEWLEVELING_timer = 0;
		}

		// main UPDATE
		public void Update()
		{
			// Resizing is deferred to Update, so a size change from elsewhere only sets
			// ChangeSize.
			if (ChangeSize)
			{
				ResizeAll();
				ChangeSize = false;
			}

			// Подгрузка
			if (dbGM.LoadingDone)
			{
				// The lists can initialise only after the worker thread has finished loading the
				// database.
				if (!mCats.InitDone)
					mCats.SmallInit();
				if (!mLevs.InitDone)
					mLevs.SmallInit();
			}

			// ALPHA BUFFER OF BACKGROUND images
			if (GlobalFading != 0)
			{
				// 0.1 per call: a fade in reaches 1 after ten calls and then stops.
				if (GlobalFading > 0)
				{
					GlobalAlpha = Math.Min(GlobalAlpha + .1f, 1);
					if (GlobalAlpha == 1)
						GlobalFading = 0;
				}
				if (GlobalFading < 0)
				{
					GlobalAlpha = Math.Max(GlobalAlpha - .1f, 0);
					if (GlobalAlpha == 0)
						GlobalFading = 0;
				}
			}

			// ИЗМЕНЕНИЕ ГРОМКОСТИ ВО ВРЕМЯ ИГРЫ
			if (FadingVolume != 0)
			{
				// Volume moves only while a player exists; until then FadingVolume stays set and
				// the fade continues once music loads.
				if (midi != null)
				{
					GlobalVolume += 0.1f*FadingVolume;
					if (GlobalVolume < 0)
					{
						GlobalVolume = 0;
						FadingVolume = 0;
					}
					if (GlobalVolume > 1)
					{
						GlobalVolume = 1;
						FadingVolume = 0;
					}
					midi.SetVolume(GlobalVolume, GlobalVolume);
				}
			}

			// НАГРАДА ЗА ПРОСМОТР РЕКЛАМЫ
			if (context.AddForAd)
			{
				// A video started from a category dialog opens that category; otherwise it pays
				// 1000 points and refreshes the hints.
				if (CategoryAfterVid != 0)
				{
					ForcedStartCategory(CategoryAfterVid - 1);
					CategoryAfterVid = 0;
					context.AddForAd = false;
				}
				else
				{
					dbGM.Scores += 1000;
					ChangeScoreText();
					context.AddForAd = false;
					RollHints();
				}
			}

			// СООБЩЕНИЯ
			NewMessage message;
			// At most one dialog per call, only once the previous one has fully faded and no page
			// turn is running.
			if (nm.Count > 0&&MSG.Opacity==0&&lastStateTurning==GameStates.None)
			{
				nm.TryDequeue(out message);
				MSG.ChangeText(message.Title, message.Text, message.Buttons, message.param);
				MSG.Show();
				Blocked = false;
			}

			// Заголовок
			if (gameState != GameStates.Logo)
			{
				tbTitle.Update();
				tbScores.Update();

				// In landscape the title follows the scores box, whose height can change with its
				// text.
				if (hOrient)
					tbTitle.Top = tbScores.Top + tbScores.Height;
			}

			// КНОПКА НАЗАД И ОКНА
			if (gameState != GameStates.Logo)
			{
				// Back runs here; the rest of this call is skipped when the state is MainMenu
				// afterwards.
				if (GetBack)
				{
					Back();
					GetBack = false;
					if (gameState == GameStates.MainMenu)
						return;
				}
				MSG.Refresh();
				BigPhoto.Refresh();
			}

			// The plate animates and renders in every state, the logo included.
			PC.Iter();
			PC.Render();

			switch (gameState)
			{
				// ЛОГОТИП
				case GameStates.Logo:
					// МЕНЯЕМ СТАДИИ
					Loading();
					// НАЖИМАЕМ START
					if (lg.WorkState == WorkStates.unStarted)
						lg.Start();
					// ОКОНЧАНИЕ ЛОГОТИПА
					if (lg.WorkState == WorkStates.Done && dbGM.LoadingDone && IterLoading > 19 && mCats.InitDone)
					{
						ChangeScoreText();
						tbTitle.Height = GD.Height / 30;
						tbTitle.Text = "Menu";
						// Menu music is a random song from the last category in the list.
						int selected = dbGM.Categories[dbGM.Categories.Count - 1].Songs[rnd.Next(dbGM.Categories[dbGM.Categories.Count - 1].Songs.Length)];
						midi = Content.LoadMusic(dataMus.DecompFile(selected, ".mid"));
						midi.Start();

						GlobalAlpha = 0;
						gameState = GameStates.MainMenu;
						context.ShowAds();
						DrawImage();
						Blocked = false;
					}
					lg.Refresh();
					break;
				// ГЛАВНОЕ МЕНЮ
				case GameStates.MainMenu:
					// The ad-bonus tip shows once, after either game help and both menu helps have
					// been seen.
					if (dbGM.hlp_Game5 || dbGM.hlp_Game20)
						if (dbGM.hlp_Slot && dbGM.hlp_Lev && !dbGM.hlp_ad)
						{
							NewMessage mess;
							mess.Title = "Reference";
							mess.Text = "\rOnce a day, you can receive 500 bonus points per click on an advertising banner at the bottom";
							mess.Buttons = ButtonsMessageWindow.btOK;
							mess.param = 0;
							nm.Enqueue(mess);
							dbGM.hlp_ad = true;
						}
					AllOpacity = Math.Max(AllOpacity, GlobalFading);
					mMenu.Refresh();
					break;
				// СПИСОК УРОВНЕЙ
				case GameStates.MenuLevels:

					// The level list rebuilds only when GoTo or Back asked for it.
					if (UpdateLevs)
					{
						mLevs.Rearrange();
						UpdateLevs = false;
					}
					// ВЫВОД ХЕЛПА
					if (!dbGM.hlp_Lev)
					{
						NewMessage mess;
						mess.Title = "Reference";
						mess.Text = "\rThe game has " + dbGM.MaxLevel + " levels. As they pass, everyone will be available";
						mess.Buttons = ButtonsMessageWindow.btOK;
						mess.param = 0;
						nm.Enqueue(mess);
						dbGM.hlp_Lev = true;
					}
					// After release the list keeps scrolling with the decaying LastSpeed.
					if (LastMouseCoords == null && LastSpeed.Y != 0)
					{
						mLevs.Scroll += (int)(LastSpeed.Y);
					}
					mLevs.Refresh();
					break;
				// ВЫБОР УРОВНЯ (ВЫБОР КАТЕГОРИЙ)
				case GameStates.MenuSlots:
					// ВЫВОД ХЕЛПА
					if (!dbGM.hlp_Slot)
					{
						NewMessage mess;
						mess.Title = "Reference";
						mess.Text = "\rThere are 4 thematic slots in each level. Start the first one.";
						mess.Buttons = ButtonsMessageWindow.btOK;
						mess.param = 0;
						nm.Enqueue(mess);
						dbGM.hlp_Slot = true;
					}
					if (UpdateCats)
					{
						// The slot list is built for the level in UpdateLevel.
						mCats.Rearrange(UpdateLevel);
						UpdateCats = false;
					}
					if (!hOrient)
					{
						if (LastMouseCoords == null && LastSpeed.Y != 0)
						{
							mCats.Scroll += (int)(LastSpeed.Y);
						}
					}
					else
					{
						if (LastMouseCoords == null && LastSpeed.X != 0)
						{
							mCats.Scroll += (int)(LastSpeed.X);
						}
					}
					mCats.Refresh();
					break;
				// ВЫБОР КАТЕГОРИИ
				case GameStates.MenuCat:
					if (UpdateCats)
					{
						// -1 rebuilds the list in full-category form.
						mCats.Rearrange(-1);
						UpdateCats = false;
					}
					if (!hOrient)
					{
						if (LastMouseCoords == null && LastSpeed.Y != 0)
						{
							mCats.Scroll += (int)(LastSpeed.Y);
						}
					}
					else
					{
						if (LastMouseCoords == null && LastSpeed.X != 0)
						{
							mCats.Scroll += (int)(LastSpeed.X);
						}
					}
					mCats.Refresh();
					break;
				// АВТОРЫ
				case GameStates.AuthorsMenu:
					auMenu.Refresh();
					break;
				// ИГРОВЫЕ КНОПКИ
				case GameStates.Game:
					// Step 1 waits until the timer passes 10, so the coloured answer stays visible
					// for 11 updates.
					if (NEWLEVELING == 1)
					{
						NEWLEVELING_timer++;
						if (NEWLEVELING_timer > 10)
							NEWLEVELING++;
					}
					else if (NEWLEVELING == 2)
					{
						ButtonsAnswerSimpleGame.FadeOut();
						NEWLEVELING++;
					}
					else if (NEWLEVELING == 3)
					{
						// fadeRegime 0 means the answer panel has finished fading out.
						if (ButtonsAnswerSimpleGame.fadeRegime == 0)
							NEWLEVELING++;
					}
					else if (NEWLEVELING == 4)
					{
						answeredButton.ClearMask = true;
						NEWLEVELING++;
					}
					else if (NEWLEVELING == 5)
					{
						if (!answeredButton.ClearMask)
							NEWLEVELING++;
					}
					else if (NEWLEVELING == 6)
					{
						// With no lives left the slot is cleared and Back runs; otherwise the next
						// question waits until the score label has finished flying.
						if (Game.Lifes < 1)
						{
							Game.ClearCategory();
							GetBack = true;
							NEWLEVELING = 0;
						}
						else
						{
							if (!m_plusScore.Visible)
							{
								NewLevel(false);
								NEWLEVELING = 0;
							}
						}
					}

					// With free hints the three buttons take turns lighting up, five updates each:
					// photo at 0, 50/50 at 5, skip at 10.
					if (dbGM.mHints == 0)
					{
						if (hintsCol == 0)
						{
							_photo.Colored = true;
							_50x50.Colored = _skip.Colored = false;
						}
						else if (hintsCol == 5)
						{
							_photo.Colored = _skip.Colored = false;
							_50x50.Colored = true;
						}
						else if (hintsCol == 10)
						{
							_photo.Colored = _50x50.Colored = false;
							_skip.Colored = true;
						}
						hintsCol = (hintsCol+1)%15;
						_photo.Coloring = _skip.Coloring = _50x50.Coloring = true;
					}
					else
					{
						_photo.Coloring = _skip.Coloring = _50x50.Coloring = false;
					}

					if (UpdatePhoto)
					{
						// The plate gets the photo of the question song's artist from the picture
						// archive.
						PC.ChangePhoto(Content.LoadPhoto(dataPic.DecompFile(dbGM.Songs[CurLevel.Question].artist, ".jpg")));
						UpdatePhoto = false;
					}

					if (UpdateAnswers)
					{
						// Portrait stacks every button under the previous one with a 5-pixel gap;
						// landscape puts each odd button under the even one before it, giving
						// stacked pairs. Each is 3/13 of the panel high.
						for (int j = 0; j < CurLevel.Answers.Count; j++)
						{
							if (!hOrient)
							{
								if (j > 0)
									ButtonsAnswerSimpleGame.Controls[j].Top = ButtonsAnswerSimpleGame.Controls[j - 1].Top + ButtonsAnswerSimpleGame.Controls[j - 1].Height + 5;
							}
							else
							{
								if (j % 2 == 1)
									ButtonsAnswerSimpleGame.Controls[j].Top = ButtonsAnswerSimpleGame.Controls[j - 1].Top + ButtonsAnswerSimpleGame.Controls[j - 1].Height + 5;
							}
							ButtonsAnswerSimpleGame.Controls[j].Height = (int)(ButtonsAnswerSimpleGame.Height * 3 / 13f);
							(ButtonsAnswerSimpleGame.Controls[j] as ButtonAnswer).Text = dbGM.GetFullNameComposition(CurLevel.Answers[j]);
							(ButtonsAnswerSimpleGame.Controls[j] as ButtonAnswer).Enable = true;

							(ButtonsAnswerSimpleGame.Controls[j] as ButtonAnswer).right = CurLevel.Answers[j] == CurLevel.Question;
						}
						ButtonsAnswerSimpleGame.fillButtons();
						ButtonsAnswerSimpleGame.FadeIn();
						UpdateAnswers = false;
					}
					ButtonsAnswerSimpleGame.Refresh();

					// The phrase and label keys set by the answer handler start their animations
					// once, then are cleared.
					if (CurrentPhrase != "")
					{
						m_litleText.Start(CurrentPhrase);
						CurrentPhrase = "";
					}
					if (scorePlus != "")
					{
						m_plusScore.Start(scorePlus);
						scorePlus = "";
					}
					break;
			}

			// While no finger is down, the speed decays by 10% per call and snaps to 0 below 1: 20
			// drops below 1 after 29 calls.
			if (LastMouseCoords == null)
			{
				if (LastSpeed.Y != 0 || LastSpeed.X != 0)
				{
					LastSpeed.X *= 0.9f;
					LastSpeed.Y *= 0.9f;
					if (Math.Abs(LastSpeed.X) < 1) LastSpeed.X = 0;
					if (Math.Abs(LastSpeed.Y) < 1) LastSpeed.Y = 0;
				}
			}
		}
		// КОЛЛБЭКИ

		void turnPageHorizontal(float koef)
		{
			// koef runs from -0.5 to 0.5 and becomes -2 to 2 strip widths. Each row is drawn twice
			// side by side and shifted by a tenth of a width per row, so the rows stagger in the
			// turn direction.
			float pageW = tapeFlag[0].Width * scale_Tape;
			float pageH = tapeFlag[0].Height * scale_Tape;
			float curFlip = pageW / 10f * DirectTurning;
			koef *= 4;
			for (int i = 0; i < count_TapesH; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					spriteBatch.Draw(tapeFlag[i % 3], new Rectangle(j * pageW - pageW / 2 + pageW * koef + curFlip * i, pageH * i, pageW, pageH), null, Android.Graphics.Color.White,
						0, tapeFlag[0].p10);
				}
			}
		}
		void turnPageHorizontal2(float koef)
		{
			// Rows slide from the centre in alternating directions, even rows one way and odd rows
			// the other, up to one strip width at either end.
			koef *= 2;
			float pageW = tapeFlag[0].Width * scale_Tape;
			float pageH = tapeFlag[0].Height * scale_Tape;
			for (int i = 0; i < count_TapesH; i++)
			{
				spriteBatch.Draw(tapeFlag[i % 3], new Rectangle(GD.Width / 2 + pageW * koef * (i % 2 == 0 ? 1 : -1), pageH * i, pageW, pageH), null, Android.Graphics.Color.White,
					0, tapeFlag[0].p10);
			}
		}
		void turnPageVertical(float koef)
		{
			// Vertical strips as columns, even columns sliding down and odd ones up with the same
			// factor.
			koef *= 2;
			float pageW = tapeFlag[3].Width * scale_Tape;
			float pageH = tapeFlag[3].Height * scale_Tape;
			for (int i = 0; i < count_TapesV; i++)
			{
				spriteBatch.Draw(tapeFlag[i % 3 + 3], new Rectangle(pageW * i, pageH * koef * (i % 2 == 0 ? 1 : -1), pageW, pageH), null, Android.Graphics.Color.White,
					0, tapeFlag[3].p00);
			}
		}
		// RENDER
		public void Render()
		{
			// During the logo only the logo texture is drawn, at its own opacity.
			if (gameState == GameStates.Logo)
			{
				GD.SetRenderTarget(null);
				GD.Clear(Android.Graphics.Color.White);
				spriteBatch.Begin();
				spriteBatch.Draw(lg.resTex, Vector2.Zero, new Android.Graphics.Color(255, 255, 255, (int)(255f * lg.Opacity)));
				return;
			}
			// ФОН
			GD.SetRenderTarget(tmpRT);
			// Pass one: background plus the current screen's content into tmpRT, at GlobalAlpha.
			// The category list also reveals bottom-up: at 0.5 the lower half of its texture fills
			// the upper half of its rectangle.
			GD.Clear(Android.Graphics.Color.Transparent);

			spriteBatch.Begin();
			spriteBatch.Draw(BackTex, Vector2.Zero, Android.Graphics.Color.White);
			// ПЕРЕДНИЙ ФОН В ЗАВИСИМОСТИ ОТ ЭКРАНА
			if (gameState == GameStates.MainMenu)
				spriteBatch.Draw(mMenu.resTex, mMenu.DrawingRect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, Vector2.Zero);
			// СПИСОК УРОВНЕЙ
			if (gameState == GameStates.MenuLevels)
				spriteBatch.Draw(mLevs.resTex, mLevs.DrawingRect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, Vector2.Zero);
			// СПИСОК АВТОРОВ
			if (gameState == GameStates.AuthorsMenu)
				spriteBatch.Draw(auMenu.resTex, auMenu.DrawingRect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, Vector2.Zero);
			// МЕНЮ КАТЕГОРИЙ
			if (gameState == GameStates.MenuSlots)
				spriteBatch.Draw(mCats.resTex, new Rectangle(mCats.DrawingRect.X, mCats.DrawingRect.Y, mCats.DrawingRect.Width, mCats.DrawingRect.Height * GlobalAlpha), new Rectangle(0, mCats.resTex.Height * (1 - GlobalAlpha), mCats.resTex.Width, mCats.resTex.Height * GlobalAlpha), new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, Vector2.Zero);
			// МЕНЮ КАТЕГОРИЙ
			if (gameState == GameStates.MenuCat)
				spriteBatch.Draw(mCats.resTex, new Rectangle(mCats.DrawingRect.X, mCats.DrawingRect.Y, mCats.DrawingRect.Width, mCats.DrawingRect.Height * GlobalAlpha), new Rectangle(0, mCats.resTex.Height * (1 - GlobalAlpha), mCats.resTex.Width, mCats.resTex.Height * GlobalAlpha), new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, Vector2.Zero);
			// ИГРОВОЙ ЭКРАН
			if (gameState == GameStates.Game)
			{
				// The answer panel uses its own opacity, which its fades change.
				spriteBatch.Draw(ButtonsAnswerSimpleGame.resTex, ButtonsAnswerSimpleGame.DrawingRect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * ButtonsAnswerSimpleGame.Opacity)), 0, Vector2.Zero);
				
				// The hint buttons draw themselves during Refresh using this blend.
				spriteBatch.Begin(Graphics.bFactors.one, Graphics.bFactors.one_minus_sAlpha, Graphics.bFactors.zero, Graphics.bFactors.one);

				_photo.Refresh();
				_50x50.Refresh();
				_skip.Refresh();

				spriteBatch.Begin();

				spriteBatch.Draw(btBlock, new Rectangle(BlockCross.X, BlockCross.Y, btBlock.Width * ScaleBtCross, btBlock.Height * ScaleBtCross), null,
					new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, new Vector2(btBlock.Width / 2, btBlock.Height / 2));
				// The cross over the lives marker appears once one life or fewer remains.
				if (Game.Lifes <= 1)
				{
					spriteBatch.Draw(btCross, new Rectangle(BlockCross.X, BlockCross.Y, btCross.Width * ScaleBtCross, btCross.Height * ScaleBtCross), null,
						new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, new Vector2(btCross.Width / 2, btCross.Height / 2));
				}

				tbTitle.Refresh();

				if (hOrient)
				{
					// Landscape rows hold max(5, CountSongs / 2) stars, and each row starts a new
					// line every 10: 20 songs give two rows of 10, 5 songs one row of 5. Stars for
					// right answers use the blue tint.
					int stars = 5;
					stars = Math.Max(Game.CountSongs / 2, stars);
					for (int i = 0; i < Game.CountSongs; i++)
					{
						Rectangle rect = new Rectangle(GD.Width - tStar.Width * 2 * stars * scale_tStar + i % stars * tStar.Width * 2 *scale_tStar, tbTitle.Top + tbTitle.Height + tStar.Height * scale_tStar + i / 10 * tStar.Height * 2 * scale_tStar, tStar.Width * scale_tStar, tStar.Height * scale_tStar);
						if (i < Game.RightAnswersInSlot)
						{
							spriteBatch.Draw(tStar, rect, null, new Android.Graphics.Color(85, 112, 156, (int)(255f * GlobalAlpha)), 0, tStar.p11);
						}
						else
						{
							spriteBatch.Draw(tStar, rect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, tStar.p11);
						}
					}
				}
				else
				{
					// Portrait draws one centred row at 70% size, halfway between the title's
					// bottom and the circle's top, 1.5 star widths apart.
					float newScale = scale_tStar * .7f;
					float tp = (((PositionCircle.Y - SizeCircle / 2f) - (tbTitle.Top + tbTitle.Height)) / 2) + tbTitle.Top + tbTitle.Height;
					for (int i = 0; i < Game.CountSongs; i++)
					{
						Rectangle rect = new Rectangle(tbTitle.Left + tbTitle.Width / 2f - tStar.Width * (Game.CountSongs/2f-.5f) * 1.5f * newScale + i % 20 * tStar.Width * 1.5f * newScale, tp, tStar.Width * newScale, tStar.Height * newScale);
						if (i < Game.RightAnswersInSlot)
						{
							spriteBatch.Draw(tStar, rect, null, new Android.Graphics.Color(85, 112, 156, (int)(255f * GlobalAlpha)), 0, tStar.p11);
						}
						else
						{
							spriteBatch.Draw(tStar, rect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * GlobalAlpha)), 0, tStar.p11);
						}
					}
				}
			}
			tbScores.Refresh();

			// ОТРИСОВКА РЕНДЕРА ГЛАВНОГО В ПРОМЕЖУТОЧНЫЙ И ОСТАЛЬНЫХ РЕНДЕРОВ В ПРОМЕЖУТОЧНЫЙ
			GD.SetRenderTarget((pages[(int)gameState].resTex));
			GD.Clear(Android.Graphics.Color.White);
			spriteBatch.Begin();
			spriteBatch.Draw(tmpRT, Vector2.Zero, Android.Graphics.Color.White);

			spriteBatch.Draw(PC.resTex, new Rectangle(PositionCircle.X, PositionCircle.Y, SizeCircle, SizeCircle), null, Android.Graphics.Color.White, 0, PC.resTex.p11);

			if (gameState == GameStates.Game)
			{
				// НАДПИСИ
				m_litleText.Refresh();
				// The score text updates when the flying label disappears, so the number changes
				// as it arrives.
				if (m_plusScore.Visible)
				{
					m_plusScore.Refresh();
					if (!m_plusScore.Visible)
						ChangeScoreText();
				}

			}

			// ОТРИСОВКА ГЛАВНОГО РЕНДЕРА		//+ ОТРИСОВКА СООБЩЕНИЙ
			if (BigPhoto.Visible || MSG.Visible)
			{
				pageBack.Visible = true;
				float opac = 0;
				opac = BigPhoto.Visible ? BigPhoto.Opacity : opac;
				opac = MSG.Visible ? MSG.Opacity : opac;
				GD.SetRenderTarget(null);
				GD.Clear(Android.Graphics.Color.White);
				spriteBatch.Begin(Graphics.bFactors.sAlpha, Graphics.bFactors.one_minus_sAlpha, Graphics.bFactors.sAlpha, Graphics.bFactors.dAlpha);
				spriteBatch.Draw(pages[(int)gameState].resTex, Vector2.Zero, Android.Graphics.Color.White);
				spriteBatch.Draw(tiny, new Rectangle(0, 0, GD.Width, GD.Height), new Android.Graphics.Color(0, 0, 0, (int)(opac * 100f)));
				if (BigPhoto.Visible)
				{
					spriteBatch.Draw(BigPhoto.resTex, BigPhoto.DrawingRect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * BigPhoto.Opacity)), 0, Vector2.Zero);
				}
				if (MSG.Visible)
				{
					spriteBatch.Draw(MSG.resTex, MSG.DrawingRect, null, new Android.Graphics.Color(255, 255, 255, (int)(255f * MSG.Opacity)), 0, Vector2.Zero);
				}
			}
			else
			{
				// A cancel request becomes a Back only once the dialog is gone.
				if (!MSG.Visible && BackAfterMessage)
				{
					GetBack = true;
					BackAfterMessage = false;
				}
				pageBack.Visible = false;
				GD.SetRenderTarget(null);
				GD.Clear(Android.Graphics.Color.White);

				// ОТРИСОВКА СО ЗДВИГОМ
				spriteBatch.Begin();

				// angle runs from -0.5 to 0.5. Going forward the old page shows in the first half
				// and the new one in the second; going backward the order swaps, and the strips
				// cover the moment of change.
				if (lastStateTurning != GameStates.None)
				{
					float angle = angleTurning / 90f - .5f;
					if (DirectTurning > 0)
						if (angle < 0)
							spriteBatch.Draw(pages[(int)lastStateTurning].resTex, Vector2.Zero, new Android.Graphics.Color(255, 255, 255, (int)(255f * AllOpacity)));
						else
							spriteBatch.Draw(pages[(int)gameState].resTex, Vector2.Zero, new Android.Graphics.Color(255, 255, 255, (int)(255f * AllOpacity)));
					else
						if (angle < 0)
							spriteBatch.Draw(pages[(int)gameState].resTex, Vector2.Zero, new Android.Graphics.Color(255, 255, 255, (int)(255f * AllOpacity)));
						else
							spriteBatch.Draw(pages[(int)lastStateTurning].resTex, Vector2.Zero, new Android.Graphics.Color(255, 255, 255, (int)(255f * AllOpacity)));	
					switch (typeTurning)
					{
						case 0:
							turnPageHorizontal(angle);
							break;
						case 1:
							turnPageVertical(angle);
							break;
						case 2:
							turnPageHorizontal2(angle);
							break;
					}
					angleTurning+=3*DirectTurning;

					// Forward runs 0, 3, ... 93 and backward 90 down to -3, 31 frames each; then
					// the turn ends and input is unblocked.
					if (angleTurning > 90 || angleTurning < 0)
					{
						lastStateTurning = GameStates.None;
						angleTurning = 0;
						Blocked = false;
					}
				}
				else
				{
					spriteBatch.Draw(pages[(int)gameState].resTex, Vector2.Zero, new Android.Graphics.Color(255, 255, 255, (int)(255f * AllOpacity)));
				}
			}
		}
		void DrawIntervalLines()
		{
			// Lines start three spacings down, 2 pixels thick, spanning from one fifteenth of the
			// width to one tenth short of the right edge.
			for (int i = 0; i < CountLines; i++)
			{
				spriteBatch.Draw(tiny, new Rectangle(GD.Width / 15, (i + 3) * IntervalLines, GD.Width - GD.Width / 10, 2), new Android.Graphics.Color(210, 210, 210));
			}
		}

		// Кнопка НАЗАД
		public void Back()
		{
			// Order: a second Back is ignored while one runs, then the photo closes, then an open
			// dialog blocks Back, and only then does the screen change.
			if (Backing) return;

			if (BigPhoto.Visible)
			{
				BigPhoto.Close();
				return;
			}
			if (MSG.Visible)
			{
				return;
			}
			switch (gameState)
			{
				// ВЫХОД
				case GameStates.MainMenu:
					// Back from the main menu closes the app.
					Close();
					context.FinishActivity(0);
					break;
				// СПИСОК УРОВНЕЙ = В ГЛАВНОЕ МЕНЮ
				case GameStates.MenuLevels:
					// Menu screens return to the main menu on a worker that waits for the page
					// turn before clearing Backing and Blocked.
					Backing = true;
					new Thread(() =>
					{
						GoTo(GameStates.MainMenu);
						while (lastStateTurning != GameStates.None)
							Thread.Sleep(20);
						Backing = false;
						Blocked = false;
					}).Start();
					break;
				// МЕНЮ КАТЕГОРИЙ = В ГЛАВНОЕ МЕНЮ
				case GameStates.MenuSlots:
					Backing = true;
					new Thread(() =>
					{
						GoTo(GameStates.MainMenu);
						while (lastStateTurning != GameStates.None)
							Thread.Sleep(20);
						Backing = false;
						Blocked = false;
					}).Start();
					break;
				// ВЫБОР КАТЕГОРИИ = В ГЛАВНОЕ МЕНЮ
				case GameStates.MenuCat:
					Backing = true;
					new Thread(() =>
					{
						GoTo(GameStates.MainMenu);
						while (lastStateTurning != GameStates.None)
							Thread.Sleep(20);
						Backing = false;
						Blocked = false;
					}).Start();
					break;
				// ДОСТИЖЕНИЯ = В ГЛАВНОЕ МЕНЮ
				case GameStates.AchieveMenu:
					Backing = true;
					new Thread(() =>
					{
						GoTo(GameStates.MainMenu);
						while (lastStateTurning != GameStates.None)
							Thread.Sleep(20);
						Backing = false;
						Blocked = false;
					}).Start();
					break;
				// АВТОРЫ
				case GameStates.AuthorsMenu:
					Backing = true;
					new Thread(() =>
					{
						GoTo(GameStates.MainMenu);
						while (lastStateTurning != GameStates.None)
							Thread.Sleep(20);
						Backing = false;
						Blocked = false;
					}).Start();
					break;
				// ИГРА = ВЫБОР КАТЕГОРИИ
				case GameStates.Game:
					Backing = true;
					// Leaving a game restarts random menu music from the last category and saves
					// progress before the page turn.
					if (midi != null)
					{
						midi.Stop();
					}
					int selected = dbGM.Categories[dbGM.Categories.Count - 1].Songs[rnd.Next(dbGM.Categories[dbGM.Categories.Count - 1].Songs.Length)];
					midi = Content.LoadMusic(dataMus.DecompFile(selected, ".mid"));
					midi.Start();
					dbGM.SaveGame();
					new Thread(() =>
					{
						if (lastState == GameStates.MenuCat)
						{
							GoTo(lastState);
						}
						else
						{
							// A slot game returns to the slot list of its own level, since the
							// category's cost is its level.
							UpdateLevel = Game.CurCategory.cost;
							tbTitle.Text = "Level " + (Game.CurCategory.cost+1);
							GoTo(GameStates.MenuSlots);
						}
						// A fully shown photo rolls down, so the next game starts with the plate
						// closed.
						if (Game.GotPhoto && PC.ScalePhoto == 1)
						{
							PC.ForcedRollDown();
						}
						while (lastStateTurning != GameStates.None)
							Thread.Sleep(20);
						// The answer panel is hidden, so the next game's fade-in starts from 0.
						ButtonsAnswerSimpleGame.Opacity = 0;
						Backing = false;
						Blocked = false;
					}).Start();
					break;
			}
		}

		public void Pause()
		{
			// Remembers whether music was playing, so Resume restarts only what Pause stopped;
			// progress is saved either way.
			if (midi != null && midi.IsPlaying)
			{
				midi.Pause();
				pPlayed = true;
			}
			dbGM.SaveGame();
		}

		public void Resume()
		{
			if (pPlayed)
			{
				midi.Start();
				pPlayed = false;
			}
		}

		// пересчёт хинтов
		void ChangeCostHints()
		{
			{
				// Rebuilds the cost strings with the same formula as the cost methods.
				_50x50_Text = ((int)Math.Abs(DataBaseGM._50x50Cost * dbGM.m50x50Cost * dbGM.mHints)).ToString();
				_photo_Text = ((int)Math.Abs(DataBaseGM.PhotoCost * dbGM.mPhotoCost * dbGM.mHints)).ToString();
				_skip_Text = ((int)Math.Abs(DataBaseGM.SkipCost * dbGM.mSkipCost * dbGM.mHints)).ToString();
			}
		}
		void _50x50_OnClick(object sender, EventArgs e)
		{
			// Each hint checks the price again, so a hint is refused when the score is below it.
			if (dbGM.Scores < (int)Math.Abs(DataBaseGM._50x50Cost * dbGM.m50x50Cost * dbGM.mHints)) return;

			fxSounds.Play(fxDict["fxHint"], 1f, 1f, 1, 0, 1);

			Game.Get50x50();

			RollHints();
			ChangeScoreText();

			List<object> at = new List<object>();

			// Collects the wrong buttons among the first four, then disables two at random: with
			// the question at index 2, buttons 0, 1 and 3 are candidates and one of them stays.
			for (int i = 0; i < 4; i++)
				if (i != CurLevel.Answers.IndexOf(CurLevel.Question))
				{
					at.Add(ButtonsAnswerSimpleGame.Controls[i]);
				}

			for (int i = 0; i < 2; i++)
			{
				int t = rnd.Next(at.Count);
				(at[t] as ButtonAnswer).Enable = false;
				(at[t] as ButtonAnswer).Cross();
				at.RemoveAt(t);
			}
			ChangeCostHints();
		}
		void _photo_OnClick(object sender, EventArgs e)
		{
			if (dbGM.Scores < (int)Math.Abs(DataBaseGM.PhotoCost * dbGM.mPhotoCost * dbGM.mHints)) return;

			fxSounds.Play(fxDict["fxHint"], 1f, 1f, 1, 0, 1);

			Game.GetPhoto();

			RollHints();
			ChangeScoreText();

			// Rolls the plate up to show the artist photo.
			PC.RollUpDown(1);
			ChangeCostHints();
		}
		void _skip_OnClick(object sender, EventArgs e)
		{
			if (dbGM.Scores < (int)Math.Abs(DataBaseGM.SkipCost * dbGM.mSkipCost * dbGM.mHints)) return;
			// Input stays blocked until NewLevel; a worker waits 500 ms, fades the answers out,
			// waits for the fade, then loads the next question.
			Blocked = true;

			fxSounds.Play(fxDict["fxHint"], 1f, 1f, 1, 0, 1);

			Game.GetSkip();
			ChangeScoreText();
			ChangeCostHints();

			if (Game.GotPhoto)
				PC.RollUpDown(-1);

			new Thread(() =>
			{
				Thread.Sleep(500);
				ButtonsAnswerSimpleGame.FadeOut();
				while (ButtonsAnswerSimpleGame.fadeRegime != 0)
					Thread.Sleep(10);
				NewLevel(false);
			}).Start();
		}

		void NextLevel()
		{
			int ind;
			// In category mode the target is the negation of IndCurCategory. A locked next entry
			// is replaced by the first one at the player's level, and an index past the end leaves
			// the game through Back.
			if (lastState == GameStates.MenuCat)
			{
				ind = -Game.IndCurCategory - 1 + 1;
				if (ind >= dbGM.Categories.Count)
				{
					Back();
					return;
				}
				if (dbGM.Categories[ind].cost > dbGM.LevelPlayer)
				{
					for (int i = 0; i < dbGM.Categories.Count; i++)
						if (dbGM.Categories[i].cost == dbGM.LevelPlayer)
						{
							ind = i;
							break;
						}
				}
				Game.ChangeCategory(dbGM.Categories[ind]);
			}
			else
			{
				// Level mode steps to the next slot with the same lock and end rules.
				ind = Game.IndCurCategory + 1;
				if (ind >= dbGM.Levels.Count)
				{
					Back();
					return;
				}
				if (dbGM.Levels[ind].cost > dbGM.LevelPlayer)
				{
					for (int i = 0; i < dbGM.Levels.Count;i++ )
						if (dbGM.Levels[i].cost == dbGM.LevelPlayer)
						{
							ind = i;
							break;
						}
				}
				Game.ChangeCategory(dbGM.Levels[ind]);
			}
			NewLevel(false);
		}
		string NameNextLevel()
		{
			// Returns an empty string when no next entry exists; TextNextLevel follows the same
			// index rule.
			int ind;
			if (lastState == GameStates.MenuCat)
			{
				ind = -Game.IndCurCategory + 1;
				if (ind >= dbGM.Categories.Count)
				{
					return "";
				}
				return dbGM.Categories[ind].name;
			}
			else
			{
				ind = Game.IndCurCategory + 1;
				if (ind >= dbGM.Levels.Count)
				{
					return "";
				}
				return dbGM.Levels[ind].name;
			}
		}
		string TextNextLevel()
		{
			int ind;
			if (lastState == GameStates.MenuCat)
			{
				ind = -Game.IndCurCategory + 1;
				if (ind >= dbGM.Categories.Count)
				{
					return "";
				}
				return dbGM.Categories[ind].text;
			}
			else
			{
				ind = Game.IndCurCategory + 1;
				if (ind >= dbGM.Levels.Count)
				{
					return "";
				}
				return dbGM.Levels[ind].text;
			}
		}

		void NewLevel(bool NET)
		{
			// ЗАКОНЧИЛИСЬ ПЕСНИ?
			if (Game.Songs == 0)
			{
				// At the end of the songs only the bonus is added here: LocalScores 50 with
				// multiplier 2 adds 50, and the dialog shows +50, x2 and a total of +100.
				dbGM.Scores += (int)(Game.LocalScores * (Game.mLocalScores - 1));
				// Progress is saved only for categories at or below the player's level; a locked
				// category's progress is cleared instead.
				if (Game.CurCategory.cost <= dbGM.LevelPlayer)
					dbGM.SaveGame();
				Blocked = false;
				NewMessage message;
				message.Title = lastState == GameStates.MenuSlots ? "Slot is complete!" : "Category completed!";
				message.Text = "Scores: +" + Game.LocalScores + (Game.mLocalScores > 1 ? "\nWithout hints: x2 " : "") + "\nTotal: +" + (int)(Game.LocalScores * Game.mLocalScores);
				if (Game.CurCategory.cost > dbGM.LevelPlayer)
					Game.ClearCategory();
				message.Buttons = ButtonsMessageWindow.btNEW;
				// param -1 with the New button leads through NewGame to Levels[0].
				message.param = -1;
				nm.Enqueue(message);
				ChangeScoreText();
				Applods();
			}
			else
			{
				// Input stays blocked while the next question loads. The new answers and photo are
				// applied by Update through their flags.
				Blocked = true;
				if (Game.CurCategory.cost <= dbGM.LevelPlayer)
					dbGM.SaveGame();
				CurLevel = Game.NewLevel();
				tbTitle.Text = Game.CurCategory.name;
				UpdateAnswers = true;
				UpdatePhoto = true;
				RollHints();

				// One answer before each milestone the photo hint runs free of charge in this
				// path, if the score covers it.
				if (dbGM.TotalRightAnswers == 99 || dbGM.TotalRightAnswers == 999)
				{
					_photo_OnClick(_photo, EventArgs.Empty);
				}

				// The question song starts from the music archive and fades in through
				// ChangeVolume(1).
				midi = Content.LoadMusic(dataMus.DecompFile(CurLevel.Question, ".mid"));
				if (midi != null)
				{
					midi.Start();
					ChangeVolume(1);
				}
				Blocked = false;
			}
		}

		// ПРИБАВИТЬ 500 ОЧКОВ ПО НАЖАТИЮ НА РЕКЛАМУ
		public void AddScoresForClick()
		{
			// ПРОШЛИ СУТКИ
			long r = new Java.Util.Date().Time - dbGM.LastClick.Time;
			// At most once per 24 hours: adds 500 points, makes hints free with mHints 0, resets
			// the per-hint multipliers to 1 and records the click time.
			if (r >= 86400000)
			{
				dbGM.Scores += 500;
				dbGM.mHints = 0;
				dbGM.mPhotoCost = 1;
				dbGM.m50x50Cost = 1;
				dbGM.mSkipCost = 1;
				dbGM.LastClick = new Java.Util.Date();
				dbGM.SaveGame();
				ChangeScoreText();
				RollHints();
			}
		}
	}
}
