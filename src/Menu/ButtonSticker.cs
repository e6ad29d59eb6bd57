/*
 * A sticker-style button that draws the b_level texture, tinted with picColor and scaled to the
 * button's shorter side, with its text centered over it. The picture scale is computed in the
 * constructor and in Init through ButtonSticker_OnResize. That method is not attached to OnResize,
 * so a new size reaches the picture only when Init runs again. Disabled buttons draw both the
 * picture and the text as white at alpha 100.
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

using Android.Graphics;

using Graphics = VALRABEX.Graphics;

namespace VALRABEX {
    public class ButtonSticker : ctwt {
        public int Index;
        bool _fill;
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        protected Graphics.Texture2D pic;
        public Android.Graphics.Color picColor = Android.Graphics.Color.Gray;
        Random rnd;
        Color cBorder;
        float scalePic = 1.0f;
        int Margin = 10;
        public ButtonSticker(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sp, int wd, int ht, Graphics.Textures txCollect) : base(_gd) {
            GD = _gd;
            spriteBatch = _sp;
            Index = -1;

            _fill = false;

            Width = wd;
            Height = ht;
            pic = txCollect.GetTexture("b_level");
            // Fits the texture height to the shorter side: a 300 by 120 button with a 240-pixel
            // texture gives 0.5. The float cast keeps 120/240 from being integer division, which
            // would give 0.
            scalePic = (float)Math.Min(wd, ht) / pic.Height;
            rnd = new Random(DateTime.Now.Millisecond);
            margText = Math.Max(Height, Width) / 10;
        }

        public void Init() {
            ButtonSticker_OnResize(this, EventArgs.Empty);
        }


        void ButtonSticker_OnResize(object sender, EventArgs e) {
            scalePic = (float)Math.Min(Width, Height) / pic.Height;
        }

        public override void Update() {
            base.Update();
        }

        public override void Refresh() {
            // Hidden buttons return at once, which pauses the Scale animation too.
            if (!Visible) {
                return;
            }
            // Same pop-in as the other buttons: Scale grows by 0.06 per frame while DaU is zero
            // and snaps to 1 past 0.95.
            if (Scale < 1.0f && DaU == 0) {
                Scale += 0.06f;
                if (Scale > 0.95)
                    Scale = 1.0f;
            }
            // The picture is drawn before the text so the text sits on top; when the button is
            // disabled, picColor is replaced by translucent white.
            spriteBatch.Draw(pic,
            new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2f,
                                        _drawRect.Top + _drawRect.Height / 2f,
                                        pic.Width * scalePic * Scale,
                                        pic.Height * scalePic * Scale),
                                        null, Enable ? picColor: new Color(255, 255, 255, 100), 0.0f, pic.p11);

            if (Text != "") {
                if (Enable) {
                    spriteBatch.Draw(tText,
                    new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                _drawRect.Top + _drawRect.Height / 2,
                                                (int)(tText.Width * Scale),
                                                (int)(tText.Height * Scale)),
                                                null, Android.Graphics.Color.White, 0.0f, tText.p11);
                } else {
                    spriteBatch.Draw(tText,
                        new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                                    _drawRect.Top + _drawRect.Height / 2,
                                                    (int)(tText.Width * Scale),
                                                    (int)(tText.Height * Scale)),
                                                    null, new Color(255, 255, 255, 100), 0.0f, tText.p11);
                }
            }
            base.Refresh();
        }

        public override void Release() {
            base.Release();
        }
    }
}
