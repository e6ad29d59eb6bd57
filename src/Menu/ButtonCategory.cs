/*
 * A category button drawn in three layers: an optional romb marker to the left of the text, a
 * paint mask behind the text, and the text texture. Fill starts the mask along a short path given
 * a random value from 0 to 359. Update and ForceUpdate both advance the mask and resize the marker
 * from FontSize, and Refresh draws the layers in that order. Disabled buttons skip the mask and
 * dim the text and marker. Init must follow construction so the mask stays sized to _drawRect
 * minus a margin on each side.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Media;

using Android.Graphics;

using Graphics = VALRABEX.Graphics;

namespace VALRABEX {
    public class ButtonCategory : ctwt
    {
        public int Index;
        bool _fill;
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        public VALRABEX.Graphics.PaintMask Border;
        public VALRABEX.Graphics.PaintMask pMaskAns;
        protected Graphics.Texture2D romb;
        public Android.Graphics.Color pMaskColor = Android.Graphics.Color.Gray;
        public Android.Graphics.Color colRomb = Android.Graphics.Color.Black;
        public bool VisibleRomb;
        Random rnd;
        Color cBorder;
        /// <summary>
        /// Distance from the left of _drawRect to the marker, shrunk with Scale; MainMenu.Resize
        /// sets it to a seventh of the button width.
        /// </summary>
        public int lengthToRomb;
        /// <summary>
        /// When false, the marker is grey even on an enabled button.
        /// </summary>
        public bool Colored = true;
        float scaleRomb = 1.0f;
        int Margin = 10;
        public ButtonCategory(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sp, int wd, int ht, Graphics.Textures txCollect):base(_gd)
        {
            GD = _gd;
            spriteBatch = _sp;
            Index = -1;

            _fill = false;

            Width = wd;
            Height = ht;
            pMaskAns = new Graphics.PaintMask(GD, wd, ht, txCollect);
            pMaskAns.Speed = ht;
            romb = txCollect.GetTexture("t_romb");
            // The initial marker scale makes the marker a fortieth of the screen height: a
            // GD.Height of 1600 and a 64-pixel romb give 0.625, a 40-pixel marker. Update and
            // ForceUpdate later replace this with a FontSize-based value.
            scaleRomb = GD.Height / 40.0f / romb.Height;
            rnd = new Random(DateTime.Now.Millisecond);
            margText = Math.Max(Height, Width)/10;
        }

        public void Init()
        {
            OnResize += ButtonCategory_OnResize;
            ButtonCategory_OnResize(this, EventArgs.Empty);
        }

        
        void ButtonCategory_OnResize(object sender, EventArgs e)
        {
            Margin = Width / 40;
            // The mask is inset by Margin, a fortieth of Width, on every side, and it is rebuilt
            // only if its size actually differs. A Width of 400 gives a Margin of 10 and a mask 20
            // pixels narrower and shorter than _drawRect.
            if (pMaskAns.resTex.Width != _drawRect.Width - Margin * 2 || pMaskAns.resTex.Height != _drawRect.Height - Margin * 2)
                pMaskAns.Resize(_drawRect.Width - Margin * 2, _drawRect.Height - Margin * 2);

            scaleRomb = GD.Height / 40.0f / romb.Height;
        }

        /// <summary>
        /// The stroke runs from -0.7 to 0.7 along x and is reshaped by AfterPath with a random
        /// value from 0 to 359. It is 4/7 of Height wide, for example 40 for a Height of 70. It is
        /// painted white; the visible tint comes from pMaskColor in Refresh.
        /// </summary>
        public void Fill(Color _color)
        {
            List<VALRABEX.Graphics.Vector2> masks = new List<VALRABEX.Graphics.Vector2>();
            masks.Add(new VALRABEX.Graphics.Vector2(-0.7f, 0.0f));
            masks.Add(new VALRABEX.Graphics.Vector2(0.7f, 0.0f));
            pMaskAns.Start(VALRABEX.Graphics.PaintMask.AfterPath(masks, 1.0f, rnd.Next(360))
                , (int)(Height*4.0f / 7.0f), Android.Graphics.Color.White, 2.0f);
            _fill = true;

        }

        /// <summary>
        /// Builds a closed path of eight points, two per corner, each pulled inward by a random 0
        /// to 9 pixels so the frame is uneven. The points are then turned into fractions of the
        /// button: (395, 3) on a 400 by 80 button becomes (0.9875, 0.0375). Stroke width is a
        /// thirty-sixth of the smaller screen side.
        /// </summary>
        public void DrawBorder()
        {
            List<VALRABEX.Graphics.Vector2> masks = new List<VALRABEX.Graphics.Vector2>();
            int offs = 10;
            masks.Add(new VALRABEX.Graphics.Vector2(rnd.Next(offs), rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(Width - rnd.Next(offs), rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(Width - rnd.Next(offs), rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(Width - rnd.Next(offs), Height - rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(Width - rnd.Next(offs), Height - rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(rnd.Next(offs), Height - rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(rnd.Next(offs), Height - rnd.Next(offs)));
            masks.Add(new VALRABEX.Graphics.Vector2(rnd.Next(offs), rnd.Next(offs)));
            for (int i = 0; i < masks.Count; i++)
            {
                masks[i] = new VALRABEX.Graphics.Vector2(masks[i].X / Width, masks[i].Y / Height);
            }
            cBorder = new Color(80, 80, 80);
            // Border is not created in this class, so it must be assigned before DrawBorder is
            // called.
            Border.Start(masks
                , (int)(Math.Min(GD.Width, GD.Height) / 36.0f), Android.Graphics.Color.White, 1.0f);

        }

        /// <summary>
        /// After the base update, the mask advances one step and the marker is sized to 0.7 of
        /// FontSize: a FontSize of 40 and a 64-pixel romb give 0.4375, a 28-pixel marker.
        /// ForceUpdate repeats the same two steps.
        /// </summary>
        public override  void Update()
        {
            base.Update();
            pMaskAns.Iter();
            scaleRomb = FontSize * 0.7f / romb.Height;
        }
        public override void ForceUpdate()
        {
            base.ForceUpdate();
            pMaskAns.Iter();
            scaleRomb = FontSize * 0.7f / romb.Height;
        }
        public override void Refresh()
        {
            // Invisible buttons return before anything else, so the Scale animation also pauses
            // while hidden.
            if (!Visible)
            {
                return;
            }
            if (Scale < 1.0f && DaU == 0)
            {
                Scale += 0.06f;
                if (Scale > 0.95)
                    Scale = 1.0f;
            }
            if (VisibleRomb)
            {
                // The marker sits lengthToRomb*Scale to the left of the text area at mid-height.
                // It turns translucent grey when the button is disabled or Colored is false.
                spriteBatch.Draw(romb,
                    new VALRABEX.Graphics.Rectangle(
                        (int)(_drawRect.Left - lengthToRomb * Scale),
                                                _drawRect.Top + _drawRect.Height / 2,
                                                (int)(romb.Width * (scaleRomb)),
                                                (int)(romb.Height * (scaleRomb))),
                                                null, Enable && Colored ? colRomb : new Color(200, 200, 200, 200), 0.0f, romb.p01);
            }

            if (Enable)
            {
                spriteBatch.Draw(pMaskAns.resTex,
                    new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                _drawRect.Top + _drawRect.Height / 2,
                                                (int)(tText.Width * Scale),
                                                (int)(tText.Height * Scale)),
                                                null, pMaskColor, 0.0f, pMaskAns.resTex.p11);
            }
            if (Text != "")
            {
                // Disabled text stays white but drops to alpha 200.
                if (Enable)
                {
                    spriteBatch.Draw(tText,
                    new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                _drawRect.Top + _drawRect.Height / 2,
                                                (int)(tText.Width * Scale),
                                                (int)(tText.Height * Scale)),
                                                null, Android.Graphics.Color.White, 0.0f, tText.p11);
                }
                else
                {
                    spriteBatch.Draw(tText,
                        new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                    _drawRect.Top + _drawRect.Height / 2,
                                                    (int)(tText.Width * Scale),
                                                    (int)(tText.Height * Scale)),
                                                    null, new Color(255, 255, 255, 200), 0.0f, tText.p11);
                }
            }
            base.Refresh();
        }

        public override void Release()
        {
            pMaskAns.Release();
            base.Release();

        }
    }
}
