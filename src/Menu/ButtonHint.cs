/*
 * A hint button that draws its picture centered and scaled to half the button height, using alpha
 * from Opacity, a Scale that grows back to 1, and a rotation angle. Resize refits the picture and
 * computes drawOffset and sourceOffset for the BG texture, placing it left, center or right
 * according to butNum. While Coloring and Colored are both set, the angle climbs by 3 per frame;
 * otherwise it winds back to zero.
 */
using System;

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
    public class ButtonHint : ctwt {
        public float Opacity;
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        public Graphics.Texture2D BG;
        public Graphics.Texture2D Pic;
        public Android.Graphics.Color colorButton;

        float picScale;
        public int FadeRegime;
        float hOffset;

        Graphics.Vector2 picSize;
        Random rnd;

        int butNum;
        Graphics.Rectangle drawOffset;
        Graphics.Rectangle sourceOffset;
        float angle;
        public bool Coloring;
        public bool Colored = true;
        int Margin = 10;
        public bool showBack = true;
        public ButtonHint(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sp, int btNum, Graphics.Texture2D b_pic, Graphics.Texture2D pic, int wd, int ht)
            : base(_gd) {
            GD = _gd;
            spriteBatch = _sp;
            Width = wd;
            Height = ht;
            butNum = btNum;
            BG = b_pic;
            Pic = pic;
            // Picture height becomes half the button height: a Height of 100 and a 128-pixel Pic
            // give 0.390625, a 50-pixel image.
            picScale = (Height / 2.0f) / Pic.Height;
            picSize = new Graphics.Vector2(Pic.Width * picScale, Pic.Height * picScale);
            rnd = new Random(DateTime.Now.Millisecond);
            drawOffset = _drawRect.Copy();
            drawOffset.Width = (int)(_drawRect.Width * hOffset);
        }

        public void Resize(int wd, int ht) {
            Width = wd;
            Height = ht;
            picScale = (Height / 2.0f) / Pic.Height;
            picSize = new Graphics.Vector2(Pic.Width * picScale, Pic.Height * picScale);
            // koof scales BG to the button width, and the side buttons, -1 and 1, use a larger
            // factor than the middle one. A Width of 100 and a BG width of 200 give 0.6884 for
            // button 0, so BG is about 138 pixels wide. All three cases bottom-align BG with
            // _drawRect: -1 aligns it left, 0 centers it and 1 aligns it right. Any other butNum
            // leaves drawOffset unchanged.
            float koof = Width * 1.3768f / BG.Width;
            switch (butNum) {
                case -1:
                    koof = Width * 1.4181f / BG.Width;
                    drawOffset = new VALRABEX.Graphics.Rectangle(_drawRect.Left, _drawRect.Top + _drawRect.Height - BG.Height * koof, BG.Width * koof, BG.Height * koof);
                    break;
                case 0:
                    drawOffset = new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2 - BG.Width * koof / 2.0f, _drawRect.Top + _drawRect.Height - BG.Height * koof, BG.Width * koof, BG.Height * koof);
                    break;
                case 1:
                    koof = Width * 1.4181f / BG.Width;
                    drawOffset = new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width - BG.Width * koof, _drawRect.Top + _drawRect.Height - BG.Height * koof, BG.Width * koof, BG.Height * koof);
                    break;
            }
            // The source rectangle takes the rightmost hOffset fraction of BG at full height.
            sourceOffset = new VALRABEX.Graphics.Rectangle((int)(BG.Width * (1.0f - hOffset)), 0, (int)(BG.Width * hOffset), BG.Height);
        }

        public override void Refresh() {
            // Opacity maps to half-to-full alpha: 0 gives 127 and 1 gives 255.
            int alpha = (int)(255 * (Opacity * 0.5f + 0.5f));

            if (Scale < 1.0f && DaU == 0) {
                Scale += 0.06f;
                if (Scale > 0.95)
                    Scale = 1.0f;
            }
            if (Coloring) {
                if (Colored) {
                    angle += 3.0f;
                } else if (angle != 0) {
                    // Values under 2, negatives included, snap to 0, so stepping down by 3 ends at
                    // zero: from 5 the angle goes 2, -1, then 0.
                    if (angle < 2) {
                        angle = 0.0f;
                    } else {
                        angle -= 3.0f;
                    }
                }
            } else {
                if (angle != 0) {
                    if (angle < 2) {
                        angle = 0.0f;
                    } else {
                        angle -= 3.0f;
                    }
                }
            }
            spriteBatch.Draw(Pic,
            new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                        _drawRect.Top + _drawRect.Height / 2,
                                        picSize.X * Scale,
                                        picSize.Y * Scale),
                                        null, new Color(255, 255, 255, alpha), angle, Pic.p11);
            base.Refresh();
        }
    }
}
