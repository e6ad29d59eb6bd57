using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// The rules of a slot or category game (VALRABEX._game) over the shipped db.dat: answers, scoring, lives, progress.
	public class GameRulesTests
	{
		readonly Core.DataBaseGM db;

		public GameRulesTests()
		{
			// A fresh HOME for each test instance, so nothing one test saves is read by another.
			Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("musicnote").FullName);
			db = new Core.DataBaseGM(new Core.ContentManager(new MainActivity()));
			db.LoadAllBin("");
		}

		[Fact]
		public void RightAnswers_ScoreTen_ThirtyForTheThirdInARow_AndTheRowStartsAgainAfterFive()
		{
			_game game = new _game(db, db.Categories[0], 20, false);
			List<string> got = new List<string>();
			for (int i = 0; i < 8; i++)
			{
				game.NewLevel();
				int before = db.Scores;
				got.Add(game.RightAnswer() + ":" + (db.Scores - before));
			}
			// The third right answer in a row scores 30, and after the fifth the row starts at 1
			// again: 10+10+30+10+10+10+10+30 = 120.
			Assert.Equal(new[] { "1:10", "2:10", "3:30", "4:10", "5:10", "1:10", "2:10", "3:30" }, got);
			Assert.Equal(120, game.LocalScores);
			Assert.Equal(8, game.RightAnswersInSlot);
			Assert.Equal(8, db.Categories[0].RightAnswers);
		}

		[Fact]
		public void WrongAnswer_CostsALife_AsksOneTuneMore_AndBreaksTheRow()
		{
			// A slot of 5 tunes with two lives, so one wrong answer leaves 1.
			_game game = new _game(db, db.Levels[0], 5, true);
			game.NewLevel();
			game.RightAnswer();
			game.NewLevel();
			game.RightAnswer();
			game.NewLevel();
			game.WrongAnswer();
			Assert.Equal(1, game.Lifes);
			Assert.Equal(1, db.Levels[0].Lifes);
			// That is 5 minus the 2 answered right; the wrongly answered tune is not counted off.
			Assert.Equal(3, game.Songs);
			game.NewLevel();
			int before = db.Scores;
			// After a wrong answer the row starts again at 1 and scores 10.
			Assert.Equal(1, game.RightAnswer());
			Assert.Equal(10, db.Scores - before);
			game.NewLevel();
			game.WrongAnswer();
			Assert.Equal(0, game.Lifes);
		}

		[Fact]
		public void NewLevel_AsksASongOfTheCategory_AmongFourAnswersByFourArtists()
		{
			foreach (category c in db.Levels.Concat(db.Categories).ToList())
			{
				// Categories of 5 songs or fewer are played as slots of 5.
				_game game = new _game(db, c, c.Songs.Length > 5 ? 20 : 5, c.Songs.Length <= 5);
				db.TotalRightAnswers = 0;  // the 100th tune is a set one (JubileeLevel)
				for (int i = 0; i < 12; i++)
				{
					_level level = game.NewLevel();
					Assert.Contains(level.Question, c.Songs);
					Assert.Contains(level.Question, level.Answers);
					// The four answers come from four different artists.
					Assert.Equal(4, level.Answers.Select(s => db.Songs[s].artist).Distinct().Count());
					game.RightAnswer();
				}
			}
		}

		// in a category the first tune is the most popular one of those drawn (Sunday Morning: three of its eight have popularity 5)
		[Fact]
		public void NewLevel_InACategory_AsksAPopularTuneFirst()
		{
			int popular = 0;
			for (int seed = 0; seed < 20; seed++)
			{
				_game game = new _game(db, db.Categories[3], 20, false);
				// Seeds 0..19 in the private rnd make the draws repeatable. At least 18 of 20 must
				// be popular.
				typeof(_game).GetField("rnd", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, new Random(seed));
				if (db.Songs[game.NewLevel().Question].popul == 5)
					popular++;
			}
			Assert.True(popular >= 18, popular + " of 20");
		}

		// a slot played before goes on where it was left (both when opened and when "Next" leads to it); a finished one starts again
		[Theory]
		[InlineData(2, 1, 2, 1, 3)]
		[InlineData(5, 1, 0, 2, 5)]
		public void OpeningASlot_ResumesItsProgress_OrStartsAFinishedOneAgain(int right, int lifes, int inSlot, int lifesAfter, int songsLeft)
		{
			category c = db.Levels[1];
			c.RightAnswers = right;
			c.Lifes = lifes;
			db.Levels[1] = c;
			_game opened = new _game(db, db.Levels[1], 5, true);
			_game next = new _game(db, db.Levels[0], 5, true);
			next.ChangeCategory(db.Levels[1]);
			foreach (_game game in new[] { opened, next })
			{
				// With 5 right of 5 tunes the slot is finished, so it starts again: 0 right, 2
				// lives, 5 tunes.
				Assert.Equal(new[] { 1, inSlot, lifesAfter, songsLeft }, new[] { game.IndCurCategory, game.RightAnswersInSlot, game.Lifes, game.Songs });
			}
		}

		// a category left during a tune asks that tune again, and only it leaves the tunes still to ask
		[Fact]
		public void ReopeningACategory_AsksTheTuneItWasLeftOn_AndTakesOnlyThatOneOutOfTheQuestions()
		{
			foreach (int song in db.Categories[0].Songs)
			{
				category c = db.Categories[0];
				c.LastSong = song;
				db.Categories[0] = c;
				_game game = new _game(db, db.Categories[0], 20, false);
				Assert.Equal(song, game.NewLevel().Question);
				// quests holds the category's other songs in their order.
				Assert.Equal(db.Categories[0].Songs.Where(s => s != song), game.quests);
			}
		}

		[Fact]
		public void ClearCategory_PutsTheSlotBackToZero()
		{
			_game game = new _game(db, db.Levels[2], 5, true);
			game.NewLevel();
			game.RightAnswer();
			game.NewLevel();
			game.WrongAnswer();
			game.ClearCategory();
			Assert.Equal(new[] { 0, 2 }, new[] { db.Levels[2].RightAnswers, db.Levels[2].Lifes });
			_game again = new _game(db, db.Levels[2], 5, true);
			Assert.Equal(new[] { 0, 2, 5 }, new[] { again.RightAnswersInSlot, again.Lifes, again.Songs });
		}
	}
}
