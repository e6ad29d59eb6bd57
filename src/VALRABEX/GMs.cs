/*
 * Runs one session of a song-guessing quiz over a category. It picks a question song, builds three
 * wrong answers from similar songs, and tracks lives, the right-answer streak, scores and hint
 * costs. The expected order is: a constructor or ChangeCategory, then NewLevel, then one of
 * RightAnswer, WrongAnswer or GetSkip, with Get50x50 or GetPhoto allowed in between. State is
 * shared with DataBaseGM through its LastQSongs and LastQWrongSongs lists, its score and cost
 * multipliers, and its Levels and Categories lists. ApplyCurCatParams writes CurCategory back into
 * whichever of those two lists IndCurCategory points at.
 */
using System;
using VALRABEX.Graphics;
using Core;
using Decoder = System.Text.Decoder;
using ArcManager;
using Android.Content;
using Android.Views;

namespace VALRABEX
{
	// парамтеры определяющие игру.
	public class _game
	{
		public const string currentPath = ".\\";			// тек. директивия
		public const string pathToPics = ".\\pic\\";	// тек. директивия
		public const string pathToMids = ".\\mus\\";	// тек. директивия

		public const string iniFN = "db.ini";			// имя ini-файла
        /// <summary>
        /// Lives left. WrongAnswer decrements it, the restore branches copy it from the category,
        /// and ClearCategory and ChangeCategory reset it to 2.
        /// </summary>
        public int Lifes = 2;
        public int CountSongs = 5;
        /// <summary>
        /// Questions still to play in this pass. NewLevel and JubileeLevel decrement it,
        /// WrongAnswer gives one back, and ResetSongPlayed refills it from CountSongs.
        /// </summary>
        public int Songs = 5; // дополнительная инф.
		
									// данные о текущей категории
		bool miniCat;				// мини/обычная
		DataBaseGM dbGM;
		public category CurCategory;	// сама категория
        /// <summary>
        /// Holds a signed slot. A value of 0 or more is an index into dbGM.Levels, and a negative
        /// value n stands for dbGM.Categories[-n - 1].
        /// </summary>
        public int IndCurCategory;
		System.Random rnd;

        //доп. инфа

        // что сейчас как на картинке
        public bool GotPhoto;
        public bool Got50x50;		

		// популярность последней выбранной песни
        float LastPopul;

        //очки
        public int LocalScores;

        // количество вопросов отвеченных без ошибок
        private int RightAnswers;

        /// <summary>
        /// Counts right answers and skips in the current slot. Unlike the streak counter, it is
        /// only reset by ChangeCategory when a finished category is restarted.
        /// </summary>
        public int RightAnswersInSlot;
        public System.Collections.Generic.List<int> quests = new System.Collections.Generic.List<int>(); //список вопросов
        private int cntAnswers = 4;

        /// <summary>
        /// Index of the current question song into dbGM.Songs, or -1 before the first NewLevel.
        /// </summary>
        int Question = -1;
        bool QuestionAddedToLastQ; // NewLevel внёс вопрос в LastQSongs до ответа
        System.Collections.Generic.List<int> answers = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Sizes of the rolling windows kept in LastSongs and LastArtists. The oldest entry is
        /// dropped once a window grows past its limit.
        /// </summary>
        int LimitSongs = 5;
        int LimitArtists = 4;
        System.Collections.Generic.List<int> LastSongs = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> LastArtists = new System.Collections.Generic.List<int>();


        //бонус
        public float mLocalScores = 2f;


        /// <summary>
        /// Builds a game with no category. Every song index is made a candidate question, and
        /// ChangeInd is not called.
        /// </summary>
        public _game(DataBaseGM DBGM)
        {
			dbGM = DBGM;
            // Millisecond is 0 to 999, so only a thousand distinct seeds are possible.
            rnd = new System.Random(DateTime.Now.Millisecond);
            CurCategory.name = "";

			// IndexOf returns the first matching position, so two songs that compare equal both
			// add the same index.
			foreach (var i in dbGM.Songs) {
				quests.Add(dbGM.Songs.IndexOf(i));
			}

            LastPopul = 5;// высокое начальное значение
            LocalScores = 0;
            mLocalScores = 2f;
        }//конструктор 1
        public _game(DataBaseGM DBGM, category Category)
        {
            dbGM = DBGM;
            rnd = new System.Random(DateTime.Now.Millisecond);
            CurCategory = Category;
            CountSongs = 5;
			Songs = CountSongs;
			MakeQuestsList();


            LastPopul = 6;// высокое начальное значение
            LocalScores = 0;
            mLocalScores = 2f;
        }//конструктор 2
        /// <summary>
        /// Sets IndCurCategory from where CurCategory is found. For example, Categories position 2
        /// gives -3, and Levels position 2 gives 2. If it is found in neither list, the old value
        /// is kept.
        /// </summary>
        void ChangeInd()
        {
			if (dbGM.Categories.Contains(CurCategory))
			{
				IndCurCategory = -dbGM.Categories.IndexOf(CurCategory) - 1;
				return;
			}

			if (dbGM.Levels.Contains(CurCategory))
			{
				IndCurCategory = dbGM.Levels.IndexOf(CurCategory);
			}
        }
		/// <summary>
		/// Either restores saved progress for an unfinished category or starts it fresh. Both paths
		/// rebuild the question pool.
		/// </summary>
		public _game(DataBaseGM DBGM, category Category, int songsCnt, bool MiniCat)
        {
			Songs = songsCnt;
			CountSongs = songsCnt;

			dbGM = DBGM;
            rnd = new System.Random(DateTime.Now.Millisecond);
            miniCat = MiniCat;
            LastPopul = 6;				// высокое начальное значение

            //восстанавливаем, если уже приходилось ранее проходить эту категорию
			if (Category.RightAnswers < CountSongs)
            {
                // Restore branch for a category with fewer right answers than songsCnt. For
                // example, songsCnt 5 with 3 saved right answers leaves Songs = 2.
                RightAnswersInSlot = Category.RightAnswers;
                RightAnswers = Category.RightAnswers;
                Lifes = Category.Lifes;
                LocalScores = Category.LocalScores;
                mLocalScores = Category.mLocalScores;
                CurCategory = Category;
				ChangeInd();
				CountSongs = songsCnt;
				Songs = CountSongs - RightAnswers;
                MakeQuestsList();
            }
            else
            {

                // Fresh branch for a finished or unplayed category. Lifes and the streak keep
                // their field values, and scores are reset.
                CurCategory = Category;
				ChangeInd();
				CountSongs = songsCnt;
				Songs = CountSongs;
				MakeQuestsList();
                LocalScores = 0;
                mLocalScores = 2f;
            }
        }//кункция 3
		public void ResetSongPlayed()
		{
			Songs = CountSongs;
		}
		/// <summary>
		/// Like the restore and fresh branches of the third constructor, but it compares against
		/// the current CountSongs. The fresh branch here also resets lives and both right-answer
		/// counters.
		/// </summary>
		public void ChangeCategory(category Category)
		{
			if (Category.RightAnswers < CountSongs)
			{
                RightAnswersInSlot = Category.RightAnswers;
				RightAnswers = Category.RightAnswers;
				Lifes = Category.Lifes;
				LocalScores = Category.LocalScores;
				mLocalScores = Category.mLocalScores;
				CurCategory = Category;
				ChangeInd();
				Songs = CountSongs - RightAnswers;
				MakeQuestsList();
			}
			else
			{
                RightAnswersInSlot = 0;
				RightAnswers = 0;
				Lifes = 2;
				LocalScores = 0;
				mLocalScores = 2f;
				CurCategory = Category;
				ChangeInd();
				Songs = CountSongs;
				MakeQuestsList();
			}
		}
		/// <summary>
		/// Zeroes the category's right answers, lives and scores, then saves them through
		/// ApplyCurCatParams.
		/// </summary>
		public void ClearCategory()
		{
			CurCategory.RightAnswers = 0;


			Lifes = 2;
			LocalScores = 0;
			mLocalScores = 2f;
			ApplyCurCatParams();
		}
        /// <summary>
        /// Starts from all the category's songs and drops recently asked ones, newest first.
        /// </summary>
        public void MakeQuestsList()
        {
            quests.Clear();
            quests.AddRange(CurCategory.Songs);
			// The loop stops as soon as the pool is no larger than CountSongs, so a pool that
			// starts bigger never ends below CountSongs. For example, with 8 songs, CountSongs 5
			// and three category songs at the end of LastQSongs, those three are removed and 5
			// remain. Songs that are not in the pool remove nothing.
			for (int i = dbGM.LastQSongs.Count - 1; i >= 0; i--)
            {
                if (quests.Count <= CountSongs)
                    break;
                quests.Remove(dbGM.LastQSongs[i]);
            }
        }// Создает минимальный набор вопросов из категории
        public static int Different(int A, int B)
        {
            return System.Math.Abs(A - B);
        }//Модуль разницы двух чисел
        /// <summary>
        /// Gathers wrong-answer candidates from the whole song base in three passes. The first pass
        /// takes the given genre with a year gap under 5. The second takes the question's genre
        /// with the same artist gender. The third takes the question's genre with a year gap of up
        /// to 5. Every pass excludes the question's artist and the current Question.
        /// </summary>
        System.Collections.Generic.List<int> MakeListAnswers(int SongInd, int genre)
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            //Сравнение будет по жанру и году
            int Year = dbGM.Songs[SongInd].year;

			int Dif = 5; //большая разница в годах (допустимая)

			int artist_gender = dbGM.Artists[dbGM.Songs[SongInd].artist].gender;



            for (int i = 0; i < dbGM.Songs.Count; i++)
            {
				if (dbGM.Songs[i].artist != dbGM.Songs[SongInd].artist && dbGM.Songs[i].genre == genre && i != Question && Different(dbGM.Songs[SongInd].year, dbGM.Songs[i].year) < Dif)
					list.Add(i);
            }

            //если совпадений в песнях мало, то поск продолжается по автору (пол && жанр)
			for (int i = 0; i < dbGM.Songs.Count; i++)
            {
				if (dbGM.Songs[i].artist != dbGM.Songs[SongInd].artist && dbGM.Artists[dbGM.Songs[i].artist].gender == artist_gender && i != Question && dbGM.Songs[i].genre == dbGM.Songs [SongInd].genre && !list.Contains(i))
                {
                    list.Add(i);
                }
            }
            //по жанру и пересекающемуся году
			for (int i = 0; i < dbGM.Songs.Count; i++)
            {
				if (dbGM.Songs[i].artist != dbGM.Songs[SongInd].artist && Different(dbGM.Songs[i].year, Year) <= Dif && i != Question && dbGM.Songs[i].genre == dbGM.Songs [SongInd].genre && !list.Contains(i))
                {
                    list.Add(i);
                }

            }

            // A nonzero category gender keeps only artists whose gender equals CurCategory.gender
            // - 1. The index steps back after each removal so no entry is skipped.
            if (CurCategory.gender != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
					if (dbGM.Artists[dbGM.Songs[list[i]].artist].gender != CurCategory.gender - 1)
                    {
                        list.RemoveAt(i--);
                    }
                }
            }

            // Drops songs offered as wrong answers in recent levels.
            for (int i = 0; i < LastSongs.Count; i++)
            {
                int index = list.IndexOf(LastSongs[i]);
                if (index != -1)
                {
                    list.RemoveAt(index);
                }
            }
            return list;
        }//Выдает неповторяющийся список Ответов
        /// <summary>
        /// Runs the same three passes, but only over the category's songs. It is the version
        /// NewLevel uses.
        /// </summary>
        System.Collections.Generic.List<int> MakeListAnswers2(int SongInd, int genre)
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            int index;

            //Сравнение будет по жанру и году
            int Year = dbGM.Songs[SongInd].year;

            int Dif = 5; //большая разница в годах (допустимая)

			int artist_gender = dbGM.Artists[dbGM.Songs[SongInd].artist].gender;

            for (int i = 0; i < CurCategory.Songs.Length; i++)
            {
                int s = CurCategory.Songs[i];
				if (dbGM.Songs[s].artist != dbGM.Songs[SongInd].artist && dbGM.Songs[s].genre == genre && s != Question &&
					Different(dbGM.Songs[SongInd].year, dbGM.Songs[s].year) < Dif)
                    list.Add(s);
            }

            //если совпадений в песнях мало, то поск продолжается по автору (пол && жанр)
            for (int i = 0; i < CurCategory.Songs.Length; i++)
            {
                int s = CurCategory.Songs[i];
				if (dbGM.Songs[s].artist != dbGM.Songs[SongInd].artist && dbGM.Artists[dbGM.Songs[s].artist].gender == artist_gender && s != Question &&
					dbGM.Songs[s].genre == dbGM.Songs[SongInd].genre && !list.Contains(s))
                    list.Add(s);
            }
            //по жанру и пересекающемуся году
            for (int i = 0; i < CurCategory.Songs.Length; i++)
            {
                int s = CurCategory.Songs[i];
				if (dbGM.Songs[s].artist != dbGM.Songs[SongInd].artist && Different(dbGM.Songs[s].year, Year) <= Dif && s != Question &&
					dbGM.Songs[s].genre == dbGM.Songs[SongInd].genre && !list.Contains(s))
                    list.Add(s);
            }

            index = list.IndexOf(SongInd);
            if (index != -1)
                list.RemoveAt(index);

            // Three wrong answers are needed. With fewer than three candidates, the whole category
            // is used instead, and the question is removed again.
            if (list.Count < 3)
            {            
                list.Clear();
                list.AddRange(CurCategory.Songs);
            }

            index = list.IndexOf(SongInd);
            if (index != -1)
                list.RemoveAt(index);

            return list;
		}//Выдает неповторяющийся список Ответов для минимального набора из категории
		/// <summary>
		/// Special level where the question is a fixed song index and all four answers are that
		/// same song. It zeroes mHints, which makes the next hint charge nothing, and clears the
		/// pending LastSong.
		/// </summary>
		_level JubileeLevel()
		{
			_level level;
			int Q = 58;
			level.Question = Q;
			level.Answers = new System.Collections.Generic.List<int>();
			for (int i = 0; i < 4; i++)
				level.Answers.Add(Q);
			dbGM.mHints = 0;
			Songs--;
            CurCategory.LastSong = -1;
			return level;
		}

		public _level NewLevel()
		{
			
			GotPhoto = false;
			Got50x50 = false;
			// Reaching 99 or 999 total right answers replaces the normal level.
			if (dbGM.TotalRightAnswers == 99 || dbGM.TotalRightAnswers == 999)
				return JubileeLevel();

			_level level;
			level.Question = -1;
			level.Answers = new System.Collections.Generic.List<int>();

            // A drained pool is rebuilt before sampling.
            if (quests.Count == 0)
                MakeQuestsList();
            answers.Clear();

            int tries = 0;
            int qi = 0;
            qi = rnd.Next(quests.Count);
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            // Makes min(25, quests.Count) random draws of pool positions. A draw is kept when the
            // song's popularity is at most LastPopul and its artist is not in LastArtists; the
            // artist test is skipped in mini categories. The same position can be kept more than
            // once.
            do
            {
                qi = rnd.Next(quests.Count);
				if (dbGM.Songs[quests[qi]].popul <= LastPopul && (LastArtists.IndexOf(dbGM.Songs[quests[qi]].artist) == -1 || miniCat))
                    list.Add(qi);
                tries++;
            } while (tries < 25 && tries < quests.Count);

            // Picks the kept song with the highest popularity, and the earliest one on ties. If
            // nothing was kept, a random position is used.
            if (list.Count > 0)
            {
                qi = list[0];
                for (int i = 0; i < list.Count; i++)
					if (dbGM.Songs[quests[list[i]]].popul > dbGM.Songs[quests[qi]].popul)
                        qi = list[i];
            }
            else
                qi = rnd.Next(quests.Count);

            // A LastSong still set from an unanswered level is asked again instead of the new
            // pick. Saving it here lets it survive a restart.
            if (CurCategory.LastSong != -1)
                Question = CurCategory.LastSong;
            else
			    Question = quests[qi];
            CurCategory.LastSong = Question;
            ApplyCurCatParams();

            // A new question is appended and the oldest entry is dropped past LimitQSongs. A
            // question already in the list is moved to the end. AddLastSongsRoW later relies on
            // QuestionAddedToLastQ to undo the append.
            QuestionAddedToLastQ = dbGM.LastQSongs.IndexOf(Question) == -1;
            if (QuestionAddedToLastQ)
            {
                dbGM.LastQSongs.Add(Question);
				if (dbGM.LastQSongs.Count > dbGM.LimitQSongs)
                    dbGM.LastQSongs.RemoveAt(0);
            }
            else
            {
                dbGM.LastQSongs.Remove(Question);
                dbGM.LastQSongs.Add(Question);
            }

			
            LastPopul = dbGM.Songs[Question].popul;

			// Removes by value, not by the sampled position, so a resumed LastSong is also taken
			// out of the pool.
			quests.Remove(Question);


            int Genre = dbGM.Songs[Question].genre;
            if (CurCategory.name != "")
            {
                Genre = dbGM.Songs[Question].genre;
            }
            System.Collections.Generic.List<int> ListSongsForAnswers = MakeListAnswers2(Question, Genre);

            System.Collections.Generic.List<int> artists = new System.Collections.Generic.List<int>();

            // Picks cntAnswers - 1, that is three, wrong answers.
            for (int i = 0; i < cntAnswers - 1; i++)
            {
                int tempInd = -1;
                bool test = false;
                int cnt = 0;
                do
                {
                    test = false;
                    tempInd = rnd.Next(ListSongsForAnswers.Count);
                    if (artists.Contains(dbGM.Songs[ListSongsForAnswers[tempInd]].artist))
                        test = true;

					// Rejects a song whose position in LastQSongs is greater than Count - 5. For
					// example, with 10 entries, positions 6 to 9 are rejected.
					if (dbGM.LastQSongs.IndexOf(ListSongsForAnswers[tempInd]) > dbGM.LastQSongs.Count - 5)
                        test = true;
                    if (LastArtists.Contains(dbGM.Songs[ListSongsForAnswers[tempInd]].artist))
                        test = true;

                    // On the 11th try the current pick is accepted even if it failed a test, so
                    // the loop always ends.
                    cnt++;
                    if (cnt > 10)
                        test = false;

                } while (test);

                answers.Add(ListSongsForAnswers[tempInd]);
                artists.Add(dbGM.Songs[ListSongsForAnswers[tempInd]].artist);
                LastSongs.Add(ListSongsForAnswers[tempInd]);
                if (LastSongs.Count > LimitSongs)
                {
                    LastSongs.RemoveAt(0);
                }

                LastArtists.Add(dbGM.Songs[ListSongsForAnswers[tempInd]].artist);
                if (LastArtists.Count > LimitArtists)
                {
                    LastArtists.RemoveAt(0);
                }
                // Removing the pick keeps the three wrong answers distinct.
                ListSongsForAnswers.RemoveAt(tempInd);
            }

            // Puts the right answer at a random position from 0 to 3.
            answers.Insert(rnd.Next(4), Question);


            level.Question = Question;
            // The returned list is the answers field itself. The next NewLevel clears it, so
            // callers must use it before then.
            level.Answers = answers;
            Songs--;
            return level;
		}//Создает новый уровень 
        /// <summary>
        /// Updates the right and wrong history for Question. InLastQ and InLastWQ reflect the lists
        /// as they were before this level. If the song is in neither, it is recorded as seen. A
        /// right answer moves it into LastQSongs and a wrong one into LastQWrongSongs, saving each
        /// time, and the right-answer knowledge set is updated to match.
        /// </summary>
        void AddLastSongsRoW(bool RoW)
        {
			// Undoes the append made by NewLevel, so InLastQ shows whether the song had been
			// answered right earlier.
			if (QuestionAddedToLastQ)
				dbGM.LastQSongs.Remove(Question); // вопроса не было в списке до NewLevel
			int InLastQ = dbGM.LastQSongs.IndexOf(Question);
			int InLastWQ = dbGM.LastQWrongSongs.IndexOf(Question);
			
			if (InLastQ == -1 && InLastWQ == -1)
				dbGM.AddGSongToGKnows(Question);

			if (RoW && InLastQ == -1)
			{
				dbGM.LastQSongs.Add(Question);
				if (InLastWQ != -1) dbGM.LastQWrongSongs.Remove(Question);
				dbGM.SaveRoW();
			}
			if (!RoW && InLastWQ == -1)
			{
				dbGM.LastQWrongSongs.Add(Question);
				if (InLastQ != -1) dbGM.LastQSongs.Remove(Question);
				dbGM.SaveRoW();
			}
			
			if (RoW && InLastQ == -1)
            {
				dbGM.AddSongToRightGKnows(Question);
			} 
			if (!RoW && InLastQ != -1) {
				dbGM.RemSongFromRightGKnows(Question);
            }
           
        }
        /// <summary>
        /// Counts a right answer, scores it and saves. It returns the streak including this answer,
        /// read before the reset at 5.
        /// </summary>
        public int RightAnswer()
        {

            RightAnswersInSlot++;
            CurCategory.RightAnswers++;
			CurCategory.LastSong = -1;
            RightAnswers++;

			dbGM.TotalRightAnswers++;

            var inRow = RightAnswers;
            // Only the third answer in a row triples the score multiplier. Every other answer uses
            // 1.
            if (RightAnswers == 3) dbGM.mScore = RightAnswers;
			else dbGM.mScore = 1f;
					// The fifth answer in a row resets the streak, makes the next hint free and
					// returns all hint cost multipliers to 1.
					if (RightAnswers == 5)
            {
                dbGM.mHints = 0;
                dbGM.mPhotoCost = dbGM.m50x50Cost = dbGM.mSkipCost = 1;
                RightAnswers = 0;
            }
            // The score is SongScore times mScore, truncated to int.
            dbGM.Scores += (int)(DataBaseGM.SongScore * dbGM.mScore);
            LocalScores += (int)(DataBaseGM.SongScore * dbGM.mScore);
            LastPopul--;
            if (LastPopul < 1)
                LastPopul = 1;


            // Each right answer lowers any hint cost multiplier above 1 by minHint, but not below
            // 1.
            if (dbGM.m50x50Cost > 1) dbGM.m50x50Cost = System.Math.Max(1, dbGM.m50x50Cost - DataBaseGM.minHint);
            if (dbGM.mPhotoCost > 1) dbGM.mPhotoCost = System.Math.Max(1, dbGM.mPhotoCost - DataBaseGM.minHint);
            if (dbGM.mSkipCost > 1) dbGM.mSkipCost = System.Math.Max(1, dbGM.mSkipCost - DataBaseGM.minHint);

            ApplyCurCatParams();
            AddLastSongsRoW(true);
			return inRow;
		}

        /// <summary>
        /// Copies the game's lives and scores into CurCategory, stores it in the slot decoded from
        /// IndCurCategory, and saves that slot.
        /// </summary>
        void ApplyCurCatParams()
        {
            CurCategory.Lifes = Lifes;
            CurCategory.LocalScores = LocalScores;
            CurCategory.mLocalScores = mLocalScores;

			if (IndCurCategory >= 0)
            {
				dbGM.Levels[IndCurCategory] = CurCategory;
            }
            else
            {
				dbGM.Categories[-IndCurCategory - 1] = CurCategory;                
            }
            
            dbGM.SaveCategoryParam(IndCurCategory);
            
        }//сохоранение состояния категории

        /// <summary>
        /// Records the miss, resets the popularity ceiling to 5, takes a life, breaks the streak
        /// and saves.
        /// </summary>
        public void WrongAnswer()
        {
			// сложность последней выбранной песни => минимальная
			AddLastSongsRoW(false);
            LastPopul = 5;

			// -1 жизнь, RightAnswers = 0
			Lifes--;
			// Gives back the question that NewLevel counted, so the remaining count is unchanged.
			Songs++;
			RightAnswers = 0;

			dbGM.mScore = 1;
            CurCategory.LastSong = -1;

            ApplyCurCatParams();
		}
        /// <summary>
        /// Charges for the 50/50 hint. While mHints is 0 the charge is zero, and the method then
        /// sets mHints to 1 so later hints are charged.
        /// </summary>
        public void Get50x50()
        {
            Got50x50 = true;
            dbGM.Scores += (int)(DataBaseGM._50x50Cost * dbGM.m50x50Cost * dbGM.mHints);
            // From the second charged use on, the multiplier grows by plsHint, after first being
            // raised to 1 if it was below 1.
            if (dbGM.mHints == 1)
            {
                if (dbGM.m50x50Cost < 1)
                    dbGM.m50x50Cost = 1;
                else
                    dbGM.m50x50Cost *= DataBaseGM.plsHint;
            }


            LastPopul++;
            if (LastPopul > 5)
                LastPopul = 5;

            // обнуление балла
			mLocalScores = 1;
			RightAnswers = 0;
            dbGM.mHints = 1;
        }
        /// <summary>
        /// Same charging and escalation as Get50x50, applied to the photo hint.
        /// </summary>
        public void GetPhoto()
        {
            GotPhoto = true;

			//абы как работающая эмуляция уменьшения очков на 100
			dbGM.Scores += (int)(DataBaseGM.PhotoCost * dbGM.mPhotoCost * dbGM.mHints);
            if (dbGM.mHints == 1)
            {
                if (dbGM.mPhotoCost < 1)
                    dbGM.mPhotoCost = 1;
                else
                    dbGM.mPhotoCost *= DataBaseGM.plsHint;
            }

            LastPopul++;
            if (LastPopul > 5)
                LastPopul = 5;


            // обнуление балла
			RightAnswers = 0;
			mLocalScores = 1;
            dbGM.mHints = 1;
        }
        /// <summary>
        /// Charges for a skip the same way and counts the question as done in the slot and the
        /// category. Songs, the total right answers and the right/wrong history are left unchanged.
        /// </summary>
        public void GetSkip()
        {
            dbGM.Scores += (int)(DataBaseGM.SkipCost * dbGM.mSkipCost * dbGM.mHints);
            if (dbGM.mHints == 1)
            {
                if (dbGM.mSkipCost < 1)
                    dbGM.mSkipCost = 1;
                else
                    dbGM.mSkipCost *= DataBaseGM.plsHint;
            }


            RightAnswersInSlot++;
            CurCategory.RightAnswers++;
            CurCategory.LastSong = -1;

            LastPopul = 5;
			mLocalScores = 1;
			RightAnswers = 0;
            dbGM.mHints = 1;

			ApplyCurCatParams();
        }
    }//класс игра
}
