/*
 * Lays out one ButtonCategory per supplied label and renders them into an off-screen texture the
 * size of the menu. Init creates the buttons, each with one of four preset marker colors. Resize
 * then places them in a single centered column in portrait, or in a two-column grid in landscape
 * that is shifted to sit centered. Clicking a button raises OnAnswer on a new Java thread. Refresh
 * updates and redraws only the buttons that overlap the menu's height, then sets the device back
 * to its second render target.
 */
using System;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Media;
using System.Linq;

using Java.Net;
using Java.IO;
using Java.Lang;
using Java.Text;
using Java.Util;

using Android.Graphics;


using Graphics = VALRABEX.Graphics;

namespace VALRABEX {
    public class MainMenu : ctrl
    {
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        public VALRABEX.Graphics.RenderTarget2D resTex;
        ButtonCategory[] btMenu;
        Graphics.Textures txCollect;
        bool ReDrawing;
        public MainMenu(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sb, int WD, int HT, Graphics.Textures texCollect)
        {
            GD = _gd;
            spriteBatch = _sb;

            Top = 0;
            Left = 0;
            Width = WD;
            Height = HT;
            txCollect = texCollect;
            resTex = new VALRABEX.Graphics.RenderTarget2D(Width, Height);
            GD.SetRenderTarget(resTex);
            GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));
            GD.SetSecondRenderTarget();

            // An empty handler is subscribed up front so OnAnswer has a subscriber from the start,
            // and raising it in onClickButtonMenu does not hit a null delegate.
            OnAnswer += new EventHandler(OA);
        }

        public void Init(string[] textBts)
        {
            // Only four preset marker colors exist, so Init accepts at most four labels; a fifth
            // would index past the end of cls.
            Android.Graphics.Color[] cls = new Android.Graphics.Color[4];
            cls[0] = VALRABEX.Graphics.SpriteBatch.HSV2RGB(0.45277777f, 0.28f, .75f);
            cls[1] = VALRABEX.Graphics.SpriteBatch.HSV2RGB(0.7722222f, 0.28f, .75f);
            cls[2] = VALRABEX.Graphics.SpriteBatch.HSV2RGB(0.5472222f, 0.28f, .75f);
            cls[3] = VALRABEX.Graphics.SpriteBatch.HSV2RGB(0.94166666f, 0.28f, .75f);
            btMenu = new ButtonCategory[textBts.Length];
            // Rows split two thirds of the height: a Height of 1200 with four labels gives 200
            // pixels between tops.
            int wdBT = (int)(Height * 2.0f / 3.0f / textBts.Length);
            for (int i = 0; i < textBts.Length; i++)
            {
                btMenu[i] = new ButtonCategory(GD, spriteBatch,
                    (int)(Width - Width * 2.0f / 4.5f), (int)(GD.fontSize * 1.5f), txCollect);
                btMenu[i].Left = (int)(Width / 4.5f);
                btMenu[i].Top = i * wdBT;
                btMenu[i].Parent = this;
                btMenu[i].Index = i;
                btMenu[i].Init();
                btMenu[i].OnClick += new EventHandler(onClickButtonMenu);
                btMenu[i].TextAlign = textAlign.hCenter;
                btMenu[i]._font = GD.Handy;
                btMenu[i].SetFontSizeByHeight((int)(GD.fontSize));
                btMenu[i].Text = textBts[i];
                btMenu[i].colRomb = cls[i];
            }
        }

        public void Resize(int width, int height)
        {
            Width = width;
            Height = height;

            resTex.ChangeSize(Width, Height);
            int wdBT = (int)(Height * 2.0f / 3.0f / Controls.Count);
            // The layout is landscape when the screen is wider than it is tall. In landscape,
            // buttons take a third of Width in a two-column grid; in portrait they take half of
            // Width in one centered column.
            bool reg = GD.Width > GD.Height;
            int wds = 0;
            int hts = 0;
            for (int i = 0; i < Controls.Count; i++)
            {
                ButtonCategory bt = Controls[i] as ButtonCategory;
                if (bt != null)
                {
                    btMenu[i].Width = reg ? Width / 3 : Width / 2;
                    btMenu[i].lengthToRomb = btMenu[i].Width / 7;
                    btMenu[i].Height = (int)(GD.fontSize * 1.5f);
                    if (!reg)
                    {
                        btMenu[i].Left = Width / 2 - btMenu[i].Width / 2;
                        btMenu[i].Top = i * wdBT;
                    }
                    else
                    {
                        // Even indices go to column 0 and odd ones to Width/2.5, and each pair
                        // shares a row, with rows Height/3 apart; wds records the rightmost edge
                        // reached. With a Width of 1500, button 3 is at Left 600 and is 500 wide,
                        // so wds is 1100.
                        btMenu[i].Left = (int)((i % 2f) * Width / 2.5f);
                        btMenu[i].Top = (i / 2) * Height / 3;
                        wds = System.Math.Max(wds, btMenu[i].Left + btMenu[i].Width);
                        hts = System.Math.Max(hts, btMenu[i].Top + btMenu[i].Height);
                    }
                    btMenu[i].SetFontSizeByHeight((int)GD.fontSize);
                    btMenu[i].ForceUpdate();
                }
            }

            if (reg)
            {
                for (int i = 0; i < Controls.Count; i++)
                {
                    // Shifts the grid so its span is centered, then moves it right by twice the
                    // font size. A Width of 1500, a wds of 1100 and a fontSize of 30 add 750 - 550
                    // + 60 = 260, which puts the columns at 260 and 860.
                    btMenu[i].Left = (int)(btMenu[i].Left + (Width / 2f) - wds / 2f + GD.fontSize * 2f);
                }
            }
        }

        /// <summary>
        /// Relabels the ButtonCategory children in order; textBts needs at least as many entries as
        /// there are such children.
        /// </summary>
        public void Update(string[] textBts)
        {
            int n = 0;
            for (int i = 0; i < Controls.Count; i++)
            {
                ButtonCategory bt = Controls[i] as ButtonCategory;
                if (bt != null)
                {
                    bt.Text = textBts[n];
                    n++;
                }
            }
        }


        public event EventHandler OnAnswer;
        protected void OA(object sender, EventArgs e) { }
        /// <summary>
        /// OnAnswer handlers run on a new Java thread rather than the one that delivered the click,
        /// and ReDrawing is true while they run.
        /// </summary>
        protected void onClickButtonMenu(object sender, EventArgs e)
        {
            (new Java.Lang.Thread(() =>
            {
                ReDrawing = true;
                OnAnswer(sender, e);
                ReDrawing = false;
            })).Start();
        }

        public override void Refresh()
        {
            // Unlike in AuthorsMenu, only buttons that overlap the menu's height are updated as
            // well as drawn. Every child must be a ButtonCategory, since the casts are not
            // null-checked.
            for (int i = 0; i < Controls.Count; i++)
            {
                ButtonCategory bt = Controls[i] as ButtonCategory;
                if (bt.Top + bt.Height > 0 && bt.Top < Height)
                {
                    bt.Update();
                }
            }
            GD.SetRenderTarget(resTex);
            GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));
            spriteBatch.Begin();

            for (int i = 0; i < Controls.Count(); i++)
            {
                ButtonCategory bt = Controls[i] as ButtonCategory;
                if (bt.Top + bt.Height > 0 && bt.Top < Height)
                {
                    bt.Refresh();
                }
            }

            GD.SetSecondRenderTarget();
        }

        public override void Release()
        {
            resTex.Release();
            base.Release();
        }
    }
}
