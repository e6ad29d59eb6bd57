using System;
using System.Collections.Generic;

using Android.Graphics;

using VALRABEX;
using VALRABEX.Graphics;

namespace MusicNote
{
	/// <summary>
	/// Окно сообщения: заголовок, текст и кнопки ответа.
	/// Рисуется в resTex в Refresh() (поток GL); Show/Close только меняют поля, их можно вызывать из любого потока.
	/// </summary>
	public class _message : FadeWindow
	{
		GraphicsDevice GD;
		SpriteBatch spriteBatch;
		Textures txCollect;
		Texture2D tiny;
		public RenderTarget2D resTex;

		/// <summary>
		/// Параметр сообщения (номер уровня, хинта, 911 = выход...)
		/// </summary>
		public int Param;

		/// <summary>
		/// Нажата кнопка окна; sender - нажатая ButtonMessage
		/// </summary>
		public event EventHandler OnAnswer;


		TextBoxGame tbTitle;
		TextBoxGame tbText;
		bool layoutPending;
		int titleBand;

		static readonly Color colTitle = new Color(85, 112, 156);
		static readonly Color colButtonNo = new Color(150, 150, 150);

		/// <summary>
		/// Кнопки окна: флаг, номер ответа (case в MSG_OnAnswer), надпись. В этом порядке они и стоят в окне
		/// </summary>
		static readonly ButtonsMessageWindow[] btFlags = new ButtonsMessageWindow[] {
			ButtonsMessageWindow.btOK, ButtonsMessageWindow.btNext, ButtonsMessageWindow.btBegin,
			ButtonsMessageWindow.btBuy, ButtonsMessageWindow.btWatch, ButtonsMessageWindow.btRate,
			ButtonsMessageWindow.btFeedback, ButtonsMessageWindow.btDonate, ButtonsMessageWindow.btMenu,
			ButtonsMessageWindow.btCancel, ButtonsMessageWindow.btNextTime
		};
		static readonly int[] btIndexes = new int[] { 3, 2, 4, 5, 6, 1, 1, 7, 0, 3, 3 };
		static readonly string[] btCaptions = new string[] {
			"OK", "Next", "Begin", "Buy", "Watch", "Rate", "Feedback", "Donate", "Menu", "Cancel", "Maybe next time"
		};

		public _message(GraphicsDevice _gd, SpriteBatch _sb, int width, Textures texCollect)
		{
			GD = _gd;
			spriteBatch = _sb;
			txCollect = texCollect;
			tiny = txCollect.GetTexture("tiny");

			Visible = false;
			Top = 0;
			Left = 0;
			Width = width;
			Height = (int)(GD.fontSize * 4f);

			resTex = new RenderTarget2D(Width, Height);
			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255, 255, 255, 0));
			GD.SetSecondRenderTarget();
		}

		/// <summary>
		/// Новое содержимое окна: заголовок, текст и по кнопке на каждый флаг из buttons
		/// </summary>
		public void ChangeText(string title, string text, ButtonsMessageWindow buttons, int param)
		{
			Param = param;

			// старые элементы
			base.Release();
			Controls = new List<ctrl>();

			int inner = InnerWidth();

			tbTitle = new TextBoxGame(GD, spriteBatch, inner, 1, GD.Handy, txCollect);
			tbTitle.TextAlign = textAlign.hCenter;
			tbTitle.TextColor = Color.White;
			tbTitle.Parent = this;
			tbTitle.Text = Clean(title);

			tbText = null;
			string body = Clean(text);
			if (body != "")
			{
				tbText = new TextBoxGame(GD, spriteBatch, inner, 1, GD.Arctica, txCollect);
				tbText.TextAlign = textAlign.hCenter;
				tbText.TextColor = new Color(50, 50, 50);
				tbText.Parent = this;
				tbText.Text = body;
			}

			for (int i = 0; i < btFlags.Length; i++)
			{
				if ((buttons & btFlags[i]) != 0)
				{
					ButtonMessage bm = new ButtonMessage(GD, spriteBatch, tiny, btIndexes[i], btCaptions[i]);
					bm.colorButton = btIndexes[i] == 3 ? colButtonNo : colTitle;
					bm.Parent = this;
					bm.OnClick += new EventHandler(Button_OnClick);
				}
			}

			layoutPending = true;
		}

		static string Clean(string s)
		{
			return s.Replace("\r", "").Trim('\n', ' ');
		}

		int Margin()
		{
			return Width / 20;
		}

		int InnerWidth()
		{
			return Width - Margin() * 2;
		}

		void Button_OnClick(object sender, EventArgs e)
		{
			lock (fadeLock)
			{
				// окно уже закрывается: второе нажатие не считается
				if (fadeRegime < 0 || !Visible)
					return;
			}
			OnAnswer(sender, e);
		}

		/// <summary>
		/// Показать окно (плавное появление)
		/// </summary>
		public void Show()
		{
			FadeIn();
		}

		public void Resize(int width)
		{
			Width = width;
			layoutPending = true;
		}

		static void Generate(ctwt c)
		{
			if (c.Text == null)
				c.Update();
			else
				c.ForceUpdate();
		}

		/// <summary>
		/// Раскладка: заголовок, текст, ряды кнопок; высота окна по содержимому; окно по центру экрана
		/// </summary>
		/// <summary>
		/// Текст во всю ширину окна с верхом в y; возвращает низ текста с отступом
		/// </summary>
		int PlaceText(TextBoxGame tb, float size, int y)
		{
			int m = Margin();
			tb.Width = InnerWidth();
			tb.Height = 1;
			tb.SetFontSizeByHeight((int)(GD.fontSize * size));
			Generate(tb);
			tb.Left = m;
			tb.Top = y;
			return y + tb.Height + m;
		}

		void Layout()
		{
			int m = Margin();
			int inner = InnerWidth();
			int y = m;
			titleBand = 0;

			if (tbTitle != null)
			{
				y = PlaceText(tbTitle, 1.1f, y);
				titleBand = y;
				y += m;
			}
			if (tbText != null)
				y = PlaceText(tbText, 0.9f, y);

			List<ButtonMessage> bts = new List<ButtonMessage>();
			for (int i = 0; i < Controls.Count; i++)
			{
				ButtonMessage bm = Controls[i] as ButtonMessage;
				if (bm != null)
					bts.Add(bm);
			}
			if (bts.Count > 0)
			{
				int fb = (int)GD.fontSize;
				int bh = (int)(GD.fontSize * 2f);
				int gap = m / 2;
				int minW = inner / 3;
				int pad = (int)GD.fontSize;

				// ширина кнопки: самая длинная надпись с полями (не уже трети окна, не шире окна)
				int bw = minW;
				Paint p = new Paint();
				p.AntiAlias = true;
				p.SetTypeface(GD.Handy);
				p.TextSize = fb;
				for (int i = 0; i < bts.Count; i++)
				{
					bw = Math.Max(bw, (int)p.MeasureText(bts[i].Caption) + pad * 2);
				}
				p.Dispose();
				bw = Math.Min(bw, inner);

				// ряды по perRow кнопок одной ширины, каждый ряд по центру
				int perRow = (inner + gap) / (bw + gap);
				for (int first = 0; first < bts.Count; first += perRow)
				{
					int k = Math.Min(perRow, bts.Count - first);
					int x0 = m + (inner - (k * bw + (k - 1) * gap)) / 2;
					int rowH = 0;
					for (int j = 0; j < k; j++)
					{
						ButtonMessage bm = bts[first + j];
						bm.Width = bw;
						bm.Height = bh;
						bm.SetFontSizeByHeight(fb);
						Generate(bm);
						bm.Left = x0 + j * (bw + gap);
						bm.Top = y;
						rowH = Math.Max(rowH, bm.Height);
					}
					y += rowH + gap;
				}
				y += m - gap;
			}

			Height = y;
			resTex.ChangeSize(Width, Height);

			Left = GD.Width / 2 - Width / 2;
			Top = GD.Height / 2 - Height / 2;
		}

		public override void Refresh()
		{
			Fade();

			if (!Visible)
				return;

			if (layoutPending)
			{
				layoutPending = false;
				Layout();
			}

			GD.SetRenderTarget(resTex);
			GD.Clear(new Color(255, 255, 255, 0));
			spriteBatch.Begin();

			int brd = Math.Max(Width / 200, 1);
			spriteBatch.Draw(tiny, new Rectangle(0, 0, Width, Height), new Color(160, 160, 160));
			spriteBatch.Draw(tiny, new Rectangle(brd, brd, Width - brd * 2, Height - brd * 2), new Color(250, 250, 250));
			if (titleBand > 0)
				spriteBatch.Draw(tiny, new Rectangle(brd, brd, Width - brd * 2, titleBand - brd), colTitle);

			base.Refresh();

			GD.SetSecondRenderTarget();
		}

		public override void Release()
		{
			resTex.Release();
			base.Release();
		}
	}

	/// <summary>
	/// Кнопка окна сообщения; Index - номер ответа (case в MSG_OnAnswer)
	/// </summary>
	public class ButtonMessage : ctwt
	{
		public int Index;
		SpriteBatch spriteBatch;
		Texture2D back;
		public Color colorButton = Color.Gray;
		/// <summary>
		/// Надпись (Text становится ею при первом Update)
		/// </summary>
		public readonly string Caption;

		public ButtonMessage(GraphicsDevice _gd, SpriteBatch _sb, Texture2D _back, int index, string caption) : base(_gd)
		{
			spriteBatch = _sb;
			back = _back;
			Index = index;
			Caption = caption;
			Text = caption;
			_font = _gd.Handy;
			TextColor = Color.White;
			TextAlign = textAlign.hCenter;
		}

		/// <summary>
		/// Нажатие программно: то же, что и тап по кнопке
		/// </summary>
		public void ProgramClick()
		{
			onClick(EventArgs.Empty);
		}

		public override void Refresh()
		{
			if (!Visible)
				return;
			if (Scale < 1.0f && DaU == 0)
			{
				Scale += 0.06f;
				if (Scale > 0.95f)
					Scale = 1.0f;
			}
			float cx = _drawRect.Left + _drawRect.Width / 2f;
			float cy = _drawRect.Top + _drawRect.Height / 2f;
			spriteBatch.Draw(back, new Rectangle(cx, cy, _drawRect.Width * Scale, _drawRect.Height * Scale), null, colorButton, 0f, back.p11);
			spriteBatch.Draw(tText, new Rectangle(cx, cy, tText.Width * Scale, tText.Height * Scale), null, Color.White, 0f, tText.p11);
			base.Refresh();
		}
	}
}
