/*
 * An answer button that can paint a colored streak behind its text. Fill starts the PaintMask
 * along a horizontal stroke, Update advances the mask each frame, and Refresh draws it tinted with
 * cFill beneath the text texture. Refresh also grows Scale back to 1 and fades Opacity between 0.5
 * and 1 according to Enable. Init must follow construction so the mask is sized to _drawRect and
 * follows later resizes.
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
    public class ButtonAnswer : ctwt {
        public int Index;
        bool _fill;
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        Graphics.PaintMask pMaskAns;
        Random rnd;
        Graphics.Texture2D tiny;
        Color cFill;
        public bool ClearMask;
        /// <summary>
        /// Признак правильного ответа
        /// </summary>
        public bool right;
        int Margin = 10;
        /// <summary>
        /// Moves by 0.05 per Refresh, down toward 0.5 while disabled and up toward 1 while enabled;
        /// the text alpha is 255 times this value.
        /// </summary>
        float Opacity = 1.0f;
        public ButtonAnswer(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sp, int wd, int ht, Graphics.Textures txCollect)
            : base(_gd) {
            GD = _gd;
            spriteBatch = _sp;
            Index = -1;

            _fill = false;

            Width = wd;
            Height = ht;
            tiny = txCollect.GetTexture("tiny");
            pMaskAns = new Graphics.PaintMask(GD, wd, ht, txCollect.GetTexture("Pen4"));
            pMaskAns.Speed = 300;
            rnd = new Random(unchecked((int)DateTime.Now.Ticks));
            // margText is a twentieth of the longer side, for example 20 for a 400 by 80 button.
            margText = Math.Max(Height, Width) / 20;
            AutoTS = true;
        }

        public void Init() {
            _font = GD.Handy;
            // The handler is attached and also run once right away, so the mask fits _drawRect
            // before any resize event fires.
            OnResize += ButtonAnswer_OnResize;
            ButtonAnswer_OnResize(this, EventArgs.Empty);
        }

        public override void Release() {
            pMaskAns.Release();
            base.Release();
        }

        void ButtonAnswer_OnResize(object sender, EventArgs e) {
            Margin = Width / 40;
            pMaskAns.Resize(_drawRect.Width, _drawRect.Height);
        }

        /// <summary>
        /// cFill keeps the color but is forced opaque, while the caller's alpha goes into the mask
        /// stroke instead. The points are relative, 0 to 1 across the button, the same form
        /// ButtonCategory.DrawBorder builds by dividing by Width and Height. The stroke therefore
        /// spans left to right at mid-height with a width of Height. Speed is set after Start to
        /// Width/10, for example 40 for a 400-pixel button.
        /// </summary>
        public void Fill(Color _color) {
            cFill = _color;
            cFill.A = 255;
            List<Graphics.Vector2> masks = new List<VALRABEX.Graphics.Vector2>();
            masks.Add(new Graphics.Vector2(0.0f, 0.5f));
            masks.Add(new Graphics.Vector2(1.0f, 0.5f));
            pMaskAns.Start(masks, Height, new Color(255, 255, 255, _color.A), 1.0f);
            pMaskAns.Speed = Width / 10;
            _fill = true;
        }


        /// <summary>
        /// Retints the fill without restarting the mask and, unlike Fill, keeps the given alpha.
        /// </summary>
        public void ChangeColorFill(Color _color) {
            cFill = _color;
        }
        public void Cross() {

        }

        public override void Update() {
            pMaskAns.Iter();
            base.Update();

        }

        public override void Refresh() {
            // One-shot request: the mask is wiped on the next Refresh and the flag is reset.
            if (ClearMask) {
                pMaskAns.Clear();
                ClearMask = false;
            }
            // While DaU is zero, Scale grows by 0.06 per frame and snaps to 1 past 0.95: from 0.8
            // it goes 0.86, 0.92, 0.98, then 1.
            if (Scale < 1.0f && DaU == 0) {
                Scale += 0.06f;
                if (Scale > 0.95)
                    Scale = 1.0f;
            }
            if (Opacity > 0.5f && !Enable) {
                Opacity -= 0.05f;
            }
            if (Opacity < 1.0f && Enable) {
                Opacity += 0.05f;
            }
            // The fill is drawn first so the text lands on top. It takes tText's scaled size
            // rather than the mask's, so the streak matches the text's footprint.
            if (_fill) {
                spriteBatch.Draw(pMaskAns.resTex,
                    new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                _drawRect.Top + _drawRect.Height / 2,
                                                (int)(tText.Width * Scale),
                                                (int)(tText.Height * Scale)),
                                                null, cFill, 0.0f, pMaskAns.resTex.p11);
            }
            if (Text != "") {
                if (VertAlign == textAlign.hCenter) {
                    spriteBatch.Draw(tText,
                    new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                _drawRect.Top + _drawRect.Height / 2,
                                                (int)(tText.Width * Scale),
                                                (int)(tText.Height * Scale)),
                                                null, new Color(255, 255, 255, (int)(255.0f * Opacity)), 0.0f, tText.p11);
                } else if (VertAlign == textAlign.hLeft) {
                    // With hLeft the text is placed at the top edge of _drawRect with p10, instead
                    // of at the vertical center with p11.
                    spriteBatch.Draw(tText,
                    new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                _drawRect.Top,
                                                (int)(tText.Width * Scale),
                                                (int)(tText.Height * Scale)),
                                                null, new Color(255, 255, 255, (int)(255.0f * Opacity)), 0.0f, tText.p10);

                }
            }
            base.Refresh();
        }
    }
}
