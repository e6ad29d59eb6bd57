/*
 * Builds a credits screen from five text boxes and draws it into an off-screen texture the size of
 * the menu. Init must run before Resize, because Resize repositions the boxes that Init stores in
 * tbAuthors. Each box after the first takes its Top from the box above plus a multiple of a tenth
 * of the height, so Init and Resize must keep the same order and factors. Two boxes act as links
 * that open a web page through an Android view intent. Refresh updates every child, then redraws
 * into the texture only those that overlap the menu's height.
 */
using System;
using System.Linq;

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
    public class AuthorsMenu : ctrl {
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        /// <summary>
        /// Target the menu draws into. It is created at the menu's size, resized by Resize and
        /// released by Release, and it is public so the finished frame can be read after Refresh.
        /// </summary>
        public VALRABEX.Graphics.RenderTarget2D resTex;
        TextBoxGame[] tbAuthors;
        public int _scroll;
        public int MaxScroll;
        Graphics.Textures txCollect;
        public AuthorsMenu(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sb, int WD, int HT, Graphics.Textures texCollect) {
            GD = _gd;
            spriteBatch = _sb;

            Top = 0;
            Left = 0;
            Width = WD;
            Height = HT;
            txCollect = texCollect;
            resTex = new VALRABEX.Graphics.RenderTarget2D(Width, Height);
            // Cleared once to transparent white so the texture holds no leftover pixels before the
            // first Refresh; after that the device is set back to its second render target.
            GD.SetRenderTarget(resTex);
            GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));
            GD.SetSecondRenderTarget();
        }

        public void Init() {
            tbAuthors = new TextBoxGame[5];
            // Box width is Width minus a Width/4.5 margin on each side, and the row unit is a
            // tenth of Height: for 900 by 1600 that gives 900 - 400 = 500 pixels wide and a
            // topIndex of 160.
            int width = (int)(Width - Width / 4.5f * 2);
            int topIndex = (int)(Height / 10.0f);
            int ind = 0;

            tbAuthors[ind] = new TextBoxGame(GD, spriteBatch, width, topIndex, GD.Handy, txCollect);
            tbAuthors[ind].Left = (int)(Width / 4.5f);
            tbAuthors[ind].Top = 0;
            tbAuthors[ind].Parent = this;
            tbAuthors[ind].Init();
            tbAuthors[ind].TextAlign = textAlign.hLeft;
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));
            tbAuthors[ind].FakeBold = true;
            tbAuthors[ind].VisibleRomb = true;
            // Both headings use the same HSV triple, so their romb colors match.
            tbAuthors[ind].colRomb = Graphics.SpriteBatch.HSV2RGB(0.94722223f, 0.28f, .75f);
            tbAuthors[ind].Text = "Авторы проекта:";

            ind++;
            tbAuthors[ind] = new TextBoxGame(GD, spriteBatch, width, topIndex, GD.Handy, txCollect);
            tbAuthors[ind].Left = Width / 3;
            // Tops are relative to the box above, so with topIndex 160 the five boxes land at 0,
            // 160, 560, 720 and 1040; moving one box shifts every box below it.
            tbAuthors[ind].Top = (int)(topIndex * 1.0f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].Parent = this;
            tbAuthors[ind].Init();
            tbAuthors[ind].perenos = false;
            tbAuthors[ind].FakeItalic = true;
            tbAuthors[ind].TextAlign = textAlign.hLeft;
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));
            tbAuthors[ind].Text = "Иван Петров\nСергей Смирнов";

            ind++;
            tbAuthors[ind] = new TextBoxGame(GD, spriteBatch, width, topIndex, GD.Handy, txCollect);
            tbAuthors[ind].Left = (int)(Width / 4.5f);
            tbAuthors[ind].Top = (int)(topIndex * 2.5f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].Parent = this;
            tbAuthors[ind].Init();
            tbAuthors[ind].TextAlign = textAlign.hLeft;
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));
            tbAuthors[ind].FakeBold = true;
            tbAuthors[ind].VisibleRomb = true;
            tbAuthors[ind].colRomb = Graphics.SpriteBatch.HSV2RGB(0.94722223f, 0.28f, .75f);
            tbAuthors[ind].Text = "Дизайн:";

            ind++;
            tbAuthors[ind] = new TextBoxGame(GD, spriteBatch, width, topIndex, GD.Handy, txCollect);
            tbAuthors[ind].Left = Width / 3;
            tbAuthors[ind].Top = (int)(topIndex * 1.0f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].Parent = this;
            tbAuthors[ind].Init();
            tbAuthors[ind].perenos = false;
            tbAuthors[ind].FakeItalic = true;
            tbAuthors[ind].TextAlign = textAlign.hLeft;
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));
            // Marked as a link and wired to jul_OnClick, which opens a fixed web address.
            tbAuthors[ind].isLink = true;
            tbAuthors[ind].Text = "Мария Иванова";
            tbAuthors[ind].OnClick += jul_OnClick;

            ind++;
            tbAuthors[ind] = new TextBoxGame(GD, spriteBatch, width, topIndex, GD.Handy, txCollect);
            // The last entry starts further left, at Width/5.5, and is centered rather than
            // left-aligned.
            tbAuthors[ind].Left = (int)(Width / 5.5f);
            tbAuthors[ind].Top = (int)(topIndex * 2.0f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].Parent = this;
            tbAuthors[ind].Init();
            tbAuthors[ind].perenos = false;
            tbAuthors[ind].TextAlign = textAlign.hCenter;
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));
            tbAuthors[ind].isLink = true;
            tbAuthors[ind].Text = "Наша группа";
            tbAuthors[ind].OnClick += group_OnClick;

            ind++;
        }

        /// <summary>
        /// Builds an ACTION_VIEW intent for a fixed address and starts it from the device's
        /// context, so Android chooses the app that shows it; jul_OnClick works the same way with
        /// another address.
        /// </summary>
        private void group_OnClick(object sender, EventArgs e) {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://community.example/notes-group"));
            GD.Context.StartActivity(intent);
        }

        private void jul_OnClick(object sender, EventArgs e) {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://portfolio.example/designer"));
            GD.Context.StartActivity(intent);
        }

        /// <summary>
        /// Reapplies Init's positions and font size for a new menu size and resizes the target
        /// texture. Each box keeps the width and height that Init gave it.
        /// </summary>
        public void Resize(int width, int height) {
            Width = width;
            Height = height;

            resTex.ChangeSize(Width, Height);
            int topIndex = (int)(Height / 10.0f);
            int ind = 0;

            tbAuthors[ind].Left = (int)(Width / 4.5f);
            tbAuthors[ind].Top = 0;
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));

            ind++;
            tbAuthors[ind].Left = Width / 3;
            tbAuthors[ind].Top = (int)(topIndex * 1.0f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));

            ind++;
            tbAuthors[ind].Left = (int)(Width / 4.5f);
            tbAuthors[ind].Top = (int)(topIndex * 2.5f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));

            ind++;
            tbAuthors[ind].Left = Width / 3;
            tbAuthors[ind].Top = (int)(topIndex * 1.0f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));

            ind++;
            tbAuthors[ind].Left = (int)(Width / 5.5f);
            tbAuthors[ind].Top = (int)(topIndex * 2.0f + tbAuthors[ind - 1].Top);
            tbAuthors[ind].SetFontSizeByHeight((int)(GD.fontSize));

            ind++;
        }


        /// <summary>
        /// Every child is updated, visible or not, before anything is drawn; only the drawing pass
        /// is limited to boxes in view. Every child must be a TextBoxGame, since both casts are
        /// used without a null check.
        /// </summary>
        public override void Refresh() {
            for (int i = 0; i < Controls.Count(); i++) {
                (Controls[i] as TextBoxGame).Update();
            }
            // Drawing goes to resTex, which is cleared to transparent first so the previous frame
            // does not show through.
            GD.SetRenderTarget(resTex);
            GD.Clear(new Android.Graphics.Color(255, 255, 255, 0));
            spriteBatch.Begin();

            for (int i = 0; i < Controls.Count(); i++) {
                TextBoxGame bt = Controls[i] as TextBoxGame;
                // A box is drawn if any part of it lies within 0 to Height: Top -50 with Height 60
                // passes, while Top equal to Height does not.
                if (bt.Top + bt.Height > 0 && bt.Top < Height) {
                    bt.Refresh();
                }
            }

            GD.SetSecondRenderTarget();
        }

        public override void Release() {
            resTex.Release();
            base.Release();
        }
    }
}
