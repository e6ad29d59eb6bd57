/*
 * An icon toggle that draws its named texture at the button's height, tinted with colorButton when
 * Checked and mid grey otherwise; Checked is only read here and must be set by the caller.
 */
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
    public class CheckButton : ctwt {
        public float Opacity;
        Graphics.GraphicsDevice GD;
        Graphics.SpriteBatch spriteBatch;
        public Graphics.Texture2D pic;
        public Android.Graphics.Color colorButton;
        public bool Checked;
        public CheckButton(Graphics.GraphicsDevice _gd, Graphics.SpriteBatch _sp, Graphics.Textures txCollect, string picname, int wd, int ht)
            : base(_gd) {
            GD = _gd;
            spriteBatch = _sp;
            Width = wd;
            Height = ht;
            pic = txCollect.GetTexture(picname);
            // Scale is used as a fit factor so that pic.Height * Scale equals Height, for example
            // 0.5 for a 64-pixel button and a 128-pixel texture. Refresh draws at this scale and
            // does not change it itself.
            Scale = (float)Height / pic.Height;
        }

        public override void Refresh() {
            spriteBatch.Draw(pic,
            new VALRABEX.Graphics.Rectangle(_drawRect.Left + _drawRect.Width / 2,
                                        _drawRect.Top + _drawRect.Height / 2,
                                        pic.Width * Scale,
                                        pic.Height * Scale),
                                        null, Checked ? colorButton : new Color(150, 150, 150, 255), 0.0f, pic.p11);
            base.Refresh();
        }
    }
}
