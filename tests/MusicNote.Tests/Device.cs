using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using MusicNote;
using VALRABEX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MusicNote.Tests
{
	// Starts the game through MainActivity on the stand-in phone and drives it as a player does.
	public sealed class Device : IDisposable
	{
		/// <summary>
		/// Static, so all Devices share one captured output; printedBefore marks where this
		/// Device's output starts.
		/// </summary>
		static readonly Out output = new Out();

		public readonly MainActivity Activity;
		public readonly string Home;
		readonly int printedBefore;

		public Device(string home = null)
		{
			Home = home ?? Directory.CreateTempSubdirectory("musicnote").FullName;
			Environment.SetEnvironmentVariable("HOME", Home);
			if (Console.Out != output)
				Console.SetOut(output);
			printedBefore = output.Length;
			Activity = Phone.Start(720, 1280);
			WaitUntil(() => Game != null && State == GameStates.MainMenu && Idle);
		}

		public global::MusicNote.MusicNote Game { get { return Activity.game; } }
		public GameStates State { get { return Get<GameStates>(Game, "gameState"); } }
		// no page turning, and the back key's own thread done (it ignores a back key until then)
		public bool Idle { get { return !Game.Blocked && Get<GameStates>(Game, "lastStateTurning") == GameStates.None && !Get<bool>(Game, "Backing"); } }
		public Core.DataBaseGM Db { get { return Get<Core.DataBaseGM>(Game, "dbGM"); } }
		public _message Msg { get { return Get<_message>(Game, "MSG"); } }
		public string MsgTitle { get { return Get<TextBoxGame>(Msg, "tbTitle").Text; } }

		public string MsgText { get { return Get<TextBoxGame>(Msg, "tbText").Text; } }
		public string Scores { get { return Get<TextBoxGame>(Game, "tbScores").Text; } }
		// the message window and the shade behind it (which takes taps) are gone
		public bool MessageGone { get { return !Msg.Visible && !Get<Page>(Game, "pageBack").Visible; } }
		// the tune plays and its four answers are shown and take taps
		public bool TuneReady
		{
			get
			{
				return State == GameStates.Game && Idle && MessageGone && Get<int>(Game, "NEWLEVELING") == 0
					&& Get<GameLevel>(Game, "ButtonsAnswerSimpleGame").Opacity == 1;
			}
		}

		// what the stand-in phone printed since this app started
		public string Printed { get { return output.Since(printedBefore); } }

		public static T Get<T>(object o, string field)
		{
			// Reads private fields by name. A renamed field makes GetField return null, and this
			// then throws a NullReferenceException.
			return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		public void Do(string command)
		{
			Phone.Command(Activity, command);
		}

		public void Tap(ctrl c)
		{
			VALRABEX.Graphics.Rectangle r = c.DrawingRect;
			// Taps the middle of the active rect; e.g. a 50-wide rect at x 110 is tapped at 135.
			TapAt(r.Left + r.Width / 2, r.Top + r.Height / 2);
		}

		public void TapAt(int x, int y)
		{
			// the game ignores a touch within 200 ms of the last click (a player is never that quick),
			// and a touch must find the screen as the frame being drawn leaves it (e.g. a closing message gone)
			WaitUntil(() => (DateTime.Now - Get<DateTime>(Game, "dtOnTapUp")).TotalMilliseconds > 250);
			Activity.gv.WaitFrames(1);
			Do("tap " + x + " " + y);
		}

		public ButtonCategory MenuButton(string text)
		{
			MainMenu menu = Get<MainMenu>(Game, "mMenu");
			// Every menu child is cast to ButtonCategory, so any other kind throws
			// InvalidCastException.
			WaitUntil(() => menu.Controls.Exists(c => ((ButtonCategory)c).Text == text));
			return (ButtonCategory)menu.Controls.Find(c => ((ButtonCategory)c).Text == text);
		}

		// waits for the message with this title, presses one of its buttons and waits until it is gone
		public void Answer(string title, string caption)
		{
			WaitMessage(title);
			Press(caption);
			WaitUntil(() => MessageGone);
		}

		// entry n of a pack as the app ships it: offset of the data, count, then offset and length of each file
		public static byte[] PackEntry(string pack, int n)
		{
			byte[] all = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", pack));
			int data = BitConverter.ToInt32(all, 0);
			// Entry n's offset is at byte 8 + 8n and its length at 12 + 8n, e.g. bytes 24 and 28
			// for n = 2. The offset counts from the data start read at byte 0. BitConverter reads
			// in the machine's byte order.
			return all.Skip(data + BitConverter.ToInt32(all, 8 + n * 8)).Take(BitConverter.ToInt32(all, 12 + n * 8)).ToArray();
		}

		public void WaitUntil(Func<bool> done, int ms = 60000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			// The condition is checked before any wait, so one that is already true returns at
			// once. Otherwise one frame passes per check until the time runs out and the assert
			// fails.
			while (!done())
			{
				Assert.True(DateTime.Now < end, "timed out waiting");
				Activity.gv.WaitFrames(1);
			}
		}

		// waits for the message window to be fully shown, with this title
		public void WaitMessage(string title)
		{
			// Opacity is compared exactly with 1, so the fade must end on 1 itself.
			WaitUntil(() => Msg.Visible && Msg.Opacity == 1 && MsgTitle == title);
		}

		public void Press(string caption)
		{
			foreach (ctrl c in Msg.Controls)
			{
				ButtonMessage b = c as ButtonMessage;
				if (b != null && b.Text == caption)
				{
					Tap(b);
					return;
				}
			}
			Assert.Fail("no button " + caption);
		}

		public void Dispose()
		{
			Activity.gv.Dispose();
		}

		/// <summary>
		/// Keeps a copy of everything printed and passes it on to the console. The lock keeps
		/// Length and Since consistent with writes from other threads. The other TextWriter writes
		/// end in these two overloads.
		/// </summary>
		sealed class Out : TextWriter
		{
			readonly StringBuilder sb = new StringBuilder();
			readonly TextWriter real = Console.Out;
			public override Encoding Encoding { get { return Encoding.UTF8; } }
			public int Length { get { lock (sb) return sb.Length; } }
			public string Since(int at) { lock (sb) return sb.ToString(at, sb.Length - at); }
			public override void Write(char value) { lock (sb) sb.Append(value); real.Write(value); }
			public override void Write(string value) { lock (sb) sb.Append(value); real.Write(value); }
		}
	}
}
