/*
 * Plays through the slot list, the category list, a whole slot and a whole category, checking
 * texts, scores and lives. The nested Playing class holds the shared steps. Tune is the step each
 * game loop repeats: it waits for a tune, checks the started MIDI file and the four answer labels
 * against the current question, taps a right or wrong answer, and checks the colour the button
 * fills with. Game state is read between taps, so each test must answer dialogs in the order the
 * game shows them.
 */
using System;
using System.IO;
using System.Linq;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// Jobs 2-5: the slot list, the category list, a slot and a category played through.
	public partial class JobTests
	{
		[Fact]
		public void PlayByLevels_ListsTheSlotsWithThoseAboveThePlayersLevelDisabled()
		{
			using (Device d = new Device())
			{
				Playing.OpenSlots(d);
				Assert.Equal(GameStates.MenuSlots, d.State);
				// The first four slots are enabled and the four above the player's level are
				// disabled.
				Assert.Equal(new[] { "First Steps+", "Radio Hits+", "Mixed Bag+", "Old and New+", "Deep Cuts-", "Second Listen-", "After Dark-", "Grand Finale-" }, Playing.Listed(d));
			}
		}

		[Fact]
		public void PlayByCategories_ListsTheCategoriesAndALockedOneOffersWatch()
		{
			using (Device d = new Device())
			{
				d.Tap(d.MenuButton("Play by Categories"));
				d.WaitUntil(() => d.State == GameStates.MenuCat && d.Idle);
				Assert.Equal(new[] { "Guitars and Strings+", "Beats and Bass+", "Late Night-", "Sunday Morning-" }, Playing.Listed(d));
				d.Tap(Playing.ListButton(d, "Late Night"));
				d.WaitMessage("Attention");
				Assert.Equal("You need to reach the 2nd level or watch the video", d.MsgText);
				// A locked category offers Watch; Cancel leaves the category list in place.
				Assert.Equal(new[] { "Watch", "Cancel" }, Playing.MsgButtons(d));
				d.Answer("Attention", "Cancel");
				Assert.Equal(GameStates.MenuCat, d.State);
			}
		}

		[Fact]
		public void Slot_FiveTunesCompleteIt_LosingBothLivesStartsItAgain()
		{
			using (Device d = new Device())
			{
				Playing.OpenSlots(d);
				d.Tap(Playing.ListButton(d, "First Steps"));
				d.WaitMessage("First Steps");
				Assert.Equal(new[] { "Begin", "Cancel" }, Playing.MsgButtons(d));
				d.Answer("First Steps", "Begin");
				d.WaitMessage("Reference");
				Assert.Equal("To complete the slot, you need to guess 5 tunes", d.MsgText);
				d.Answer("Reference", "OK");

				// The score grows from 500 by 10, 10 and then 30 for the first three right tunes.
				int[] scores = { 510, 520, 550 };
				for (int i = 0; i < 3; i++)
				{
					Playing.Tune(d, true);
					Assert.Equal(i + 1, Playing.Game(d).RightAnswersInSlot);
					d.WaitUntil(() => d.Scores == "Scores: " + scores[i]);
				}
				Playing.Tune(d, false);
				// A wrong answer costs one of the two lives but keeps the right-answer count.
				Assert.Equal(1, Playing.Game(d).Lifes);
				Assert.Equal(3, Playing.Game(d).RightAnswersInSlot);
				d.WaitMessage("Reference");
				Assert.Equal("You are mistaken. In each slot you have 1 right to an error", d.MsgText);
				d.Answer("Reference", "OK");
				Playing.Tune(d, true);
				Playing.Tune(d, true);
				d.WaitMessage("Slot is complete!");
				// The five tunes earned 70; without hints that doubles to 140, and 500 + 140 =
				// 640.
				Assert.Equal("Scores: +70\nWithout hints: x2 \nTotal: +140", d.MsgText);
				Assert.Equal(new[] { "Next", "Menu" }, Playing.MsgButtons(d));
				Assert.Equal(640, d.Db.Scores);

				// Next: the following slot; one tune right, then both lives lost
				d.Answer("Slot is complete!", "Next");
				Playing.Tune(d, true);
				Assert.Equal("Radio Hits", Playing.Game(d).CurCategory.name);
				Playing.Tune(d, false);
				Playing.Tune(d, false);
				d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle);
				// Losing both lives clears the slot's progress, so the slot offers Begin again.
				Assert.Equal(0, d.Db.Levels[1].RightAnswers);
				d.Tap(Playing.ListButton(d, "Radio Hits"));
				d.WaitMessage("Radio Hits");
				Assert.Equal(new[] { "Begin", "Cancel" }, Playing.MsgButtons(d));
			}
		}

		[Fact]
		public void Category_TwentyTunesCompleteIt()
		{
			using (Device d = new Device())
			{
				d.Tap(d.MenuButton("Play by Categories"));
				d.WaitUntil(() => d.State == GameStates.MenuCat && d.Idle);
				d.Tap(Playing.ListButton(d, "Guitars and Strings"));
				d.WaitMessage("Reference");
				Assert.Equal("To complete the category, you need to guess 20 tunes", d.MsgText);
				d.Answer("Reference", "OK");
				for (int i = 1; i <= 20; i++)
				{
					Playing.Tune(d, true);
					Assert.Equal(i, Playing.Game(d).RightAnswersInSlot);
					// After five in a row the game pauses on a free-hint message, which must be
					// closed before the next tune.
					if (i == 5)
					{
						d.WaitMessage("Reference");
						Assert.Equal("You named 5 tunes in a row. You are given a free hint", d.MsgText);
						d.Answer("Reference", "OK");
					}
				}
				d.WaitMessage("Category completed!");
				// The category's 280 doubles to 560 without hints, and 500 + 560 gives the 1060
				// checked below.
				Assert.Equal("Scores: +280\nWithout hints: x2 \nTotal: +560", d.MsgText);
				Assert.Equal(new[] { "Next", "Menu" }, Playing.MsgButtons(d));
				d.Answer("Category completed!", "Menu");
				d.WaitUntil(() => d.State == GameStates.MenuCat && d.Idle);
				Assert.Equal("Scores: 1060", d.Scores);
			}
		}

		static class Playing
		{
			// "Play by levels", then OK on the help shown on the first visit
			public static void OpenSlots(Device d)
			{
				d.Tap(d.MenuButton("Play by levels"));
				d.WaitMessage("Reference");
				Assert.Equal("There are 4 thematic slots in each level. Start the first one.", d.MsgText);
				d.Answer("Reference", "OK");
			}

			public static ButtonCategory ListButton(Device d, string text)
			{
				// Single throws unless exactly one visible button has this text.
				return Device.Get<MenuCategories>(d.Game, "mCats").Controls.Cast<ButtonCategory>().Single(b => b.Visible && b.Text == text);
			}

			// the names the list shows, each with + (enabled) or - (disabled)
			public static string[] Listed(Device d)
			{
				return Device.Get<MenuCategories>(d.Game, "mCats").Controls.Cast<ButtonCategory>().Where(b => b.Visible).Select(b => b.Text + (b.Enable ? "+" : "-")).ToArray();
			}

			public static string[] MsgButtons(Device d)
			{
				return d.Msg.Controls.OfType<ButtonMessage>().Select(b => b.Text).ToArray();
			}

			public static VALRABEX._game Game(Device d)
			{
				return Device.Get<VALRABEX._game>(d.Game, "Game");
			}

			// waits for the next tune: its MIDI started is the song's entry of ms.dat, the four answers name four
			// songs, the song among them; taps the right or a wrong one and checks the colour it fills with
			public static void Tune(Device d, bool right)
			{
				GameLevel answers = Device.Get<GameLevel>(d.Game, "ButtonsAnswerSimpleGame");
				d.WaitUntil(() => d.TuneReady);
				int song = Device.Get<_level>(d.Game, "CurLevel").Question;
				// The most recent start line in the log is the tune for the current question; the
				// 18-character prefix is dropped to leave the path.
				string started = d.Printed.Split('\n').Last(l => l.StartsWith("MediaPlayer start ")).Substring(18);
				Assert.Equal(Device.PackEntry("ms.dat", song), File.ReadAllBytes(started));
				string name = d.Db.Artists[d.Db.Songs[song].artist].name + " - " + d.Db.Songs[song].name;
				ButtonAnswer[] buttons = answers.Controls.Cast<ButtonAnswer>().ToArray();
				Assert.Contains(name, buttons.Select(b => b.Text));
				// Counts the distinct "artist - song" labels and expects four.
				Assert.Equal(4, buttons.Select(b => b.Text).Where(t => t.Contains(" - ")).Distinct().Count());
				// For a right answer this picks the button with the song's label; for a wrong one,
				// the first button without it.
				ButtonAnswer tapped = buttons.First(b => (b.Text == name) == right);
				d.Tap(tapped);
				Android.Graphics.Color fill = Device.Get<Android.Graphics.Color>(tapped, "cFill");
				// Green must be the strongest channel after a right answer, red after a wrong one;
				// a failed check prints the RGB values.
				Assert.True(right ? fill.G > fill.R && fill.G > fill.B : fill.R > fill.G && fill.R > fill.B, "fill " + fill.R + "," + fill.G + "," + fill.B);
			}
		}
	}
}
