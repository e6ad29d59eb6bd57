/*
 * Renders a control's text into a texture. Text and font-size changes are only staged, and Update
 * or ForceUpdate applies them by calling GenerateString. GenerateString wraps the string at
 * spaces, grows Height to fit the lines, draws them with an Android Paint onto a transparent
 * bitmap, optionally adds the link icon, and loads the bitmap into tText. Both Paint objects are
 * created on first use and kept until Release.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.Opengl;
using OpenTK.Graphics.ES20;
using VALRABEX.Graphics;
namespace VALRABEX
{
    public class ctwt:ctrl
    {
        protected Texture2D tText;
        /// <summary>
        /// _text is the string last rendered; _newtext is the pending value that Update compares
        /// against it.
        /// </summary>
        string _text;
        string _newtext;

        protected float _tScale;

        public float FontSize=27.0f;
		public Android.Graphics.Typeface _font;
		public bool AutoTS;
		//Выравнивание текста
		public textAlign TextAlign;
		public textAlign VertAlign;
		public int margText;
		public Android.Graphics.Color TextColor=Android.Graphics.Color.Black;
		private GraphicsDevice gd;

		public bool FakeBold;
		public bool FakeItalic;
		public bool UnderLine;
		public bool isLink;

		/// <summary>
		/// Pending font size: FontSize only takes this value when Update or ForceUpdate copies it
		/// over, so a change shows on the next regeneration.
		/// </summary>
		float newFontSize = 27.0f;

		public bool perenos=true;

		Android.Graphics.Paint textPaint;
		Android.Graphics.Paint LinkPaint;
        public ctwt(GraphicsDevice _GD)
        {
			gd = _GD;
			_font = Android.Graphics.Typeface.Create("Verdana", Android.Graphics.TypefaceStyle.Bold);
			TextAlign = textAlign.hCenter;
			tText = new Texture2D (0);
        }

        public string Text
        {
            get { return _text; }
            // Only stages the value; nothing is redrawn until Update sees that it differs from
            // _text.
            set {
				_newtext = value;
            }
        }
		public void SetFontSizeByHeight(int tHeight)
		{
			newFontSize = tHeight;
		}

		public void GenerateString(string Text,Android.Graphics.Color color)
		{
			float tFontSize = FontSize;
			if(LinkPaint==null){LinkPaint = new Android.Graphics.Paint();LinkPaint.AntiAlias=true;LinkPaint.Color = Android.Graphics.Color.White;}
			if(textPaint==null){textPaint = new Android.Graphics.Paint();
				textPaint.AntiAlias=true;
			}
			textPaint.SetTypeface(_font);
			textPaint.TextSize=tFontSize;

			textPaint.TextSkewX =FakeItalic?-0.2f:0;
			textPaint.SetARGB(color.A,color.R,color.G,color.B);
			textPaint.UnderlineText = UnderLine;

			// Wrapping estimates characters per line from an average glyph width padded by 10%,
			// then turns the last space in each span into a newline. Example: Width 200 and a
			// measured 400 px over 40 chars give avSym 11 and spans of 18; the first pass searches
			// nothing (count 0), and the next looks back from index 18.
			if(perenos){
				int wid = (int)textPaint.MeasureText(Text);
				if(wid >Width)
				{
					//примерный средний размер 1 буквы
					int avSym = (int)(wid*1.1f / Text.Length);
					int cntInLength =Math.Max(1,(int) ((float)Width/ avSym));
					int last=0;
					System.Text.StringBuilder sb = new System.Text.StringBuilder(Text);
					for(int i=0;i < Text.Length;i+= cntInLength)
					{
						int j = Text.LastIndexOf(' ',i,i-last);
						// After a break, the next span is measured from just past the new newline.
						if (j!=-1) {sb[j]='\n';last = j;i = j+1;}
					}
					Text = sb.ToString ();
				}
			}
			List<string> lstr = new List<string>();
			// Splits on newlines; a trailing newline adds no empty last line, because the loop
			// stops once last reaches the length.
			if (Text.IndexOf('\n')!=-1)
			{
				int last=0;
				do
				{
					int index  = Text.IndexOf('\n',last);
					if (index==-1)index=Text.Length;
					index = index - last;
					lstr.Add(Text.Substring(last,index));
					last=last+index+1;
				}while (last<Text.Length);
			}
			else lstr.Add(Text);

			// Each line takes 1.2 font sizes, e.g. 3 lines at 27 need 97 px; Height only grows
			// here, never shrinks.
			int Hgt = (int)(lstr.Count*tFontSize*1.2f);
			if (Height<Hgt) {
				Height=Hgt;
			}

			// Centers the block vertically, then moves down to the first baseline by the font size
			// less its descent, plus the 0.2 gap.
			float top = Height/ 2 - lstr.Count*tFontSize*1.2f/2+(tFontSize-textPaint.GetFontMetricsInt().Descent)+tFontSize*0.2f;
			float interval = tFontSize * 0.2f;

			// Scale that makes the link icon as tall as the font size.
			float scarr = tFontSize/gd.link.Height;
			int maxWid=0;int maxLWid=0;
			Android.Graphics.Bitmap tB = Android.Graphics.Bitmap.CreateBitmap(Width,Height, Android.Graphics.Bitmap.Config.Argb8888);
			Android.Graphics.Canvas tC = new Android.Graphics.Canvas(tB);
			tB.EraseColor(0);
			for (int i=0;i< lstr.Count;i++)
			{
				int lineWidth = (int)textPaint.MeasureText(lstr[i]);
				float tTop = (top+(interval+tFontSize)*i);
				// FakeBold draws each line three times, shifted 0, 1 and 2 px to the right.
				for(int o=0;o<(FakeBold?3:1);o++)
				{
				switch (TextAlign) {
				case textAlign.hCenter:
					tC.DrawText(lstr[i],o+  Width/2-lineWidth/2,tTop,textPaint);
						// maxWid tracks the rightmost drawn edge and maxLWid the widest average
						// glyph; together they place the link icon one glyph past the text.
						maxWid = Math.Max(o+Width/2+lineWidth/2,maxWid);
						maxLWid = Math.Max((int)((float)lineWidth/lstr[i].Length),maxLWid);
					break;
				case textAlign.hLeft:
					tC.DrawText (lstr[i],o, tTop, textPaint);
						maxWid = Math.Max(o+lineWidth,maxWid);
						maxLWid = Math.Max((int)((float)lineWidth/lstr[i].Length),maxLWid);
					break;
				case textAlign.hRight:
						tC.DrawText (lstr[i],o+ Width-lineWidth,tTop, textPaint);
						// For right alignment the edge is taken from the control width less the
						// scaled icon width, not from the line width.
						maxWid = Math.Max((int)(o+Width-gd.link.Width*scarr),maxWid);
						maxLWid = Math.Max((int)((float)lineWidth/lstr[i].Length),maxLWid);
					break;
				}
				}
			}

			// The icon is centered vertically in the control.
			if(isLink)	tC.DrawBitmap (gd.link, null,new Rectangle(maxWid+maxLWid,Height/2f -gd.link.Height*scarr/2,gd.link.Width*scarr,gd.link.Height*scarr).GetRect(),LinkPaint);

			if (tText==null){
				tText = new Texture2D(tB,true);
			} else {
				tText.ChangeTexture(tB,true);
			}
			// Once tText has been built from the bitmap, the bitmap is recycled.
			tB.Recycle ();
		}
		public virtual void Update()
		{
			// Regenerates only when the staged text or font size differs; a null text still
			// updates the state but draws nothing.
			if (_newtext!=_text||newFontSize!=FontSize)
			{
				_text=_newtext;
				FontSize=newFontSize;
				if (_text!=null)
					GenerateString(_text,TextColor);

			}

		}
		public virtual void ForceUpdate()
		{
			if (_text==null)
				return;
			FontSize=newFontSize;
			GenerateString(_text,TextColor);
		}
		public override void Release()
		{
			if (tText!=null)
			{
				tText.Release();
				tText=null;
			}
			if (textPaint!=null) {textPaint.Dispose ();textPaint=null;}
			if (LinkPaint!=null) {LinkPaint.Dispose ();LinkPaint = null;}
			base.Release ();
		}
    }
}
