/*
 * Drives the running game through a Device to check hints, the back key, saved progress and
 * level-up. The static helpers are shared by these tests. BeginSlot reads the saved help flags and
 * slot progress before it taps anything, so it knows which dialogs will appear and answers them in
 * order. Started reads the device's printed log and turns it into the list of files the media
 * player started. Tests that need a set score or set progress first write a saved game into a new
 * home directory, then open a Device on that directory.
 */
using System;
using System.IO;
using System.Linq;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// Jobs 6-9: hints, the back key, progress kept, level up.
	public partial class JobTests
	{
		// Play by levels, then the slot (Begin on its first visit), until its tune plays and the answers show
		static void BeginSlot(Device d, int slot)
		{
			// Both help flags and the first-visit check must be read before the first tap, because
			// the dialogs answered below can change them. A slot with zero right answers counts as
			// a first visit, which brings a Begin prompt titled with the slot's name.
			bool helpList = !d.Db.hlp_Slot, helpSlot = !d.Db.hlp_Game5, firstVisit = d.Db.Levels[slot].RightAnswers == 0;
			d.Tap(Device.Get<MainMenu>(d.Game, "mMenu").Controls[0]);
			if (helpList)
				d.Answer("Reference", "OK");
			d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle);
			// Slot buttons carry negative indexes: slot 0 is -1 and slot 3 is -4, so -slot - 1
			// finds the button for the slot number.
			d.Tap(Device.Get<MenuCategories>(d.Game, "mCats").Controls.Find(c => ((ButtonCategory)c).Index == -slot - 1));
			if (firstVisit)
				d.Answer(d.Db.Levels[slot].name, "Begin");
			if (helpSlot)
				d.Answer("Reference", "OK");
			// Callers tap hints or answers right after this returns, so it must not return until
			// the tune is ready.
			d.WaitUntil(() => d.TuneReady);
		}

		/// <summary>
		/// Taps the named hint button, then buys the hint in the confirmation dialog with the given
		/// title.
		/// </summary>
		static void UseHint(Device d, string hint, string title)
		{
			d.Tap(Device.Get<ButtonHint>(d.Game, hint));
			d.Answer(title, "Buy");
		}

		static void AnswerRight(Device d)
		{
			// Taps the answer button whose right flag is set.
			d.Tap(Device.Get<GameLevel>(d.Game, "ButtonsAnswerSimpleGame").Controls.Find(c => ((ButtonAnswer)c).right));
		}

		static string[] Started(Device d)
		{
			// Keeps each log line starting "MediaPlayer start " and drops those 18 characters,
			// which leaves the path. The list is in log order, so a length read before an action
			// is the index of the next tune started after it.
			return d.Printed.Split('\n').Where(l => l.StartsWith("MediaPlayer start ")).Select(l => l.Substring(18).Trim()).ToArray();
		}

		[Fact]
		public void Hints_AskFirst_HalveTheAnswers_ShowTheArtist_SkipTheTune_AndGoOffWhenUnpaid()
		{
			// a player who has earned 700
			string home = Directory.CreateTempSubdirectory("musicnote").FullName;
			Core.DataBaseGM saved = DataRulesTests.SavedGame(home);
			// With 700 points every hint can be bought in turn: 700 → 650 → 550 → 50.
			saved.Scores = 700;
			saved.SaveGame();
			using (Device d = new Device(home))
			{
				BeginSlot(d, 0);
				d.Tap(Device.Get<ButtonHint>(d.Game, "_50x50"));
				d.WaitMessage("50/50");
				Assert.StartsWith("Do you want to use the hint for 50", d.MsgText);
				// Cancel must leave the score as it was.
				d.Answer("50/50", "Cancel");
				Assert.Equal("Scores: 700", d.Scores);

				UseHint(d, "_50x50", "50/50");
				Assert.Equal("Scores: 650", d.Scores);
				ButtonAnswer[] answers = Device.Get<GameLevel>(d.Game, "ButtonsAnswerSimpleGame").Controls.Cast<ButtonAnswer>().ToArray();
				// Exactly two answers end up disabled, and both are wrong ones, so the right
				// answer stays selectable.
				Assert.Equal(new[] { false, false }, answers.Where(a => !a.Enable).Select(a => a.right));

				UseHint(d, "_photo", "Show photo");
				Assert.Equal("Scores: 550", d.Scores);
				d.WaitUntil(() => d.Game.PC.ScalePhoto == 1);
				d.Tap(d.Game.PC);
				_Bigphoto big = Device.Get<_Bigphoto>(d.Game, "BigPhoto");
				d.WaitUntil(() => big.Visible && big.Opacity == 1);
				// The large view must show the same texture object as the small photo.
				Assert.Same(d.Game.PC.GetPhoto(), Device.Get<VALRABEX.Graphics.Texture2D>(big, "photo"));
				d.Tap(big);
				d.WaitUntil(() => !big.Visible);

				// The question and the tune count are saved first, so the skip can be seen as a
				// new question, and its tune is found at index tunes.
				int question = Device.Get<_level>(d.Game, "CurLevel").Question, tunes = Started(d).Length;
				UseHint(d, "_skip", "Skip the melody");
				d.WaitUntil(() => d.TuneReady && Device.Get<_level>(d.Game, "CurLevel").Question != question);
				Assert.Equal("Scores: 50", d.Scores);
				// The tune started by the skip must be the ms.dat entry for the new question.
				Assert.Equal(Device.PackEntry("ms.dat", Device.Get<_level>(d.Game, "CurLevel").Question), File.ReadAllBytes(Started(d)[tunes]));
				// 50 pays for none of them now (70, 140, 700)
				Assert.All(new[] { "_50x50", "_photo", "_skip" }, h => Assert.False(Device.Get<ButtonHint>(d.Game, h).Enable));
			}
		}

		[Fact]
		public void BackKey_GameToList_ListToMenu_MenuClosesTheApp_ButNotWhileAMessageIsOpen()
		{
			using (Device d = new Device())
			{
				BeginSlot(d, 0);
				d.Tap(Device.Get<ButtonHint>(d.Game, "_50x50"));
				d.WaitMessage("50/50");
				d.Do("back");
				d.Activity.gv.WaitFrames(10);
				// Ten frames after back, the game is still in play and the hint dialog is still
				// open.
				Assert.True(d.State == GameStates.Game && d.Msg.Visible);
				d.TapAt(360, 1200);
				d.WaitUntil(() => !d.Msg.Visible);
				// The dialog closed without a purchase, so the score is still the starting 500.
				Assert.Equal("Scores: 500", d.Scores);

				UseHint(d, "_50x50", "50/50");
				int tunes = Started(d).Length;
				d.Do("back");
				d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle);
				// Going back to the list starts exactly one new tune, and its file is one of the
				// last category's songs.
				Assert.Equal(tunes + 1, Started(d).Length);
				byte[] playing = File.ReadAllBytes(Started(d)[tunes]);
				Assert.Contains(d.Db.Categories.Last().Songs, s => Device.PackEntry("ms.dat", s).SequenceEqual(playing));
				// 500 - 50 = 450 is already saved on disk by the time the list is shown.
				Assert.Equal(450, DataRulesTests.SavedGame(d.Home).Scores);

				d.Do("back");
				d.WaitUntil(() => d.State == GameStates.MainMenu && d.Idle);
				Assert.False(d.Activity.IsFinishing);
				d.Do("back");
				Assert.True(d.Activity.IsFinishing);
			}
		}

		[Fact]
		public void Progress_ScoresAndSlotTunes_AreBackAtTheNextStart()
		{
			string home;
			using (Device d = new Device())
			{
				home = d.Home;
				BeginSlot(d, 0);
				AnswerRight(d);
				d.WaitUntil(() => d.TuneReady);
				d.Do("back");
				d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle);
			}
			using (Device d = new Device(home))
			{
				// A new Device on the same home directory must restore 500 + 10 from the earlier
				// session.
				d.WaitUntil(() => d.Scores == "Scores: 510");
				d.Tap(Device.Get<MainMenu>(d.Game, "mMenu").Controls[0]);
				d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle);
				ButtonCategory first = (ButtonCategory)Device.Get<MenuCategories>(d.Game, "mCats").Controls.Find(c => ((ButtonCategory)c).Index == -1);
				// "(1/5)" shows the one tune answered out of the slot's five.
				Assert.Equal("First Steps (1/5)", first.Text);
			}
		}

		[Fact]
		public void LevelUp_At80PercentOfTheLevelsTunes_OpensTheNextLevelsSlotsAndCategories()
		{
			// a player who has completed three of the four slots of level 1: 15 of its 20 tunes
			string home = Directory.CreateTempSubdirectory("musicnote").FullName;
			Core.DataBaseGM saved = DataRulesTests.SavedGame(home);
			// Slots 0–2 are saved with 5 right answers each and written with SaveCategoryParam;
			// SaveGame then saves the rest.
			for (int i = 0; i < 3; i++)
			{
				category slot = saved.Levels[i];
				slot.RightAnswers = 5;
				saved.Levels[i] = slot;
				saved.SaveCategoryParam(i);
			}
			saved.SaveGame();
			using (Device d = new Device(home))
			{
				// One right answer in slot 3 makes 16 of 20 tunes, which is 80%, and that brings
				// up the level-up message.
				BeginSlot(d, 3);
				AnswerRight(d);
				d.WaitMessage("Congratulations!");
				Assert.Equal("New levels are available to you", d.MsgText);
				d.Answer("Congratulations!", "OK");
				d.WaitUntil(() => d.TuneReady);
				d.Do("back");
				d.WaitUntil(() => d.State == GameStates.MenuSlots && d.Idle);
				MenuCategories list = Device.Get<MenuCategories>(d.Game, "mCats");
				// Buttons with index -5 and below are slots 4 and up, the next level's four slots,
				// and all of them must now be visible and enabled.
				Assert.Equal(new[] { true, true, true, true }, list.Controls.Where(c => ((ButtonCategory)c).Index <= -5).Select(c => c.Visible && c.Enable));

				d.Do("back");
				d.WaitUntil(() => d.State == GameStates.MainMenu && d.Idle);
				d.Tap(Device.Get<MainMenu>(d.Game, "mMenu").Controls[1]);
				d.WaitUntil(() => d.State == GameStates.MenuCat && d.Idle);
				// Every visible category whose cost is 1 must now be enabled; two such categories
				// are expected.
				Assert.Equal(new[] { true, true }, list.Controls.Cast<ButtonCategory>().Where(c => c.Index >= 0 && c.Visible && d.Db.Categories[c.Index].cost == 1).Select(c => c.Enable));
			}
		}
	}
}
