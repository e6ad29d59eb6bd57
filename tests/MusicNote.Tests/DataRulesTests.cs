/*
 * Checks hint prices, the five-in-a-row free hint, saved progress and the split of db.dat into
 * slots and categories, using Core.DataBaseGM and _game without the view. Each test sets HOME to a
 * new temporary directory before building the database, so tests never share saved files.
 * SavedGame is called again on the same home to read back what an earlier instance saved. Asked
 * reaches MusicNote's price methods by reflection. The tests drive _game in the game's order:
 * NewLevel, then RightAnswer, WrongAnswer or a hint.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// The rules the hint, progress and level jobs rest on, through the game's own classes without the view.
	public class DataRulesTests
	{
		// the game as the next start of this home reads it back (db.dat, then the saved preferences)
		internal static Core.DataBaseGM SavedGame(string home)
		{
			// HOME is set before the database is built, so this instance and a later SavedGame
			// call on the same path use the same home.
			Environment.SetEnvironmentVariable("HOME", home);
			Core.DataBaseGM db = new Core.DataBaseGM(new Core.ContentManager(new MainActivity()));
			db.LoadAllBin("");
			return db;
		}

		static Core.DataBaseGM FreshGame()
		{
			return SavedGame(Directory.CreateTempSubdirectory("musicnote").FullName);
		}

		// what the game asks for a hint (MusicNote.costX); the methods read only the game's dbGM
		static int Asked(Core.DataBaseGM db, string cost)
		{
			// No constructor runs, so dbGM, set next, is the only field with a value; the costX
			// method is called with no arguments and its result unboxed to int.
			object game = RuntimeHelpers.GetUninitializedObject(typeof(global::MusicNote.MusicNote));
			typeof(global::MusicNote.MusicNote).GetField("dbGM", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, db);
			return (int)typeof(global::MusicNote.MusicNote).GetMethod(cost).Invoke(game, null);
		}

		[Theory]
		[InlineData("Get50x50", "cost50x50", 50, 70)]
		[InlineData("GetPhoto", "costPhoto", 100, 140)]
		[InlineData("GetSkip", "costSkip", 500, 700)]
		public void PaidHint_TakesWhatItAsks_RaisesItsNextPrice_AndLosesTheNoHintBonus(string hint, string cost, int first, int second)
		{
			Core.DataBaseGM db = FreshGame();
			// 2000 covers both purchases of the dearest hint: 500 then 700 takes 1200, leaving
			// 800.
			db.Scores = 2000;
			_game game = new _game(db, db.Levels[0], 5, true);
			game.NewLevel();
			Assert.Equal(first, Asked(db, cost));
			typeof(_game).GetMethod(hint).Invoke(game, null);
			Assert.Equal(2000 - first, db.Scores);
			// A fresh slot starts with the bonus at 2f (see SavedProgress below), so buying any
			// hint drops it to 1f.
			Assert.Equal(1f, game.mLocalScores);
			Assert.Equal(second, Asked(db, cost));
			typeof(_game).GetMethod(hint).Invoke(game, null);
			Assert.Equal(2000 - first - second, db.Scores);
		}

		[Fact]
		public void RightAnswers_BringARaisedPriceBackDown()
		{
			Core.DataBaseGM db = FreshGame();
			_game game = new _game(db, db.Levels[0], 5, true);
			game.NewLevel();
			game.Get50x50();
			// After one 50x50 raises its price to 70, four right answers bring cost50x50 back to
			// 50.
			for (int i = 0; i < 4; i++)
			{
				game.NewLevel();
				game.RightAnswer();
			}
			Assert.Equal(50, Asked(db, "cost50x50"));
		}

		[Fact]
		public void FiveRightInARow_MakeTheNextHintFree_ThenPricesAreBack()
		{
			Core.DataBaseGM db = FreshGame();
			// A category with 20 tunes is used so that five right answers in a row fit without
			// ending the game.
			_game game = new _game(db, db.Categories[0], 20, false);
			for (int i = 0; i < 5; i++)
			{
				game.NewLevel();
				game.RightAnswer();
			}
			Assert.Equal(0, Asked(db, "costSkip"));
			int scores = db.Scores;
			game.GetSkip();
			Assert.Equal(scores, db.Scores);
			// Using the free skip resets the streak, so both this price and the 50x50 price are
			// back at their base values.
			Assert.Equal(500, Asked(db, "costSkip"));
			Assert.Equal(50, Asked(db, "cost50x50"));
		}

		[Fact]
		public void SavedProgress_IsReadBackByTheNextStart()
		{
			string home = Directory.CreateTempSubdirectory("musicnote").FullName;
			Core.DataBaseGM db = SavedGame(home);
			db.Scores = 1234;
			db.LevelPlayer = 1;
			db.TotalRightAnswers = 17;
			db.hlp_Slot = true;
			category slot = db.Levels[2];
			slot.RightAnswers = 3;
			slot.Lifes = 1;
			slot.LocalScores = 50;
			slot.mLocalScores = 1f;
			slot.LastSong = 7;
			// The slot is copied out, changed and assigned back into Levels. SaveCategoryParam(2)
			// then stores it before SaveGame writes the rest.
			db.Levels[2] = slot;
			db.SaveCategoryParam(2);
			db.SaveGame();

			Core.DataBaseGM next = SavedGame(home);
			Assert.Equal((1234, 1, 17, true), (next.Scores, next.LevelPlayer, next.TotalRightAnswers, next.hlp_Slot));
			category back = next.Levels[2];
			Assert.Equal((3, 1, 50, 1f, 7), (back.RightAnswers, back.Lifes, back.LocalScores, back.mLocalScores, back.LastSong));
			// a slot never played starts as on the first day: no tunes, two lives, the no-hint bonus x2
			category other = next.Levels[1];
			Assert.Equal((0, 2, 2f, -1), (other.RightAnswers, other.Lifes, other.mLocalScores, other.LastSong));
		}

		// tunes answered right, then wrong, are counted as known (gKnows) as the next start counts them from the saved lists
		[Fact]
		public void AnsweredTunes_AreRecordedAsKnown_AsTheNextStartReadsThemBack()
		{
			string home = Directory.CreateTempSubdirectory("musicnote").FullName;
			Core.DataBaseGM db = SavedGame(home);
			db.SaveGame();  // as the game does before each tune
			foreach (bool right in new[] { true, false })
			{
				_game game = new _game(db, db.Levels[0], 5, true);
				for (int i = 0; i < 5; i++)
				{
					game.NewLevel();
					if (right)
						game.RightAnswer();
					else
						game.WrongAnswer();
				}
				Core.DataBaseGM next = SavedGame(home);
				// Slot 0 has five tunes, so the wrong-answer round asks the same five again. Their
				// records are replaced, not added to: right drops from 5 to 0 and all stays 5.
				Assert.Equal((right ? 5 : 0, 5), (db.gKnows.Values.Sum(k => k.right), db.gKnows.Values.Sum(k => k.all)));
				Assert.Equal((right ? 5 : 0, 5), (next.gKnows.Values.Sum(k => k.right), next.gKnows.Values.Sum(k => k.all)));
			}
		}

		[Fact]
		public void LoadAllBin_NamesStartingWithADigitAreSlots_TheRestCategories()
		{
			Core.DataBaseGM db = FreshGame();
			Assert.Equal(new[] { "First Steps", "Radio Hits", "Mixed Bag", "Old and New", "Deep Cuts", "Second Listen", "After Dark", "Grand Finale" },
				db.Levels.Select(l => l.name));
			// The first four slots cost 0 and the last four cost 1. MaxLevel starts at 1.
			Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1 }, db.Levels.Select(l => l.cost));
			Assert.Equal(new[] { "Guitars and Strings", "Beats and Bass", "Late Night", "Sunday Morning", "Menu Themes" },
				db.Categories.Select(c => c.name));
			Assert.Equal(1, db.MaxLevel);
		}
	}
}
