/*
 * Checks the services outside the quiz: the More dialog, Other Games, the Watch offer on a locked
 * category, and pausing and resuming. Calls out of the game are checked as lines in the device's
 * printed log. Some tests save the log first and then search only the text added after that point.
 */
using System;
using System.Diagnostics;
using System.IO;
using Android.App;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// Jobs 10-13: "More", "Other Games", the Watch offer of a locked category, pause and resume.
	public partial class JobTests
	{
		/// <summary>
		/// The shared prefix of the store-page lines the device prints.
		/// </summary>
		const string StorePage = "startActivity VIEW https://play.google.com/store/apps/";

		[Fact]
		public void More_FeedbackOpensTheStorePage_DonateShowsTheStoresAnswer_MaybeNextTimeCloses()
		{
			using (Device d = new Device())
			{
				d.Tap(d.MenuButton("More"));
				d.WaitMessage("Reference");
				d.Press("Feedback");
				Assert.Contains(StorePage + "details?id=com.example.melodyquiz", d.Printed);

				d.Press("Donate");
				// Donate closes the game's own message and shows a platform AlertDialog instead.
				d.WaitUntil(() => AlertDialog.Showing != null && d.MessageGone);
				Assert.Contains("dialog title=\"Sorry\" message=\"For some reason now it is impossible to make donations\" negative=\"Maybe next time\"", d.Printed);
				// -2 is the Android negative-button id, so this presses "Maybe next time".
				d.Do("dialog -2");

				d.Tap(d.MenuButton("More"));
				d.WaitMessage("Reference");
				string before = d.Printed;
				d.Press("Maybe next time");
				d.WaitUntil(() => d.MessageGone);
				Assert.Equal(GameStates.MainMenu, d.State);
				// Only the log text added after this press is searched, so earlier store launches
				// don't count.
				Assert.DoesNotContain("startActivity", d.Printed.Substring(before.Length));
			}
		}

		[Fact]
		public void OtherGames_OpensTheDevelopersStorePage()
		{
			using (Device d = new Device())
			{
				d.Tap(d.MenuButton("Other Games"));
				d.WaitUntil(() => d.Printed.Contains("startActivity"));
				Assert.Contains(StorePage + "dev?id=0000000000000000000\n", d.Printed);
				Assert.Equal(GameStates.MainMenu, d.State);
			}
		}

		[Fact]
		public void Watch_OnALockedCategory_SaysPleaseWait_ThenCouldNotLoadAdFor3Seconds()
		{
			using (Device d = new Device())
			{
				d.Tap(d.MenuButton("Play by Categories"));
				d.WaitUntil(() => d.State == GameStates.MenuCat && d.Idle, 30000);
				MenuCategories cats = Device.Get<MenuCategories>(d.Game, "mCats");
				// Taps the first visible category that is disabled, which is a locked one.
				d.Tap(cats.Controls.Find(c => c.Visible && !c.Enable));
				d.WaitMessage("Attention");
				d.Press("Watch");
				Assert.Contains("ad load ca-app-pub-0000000000000000/0000000001", d.Printed);
				d.WaitUntil(() => d.Msg.Visible && d.MsgTitle == "Advertising", 30000);
				Assert.Equal("Please wait. Advertising clip is downloaded", Device.Get<TextBoxGame>(d.Msg, "tbText").Text);

				d.WaitUntil(() => d.Msg.Visible && d.MsgTitle == "Error", 30000);
				Stopwatch shown = Stopwatch.StartNew();
				Assert.Equal("Could not load ad. Check your Internet connection", Device.Get<TextBoxGame>(d.Msg, "tbText").Text);
				d.WaitUntil(() => d.MessageGone, 20000);
				// The error should stay up about 3 seconds; the bounds of 2.5 s to 15 s allow for
				// timing slack.
				Assert.InRange(shown.ElapsedMilliseconds, 2500, 15000);
				Assert.Equal(GameStates.MenuCat, d.State);
			}
		}

		[Fact]
		public void PauseAndResume_PausesAndResumesTheMusic_AndSavesProgress()
		{
			using (Device d = new Device())
			{
				string prefs = Path.Combine(d.Home, "Documents", "shared_prefs", "MainActivity.prefs");
				string music = "MediaPlayer start " + d.Home + "/Documents/dat/tmp1.mid\n";
				// the slot list explains itself once: that it has been seen is progress not saved yet
				d.Tap(d.MenuButton("Play by levels"));
				d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle, 30000);
				d.WaitMessage("Reference");
				// The slot-list help has been seen, but the prefs file must not record it yet.
				Assert.False(File.Exists(prefs) && File.ReadAllText(prefs).Contains("hlp_Slot\tTrue"));

				d.Do("pause");
				Assert.EndsWith("MediaPlayer pause\n", d.Printed);
				// A pause must pause the music and also write the help flag to the prefs file.
				Assert.Contains("boolean\thlp_Slot\tTrue", File.ReadAllText(prefs));

				d.Do("resume");
				// A resume starts the menu tune again right after the pause line.
				Assert.EndsWith("MediaPlayer pause\n" + music, d.Printed);

				// once the tune has ended, a pause and a resume start nothing
				Device.Get<Android.Media.MediaPlayer>(d.Game, "midi").Stop();
				string ended = d.Printed;
				d.Do("pause");
				d.Do("resume");
				Assert.DoesNotContain("MediaPlayer start", d.Printed.Substring(ended.Length));
			}
		}
	}
}
