using System;
using System.Collections.Generic;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// The controls every screen is made of: tap routing and offsets (ctrl), line wrapping (ctwt), the message window.
	[Collection("App")]
	public class ControlTests
	{
		readonly App app;

		public ControlTests(App app)
		{
			this.app = app;
		}

		// a 300x200 parent at (100, 50) holding a 50x40 child at (10, 20) of it; taps are written to clicks
		static ctrl Parent(List<string> clicks, out ctrl child)
		{
			ctrl parent = new ctrl();
			parent.Width = 300;
			parent.Height = 200;
			child = new ctrl();
			child.Left = 10;
			child.Top = 20;
			child.Width = 50;
			child.Height = 40;
			child.Parent = parent;
			// moved after the child joined: the child moves along
			parent.Left = 100;
			parent.Top = 50;
			parent.OnClick += (s, e) => clicks.Add("parent");
			child.OnClick += (s, e) => clicks.Add("child");
			child.OnClickUnabled += (s, e) => clicks.Add("child unabled");
			return parent;
		}

		static void Tap(ctrl root, float x, float y)
		{
			VALRABEX.Graphics.Vector2 at = new VALRABEX.Graphics.Vector2(x, y);
			root.MouseDown(ref at);
			root.MouseMove(new VALRABEX.Graphics.Vector2(x, y));
			root.MouseUp(new VALRABEX.Graphics.Vector2(x, y));
		}

		/// <summary>
		/// Offsets move only the child. OffsetY -30 lifts it to y 40, so y 45 hits it and y 100
		/// falls to the parent; OffsetX -100 puts it at x 10.
		/// </summary>
		[Theory]
		[InlineData(true, 0, 0, 135, 90, "child")]
		[InlineData(true, 0, 0, 300, 200, "parent")]
		[InlineData(true, 0, 0, 50, 20, "")]
		[InlineData(true, 0, -30, 135, 45, "child")]
		[InlineData(true, 0, -30, 135, 100, "parent")]
		[InlineData(true, -100, 0, 30, 90, "child")]
		[InlineData(false, 0, 0, 135, 90, "child unabled")]
		public void Tap_GoesToTheControlUnderTheFinger(bool enable, int offsetX, int offsetY, float x, float y, string clicked)
		{
			List<string> clicks = new List<string>();
			ctrl child;
			ctrl parent = Parent(clicks, out child);
			child.Enable = enable;
			child.OffsetX = offsetX;
			child.OffsetY = offsetY;
			Tap(parent, x, y);
			Assert.Equal(clicked, string.Join("|", clicks));
		}

		[Fact]
		public void Tap_MovedOffTheControl_ClicksNothing()
		{
			List<string> clicks = new List<string>();
			ctrl child;
			ctrl parent = Parent(clicks, out child);
			VALRABEX.Graphics.Vector2 at = new VALRABEX.Graphics.Vector2(135, 90);
			parent.MouseDown(ref at);
			// Moving out drops the child's press. The parent recorded none, since the child took
			// the down, so neither control clicks.
			parent.MouseMove(new VALRABEX.Graphics.Vector2(300, 200));
			parent.MouseUp(new VALRABEX.Graphics.Vector2(300, 200));
			Assert.Empty(clicks);
		}

		// 30 px text in a 300 px box, from one line high: a long text breaks at spaces (one two three / four five six /
		// seven eight nine / ten), a word without one stays whole; in a box narrower than a letter, a word a line
		[Theory]
		[InlineData("one two three four five six seven eight nine ten", 300, 4)]
		[InlineData("onetwothreefourfivesixseveneightnineten", 300, 1)]
		[InlineData("one two three", 10, 3)]
		public void Update_WrapsLongTextAtSpaces_AndGrowsHeight(string text, int width, int lines)
		{
			ctwt c = null;
			// a wrapping that never ends fails the test instead of stopping the run
			Assert.True(System.Threading.Tasks.Task.Run(() => app.Run(gd =>
			{
				c = new ctwt(gd);
				c.Width = width;
				c.Height = 36;
				c.SetFontSizeByHeight(30);
				c.Text = text;
				c.Update();
				c.Release();
			})).Wait(60000));
			// Each line is 1.2 font heights, so four lines of 30 px give 144.
			Assert.Equal((int)(lines * 30 * 1.2f), c.Height);
		}

		[Theory]
		[InlineData(ButtonsMessageWindow.btYESNO, "Buy 5|Cancel 3")]
		[InlineData(ButtonsMessageWindow.btNEW_NO, "Begin 4|Cancel 3")]
		[InlineData(ButtonsMessageWindow.btNEW, "Next 2|Menu 0")]
		[InlineData(ButtonsMessageWindow.btFEEDBACK_DON_TURNOFF, "Feedback 1|Donate 7|Maybe next time 3")]
		public void ChangeText_MakesAButtonPerFlag_WithItsCaptionAndAnswer(ButtonsMessageWindow flags, string buttons)
		{
			List<string> got = new List<string>();
			app.Run(gd =>
			{
				_message m = new _message(gd, app.D.Game.spriteBatch, 500, app.D.Game.txCollect);
				m.ChangeText("Title", "Text", flags, 0);
				m.Show();
				m.Refresh();
				foreach (ctrl c in m.Controls)
				{
					ButtonMessage b = c as ButtonMessage;
					if (b != null)
						got.Add(b.Text + " " + b.Index);
				}
				m.Release();
			});
			Assert.Equal(buttons, string.Join("|", got));
		}

		// fades in to exactly 1; closed, to exactly 0 and hidden: only then does the game show the next queued message
		[Fact]
		public void Message_FadesInAndOut_ThenTheNextQueuedOneShows()
		{
			Device d = app.D;
			foreach (string title in new[] { "First", "Second" })
				d.Game.nm.Enqueue(new NewMessage { Title = title, Text = "", Buttons = ButtonsMessageWindow.btOK, param = 0 });
			d.WaitMessage("First");
			d.Msg.Close();
			d.WaitMessage("Second");
			d.Press("OK");
			d.WaitUntil(() => !d.Msg.Visible);
			Assert.Equal(0f, d.Msg.Opacity);
		}
	}
}
