/*
 * Holds the game's music catalogue and the player's progress. LoadAllBin or LoadAllBin2 parses
 * db.dat into genres, artists, songs and level or category records, updating percentLoaded as it
 * goes. It then calls LoadGame to lay saved progress from Android shared preferences over those
 * records, and sets LoadingDone. Songs point into Artists by index, categories point into Songs by
 * index, and gKnows counts answered songs per artist genre, rebuilt from the saved right and wrong
 * song lists. SaveGame, SaveRoW and SaveCategoryParam each write a separate slice of state through
 * the one preferences editor created in the constructor.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using System.IO;
using VALRABEX;
using Java.Util;

namespace Core
{
	/// <summary>
	/// Per-genre tally: right counts songs from LastQSongs and all counts songs from both answer
	/// lists. It is a value type, so every update must write the changed copy back into the
	/// dictionary.
	/// </summary>
	public struct GenresKnown {
		public int right;
		public int all;
	}

	public class DataBaseGM
	{
		/// <summary>
		/// Needs content.activity to be set, since the preferences come from it. LastClick starts
		/// one calendar day before now, and LoadGame replaces it with the saved time when a save
		/// exists.
		/// </summary>
		public DataBaseGM (ContentManager content)
		{ 
			Content = content;
			sharedPref = content.activity.GetPreferences (FileCreationMode.Private);
			// One editor is kept for the object's lifetime; each save method puts its values into
			// it and then commits.
			ispr = sharedPref.Edit ();
			var calendar = Java.Util.Calendar.Instance;
			calendar.Add (CalendarField.Date, -1);
			LastClick = calendar.Time;
		}

		/// <summary>
		/// Keyed by the artist's genre index, not by song.genre; filled with zero entries while
		/// songs load, then counted up in LoadGame.
		/// </summary>
		public Dictionary<int, GenresKnown> gKnows = new Dictionary<int, GenresKnown> ();
		/// <summary>
		/// Counts artists per genre index while loading; an artist genre outside 0..7 throws when
		/// it is used as an index here.
		/// </summary>
		public int [] BigGenres = new int[8];
		public bool hlp_Mis, hlp_Game5, hlp_Game20, hlp_Slot, hlp_Lev, hlp_5RA, hlp_ad, hlp_ad_today;
		public Java.Util.Date LastClick;

		private ContentManager Content;
		int Build = 1;
		/// <summary>
		/// Starting balance for a new player; LoadGame keeps it as the default when no Scores key
		/// is saved.
		/// </summary>
		public int Scores = 500; 
		public const int SongScore = 10; // Баллов за угаданную песню
		/// <summary>
		/// Hint and skip costs are negative, so adding them to Scores takes points away.
		/// </summary>
		public const int PhotoCost = -100; // Баллов за подсказку в виде картинки
		public const int _50x50Cost = -50; // Баллов за подсказку в виде оставления двух ответов
		public const int SkipCost = -500; // Баллов за пропуск вопроса
		public int TotalRightAnswers;
		public const float plsHint = 1.4f;
		public const float minHint = 0.1f;

		// Доступ к множителям уровней подсказок
		public float mScore = 1;
		public float mPhotoCost = 1;
		public float m50x50Cost = 1;
		public float mSkipCost = 1;
		public float mHints = 1;
		public int LevelPlayer;
		const string currentPath = "";
		const string pathToPics = "pic/";
		const string pathToMids = "mus/";
		const string iniFN = "db.ini";

		/// <summary>
		/// Replaced by half the song count once songs load, e.g. 501 songs gives 250 through
		/// integer division.
		/// </summary>
		public int LimitQSongs = 100;
		/// <summary>
		/// Song indices. LastQSongs feeds both counters of gKnows, LastQWrongSongs only the all
		/// counter; SaveRoW persists both, and LoadGame appends to them without clearing.
		/// </summary>
		public List<int> LastQSongs = new List<int>();
		public List<int> LastQWrongSongs = new List<int>();

		// Содержит все возможные варианты ответов 
		public List<VALRABEX.art> Artists = new List<VALRABEX.art>();

		// Хранит выбранные игроком жанры
		public List<string> Genres = new List<string>();

		// Список всех доступных песен по выбранным жанрам
		public List<VALRABEX.song> Songs = new List<VALRABEX.song>();

		// Список всех доступных категорий
		public List<VALRABEX.category> Categories = new List<VALRABEX.category>();

		// Список всех доступных уровней
		public List<VALRABEX.category> Levels = new List<VALRABEX.category>();

		/// <summary>
		/// Highest cost across every level and category read from the file.
		/// </summary>
		public int MaxLevel;

		public bool LoadingDone;
		public float percentLoaded;

		/// <summary>
		/// Reads db.dat from the app assets through ReaderBin, whose strings carry a one-byte
		/// length; this format leaves artist pictures and song file names empty. The four counts at
		/// the head fix how many records of each kind follow, in genre, artist, song, level order.
		/// The path argument is only passed on to LoadGame.
		/// </summary>
		public void LoadAllBin(string path)
		{
			for (int i = 0; i < 7; i++) {
				BigGenres [i] = 0;
			}
			ReaderBin rb = ReaderBin.FromAsset (Content, "db.dat");
			int cntGenres = rb.ReadInt32();
			int cntArtists = rb.ReadInt32();
			int cntSongs = rb.ReadInt32();
			int cntLevels = rb.ReadInt32();

			// Progress denominator: with 10 genres, 100 artists, 500 songs and 20 levels, all is
			// 630, and percentLoaded reaches 1 after the last level.
			int all = cntGenres + cntArtists + cntSongs + cntLevels;
			int cur = 0;
			for (int i = 0; i < cntGenres; ++i)
			{
				string name = rb.ReadString();
				Genres.Add(name);
				cur++;
				percentLoaded = (float)cur / all;
			}

			for (int i = 0; i < cntArtists; ++i)
			{
				art ar;
				ar.name = rb.ReadString();
				ar.gender = rb.ReadInt32();
				ar.genre = rb.ReadInt32();
				ar.pic = "";
				BigGenres [ar.genre]++;
				Artists.Add(ar);
				cur++;
				percentLoaded = (float)cur / all;
			}

			for (int i = 0; i < cntSongs; ++i)
			{
				song s;
				s.name = rb.ReadString();
				s.genre = rb.ReadInt32();
				s.artist = rb.ReadInt32();
				s.year = rb.ReadInt32();
				s.popul = (float)rb.ReadDouble();
				s.fnMid = "";
				Songs.Add(s);
				// Looks up the song's artist, so artists must already be in the list, which the
				// read order provides.
				InitSongToGKnows (i);
				cur++;
				percentLoaded = (float)cur / all;
			}

			LimitQSongs = Songs.Count / 2;
			for (int i = 0; i < cntLevels; ++i)
			{
				category cat;
				cat.name = rb.ReadString();
				cat.text = rb.ReadString();
				cat.cost = rb.ReadInt32();
				MaxLevel = Math.Max (MaxLevel, cat.cost);
				cat.gender = rb.ReadInt32();
				cat.lang = rb.ReadInt32();
				int cntCatSongs = rb.ReadInt32();
				cat.Songs = new int[cntCatSongs];
				for (int j = 0; j < cntCatSongs; ++j)
				{
					cat.Songs[j] = rb.ReadInt32();
				}

				cat.RightAnswers = 0;
				// Fresh progress for each record; LoadGame may overwrite these values for levels.
				cat.Lifes = 2;
				cat.LocalScores = 0;
				cat.mLocalScores = 2.0f;
				cat.LastSong = -1;

				// A name starting with a digit marks a level, and the prefix up to the first space
				// is cut, so "3 Rock" becomes "Rock". With no space, IndexOf gives -1 and the
				// whole name stays. The name must be non-empty, or indexing [0] throws.
				if ((cat.name [0] >= '0' && cat.name [0] <= '9')) {
					cat.name = cat.name.Substring (cat.name.IndexOf (' ') + 1);
					Levels.Add(cat);
				} else
				{
					Categories.Add (cat);
				}
				cur++;
				percentLoaded = (float)cur / all;
			}
				
			// Saved progress is applied only after Levels is filled, because LoadGame indexes
			// Levels by position.
			LoadGame(path);
			LoadingDone = true;
		}

		/// <summary>
		/// Same flow as LoadAllBin, but it reads through System.IO.BinaryReader, whose strings use
		/// its own variable-length prefix. This file also carries artist pictures and song file
		/// names. Records whose name starts with '!' go into neither list and are dropped, though
		/// they still count toward progress.
		/// </summary>
		public void LoadAllBin2(string path)
		{
			for (int i = 0; i < 7; i++) {
				BigGenres [i] = 0;
			}
			BinaryReader br = new BinaryReader (Content.GetStream ("db.dat"));
			int cntGenres = br.ReadInt32();
			int cntArtists = br.ReadInt32();
			int cntSongs = br.ReadInt32();
			int cntLevels = br.ReadInt32();
			int all = cntGenres + cntArtists + cntSongs + cntLevels;
			int cur = 0;
			for (int i = 0; i < cntGenres; ++i)
			{
				string name = br.ReadString();
				Genres.Add(name);
				cur++;
				percentLoaded = (float)cur / all;
			}

			for (int i = 0; i < cntArtists; ++i)
			{
				art ar;
				ar.name = br.ReadString();
				ar.gender = br.ReadInt32();
				ar.genre = br.ReadInt32();
				ar.pic = br.ReadString();
				BigGenres [ar.genre]++;
				Artists.Add(ar);
				cur++;
				percentLoaded = (float)cur / all;
			}

			for (int i = 0; i < cntSongs; ++i)
			{
				song s;
				s.name = br.ReadString();
				s.genre = br.ReadInt32();
				s.artist = br.ReadInt32();
				s.year = br.ReadInt32();
				s.popul = (float)br.ReadDouble();
				s.fnMid = br.ReadString();
				Songs.Add(s);
				InitSongToGKnows (i);
				cur++;
				percentLoaded = (float)cur / all;
			}
			LimitQSongs = Songs.Count / 2;
			for (int i = 0; i < cntLevels; ++i)
			{
				category cat;
				cat.name = br.ReadString();
				cat.text = br.ReadString();
				cat.cost = br.ReadInt32();
				MaxLevel = Math.Max (MaxLevel, cat.cost);
				cat.gender = br.ReadInt32();
				cat.lang = br.ReadInt32();
				int cntCatSongs = br.ReadInt32();
				cat.Songs = new int[cntCatSongs];
				for (int j = 0; j < cntCatSongs; ++j)
				{
					cat.Songs[j] = br.ReadInt32();
				}

				cat.RightAnswers = 0;
				cat.Lifes = 2;
				cat.LocalScores = 0;
				cat.mLocalScores = 2f;
				cat.LastSong = -1;

				if ((cat.name [0] >= '0' && cat.name [0] <= '9')) {
					cat.name = cat.name.Substring (cat.name.IndexOf (' ') + 1);
					Levels.Add(cat);
				} else if (cat.name [0] != '!') {
					Categories.Add (cat);
				}
				cur++;
				percentLoaded = (float)cur / all;
			}
			br.Close ();
			LoadGame(path);
			LoadingDone = true;
		}

		/// <summary>
		/// Reduces i/j by dividing both by their greatest common divisor, found by counting down
		/// from the smaller value. For 12 and 18 the search stops at 6, giving {2, 3}; the next
		/// pass finds only 1 and ends. Zero or negative input keeps min at or below 1, so the pair
		/// comes back unchanged, e.g. (0, 5) returns {0, 5}.
		/// </summary>
		static public int[] GetFraction(int i, int j) // сократить дробь
		{
			int l = i;
			int m = j;
			bool yes;
			do 
			{
				yes = true;
				int min = Math.Min (l, m);
				while (min > 1 && (l % min != 0 || m % min != 0))
					min--; // наибольший общий делитель
				if (min != 0 && min > 1) 
				{ 
					if (l % min == 0 && m % min == 0) 
					{
						l /= min;
						m /= min;
					} else
						yes = false;
				} else
					yes = false;
			} while (yes);
			return new int[] {l, m};
		}

		/// <summary>
		/// Makes sure a zero tally exists for the song's genre and leaves any existing tally alone;
		/// -1 means no song.
		/// </summary>
		public void InitSongToGKnows(int SongInd)
		{
			if (SongInd == -1)
				return;
			int gInd = Artists [Songs [SongInd].artist].genre;
			if (!gKnows.ContainsKey (gInd))
				gKnows.Add (gInd, new GenresKnown { right = 0, all = 0 });
		}

		/// <summary>
		/// Adds one to the all counter for the song's genre, creating the entry at 1 if it does not
		/// exist.
		/// </summary>
		public void AddGSongToGKnows(int SongInd)
		{
			if (SongInd == -1)
				return;
			int gInd = Artists [Songs [SongInd].artist].genre;
			if (gKnows.ContainsKey (gInd)) {
				GenresKnown gk = gKnows [gInd];
				gk.all++;
				gKnows [gInd] = gk;
			} else
				gKnows.Add (gInd, new GenresKnown { right = 0, all = 1 });
		}
		/// <summary>
		/// Adds one to right only for songs in LastQSongs. It reads gKnows[gInd] directly, so the
		/// genre entry must already exist or a KeyNotFoundException follows; LoadGame provides the
		/// entry by calling AddGSongToGKnows first.
		/// </summary>
		public void AddSongToRightGKnows(int SongInd)
		{
			if (SongInd == -1)
				return;

			if (!LastQSongs.Contains (SongInd))
				return;
			
			int gInd = Artists [Songs [SongInd].artist].genre;
			GenresKnown gk = gKnows [gInd];
			gk.right++;
			gKnows [gInd] = gk;
		}

		/// <summary>
		/// Takes one right count back for a song in LastQWrongSongs; the genre entry must already
		/// exist.
		/// </summary>
		public void RemSongFromRightGKnows(int SongInd)
		{
			if (!LastQWrongSongs.Contains (SongInd))
				return;
			int gInd = Artists [Songs [SongInd].artist].genre;
			GenresKnown gk = gKnows [gInd];
			gk.right--;
			gKnows [gInd] = gk;
		}

		/// <summary>
		/// Builds "Artist - Title" for a song index; -1 yields an empty string.
		/// </summary>
		public string GetFullNameComposition(int Song)
		{
			
			if (Song == -1)
				return "";
			return Artists[Songs[Song].artist].name + " - " + Songs[Song].name;
		}


		#region Save/Load 

		private ISharedPreferences sharedPref; 
		private ISharedPreferencesEditor ispr;
		/// <summary>
		/// Helpers that read a value from a byte buffer at pos and move pos past it; when too few
		/// bytes remain, value and pos are left as they were.
		/// </summary>
		void GetBool(byte[] allbuf, ref int pos, ref bool value)
		{
			if (pos < allbuf.Length)
					value = BitConverter.ToBoolean (allbuf, pos++);
		}
		void GetInt32(byte[] allbuf, ref int pos, ref int value)
		{
			if (pos + 4 <= allbuf.Length) {
				value = BitConverter.ToInt32 (allbuf, pos);
				pos += 4;
			}
		}
		void GetInt64(byte[] allbuf, ref int pos, ref long value)
		{
			if (pos + 8 <= allbuf.Length) {
				value = BitConverter.ToInt64 (allbuf, pos);
				pos += 8;
			}
		}
		/// <summary>
		/// Reads eight bytes as a double and narrows the result to float, so the stored layout is a
		/// double.
		/// </summary>
		void GetFloat(byte[] allbuf, ref int pos, ref float value)
		{
			if (pos + 8 <= allbuf.Length) {
				value = (float)BitConverter.ToDouble (allbuf, pos);
				pos += 8;
			}
		}

		bool alreadySaving = false;

		/// <summary>
		/// Returns without changes unless SaveGame has written the Build key at least once. The
		/// lists are appended to rather than cleared, so it expects fresh lists and a single load.
		/// </summary>
		public void LoadGame(string path) {	

			if (!sharedPref.Contains ("Build"))
				return;
			hlp_Mis = sharedPref.GetBoolean ("hlp_Mis", false);
			hlp_Game5 = sharedPref.GetBoolean ("hlp_Game5", false);
			hlp_Game20 = sharedPref.GetBoolean ("hlp_Game20", false);
			hlp_Slot = sharedPref.GetBoolean ("hlp_Slot", false);
			hlp_Lev = sharedPref.GetBoolean ("hlp_Lev", false);
			hlp_5RA = sharedPref.GetBoolean ("hlp_5RA", false);
			hlp_ad = sharedPref.GetBoolean ("hlp_ad", false);

			// If Build exists but time does not, LastClick becomes the epoch (0 ms).
			long l = sharedPref.GetLong ("time", 0);
			LastClick = new Java.Util.Date (l);
			LevelPlayer = sharedPref.GetInt ("LevelPlayer", 0);
			Scores = sharedPref.GetInt ("Scores", Scores);
			TotalRightAnswers = sharedPref.GetInt ("TotalRightAnswers", 0);

			// Hint multipliers are set back to 1 on every load.
			mHints = 1f;
			mPhotoCost = 1f;
			m50x50Cost = 1f;
			mSkipCost = 1f;
			int cntSongs = sharedPref.GetInt ("cntSongs", 0);
			for (int i = 0; i < cntSongs; i++) {
				// Keys run lqs0, lqs1, ... up to cntSongs-1; a key that is absent reads as -1 and
				// is skipped.
				int val = sharedPref.GetInt ("lqs" + i.ToString (), -1);
				if (val != -1)
					LastQSongs.Add (val);
			}

			int cntWSongs = sharedPref.GetInt ("cntWSongs", 0);
			for (int i = 0; i < cntWSongs; i++) {
				int val = sharedPref.GetInt ("lqws" + i.ToString (), -1);
				if (val != -1)
					LastQWrongSongs.Add (val);
			}
				
			// LevCount is the level total from the last SaveCategoryParam, and every index up to
			// it must exist in Levels, so the catalogue must be loaded first. Levels that were
			// never saved on their own read the defaults here, which match the fresh values set
			// during parsing.
			int LevCount = sharedPref.GetInt ("LevCount", 0);
			for (int i = 0; i < LevCount; i++) {
				// category is a struct, so this copy is edited and stored back at the end of the
				// loop.
				var lev = Levels [i];
				if (sharedPref.Contains ("lcost" + i.ToString ()))
					lev.cost = sharedPref.GetInt ("lcost" + i.ToString (), 0);
				lev.RightAnswers = sharedPref.GetInt ("lRA" + i.ToString (), 0);
				lev.LastSong = sharedPref.GetInt ("llastS" + i.ToString (), -1);
				lev.Lifes = sharedPref.GetInt ("lLifes" + i.ToString (), 2);
				lev.LocalScores = sharedPref.GetInt ("lLS" + i.ToString (), 0);
				lev.mLocalScores = sharedPref.GetFloat ("lmLS" + i.ToString (), 0f);
				// A stored or absent multiplier of 0 falls back to 2, the same start value used
				// when parsing.
				if (lev.mLocalScores == 0)
					lev.mLocalScores = 2f;
				Levels [i] = lev;
			}



			// With CatCount fixed at 0, the loop below never runs, so category progress is not
			// restored.
			int CatCount = 0;
			// Новых категорий нет = не сохраняем их
			for (int i = 0; i < CatCount; i++) {
				var cat = Categories [i];
				if (sharedPref.Contains ("ccost" + i.ToString ()))
					cat.cost = sharedPref.GetInt ("ccost" + i.ToString (), 0);
				cat.RightAnswers = sharedPref.GetInt ("cRA" + i.ToString (), 0);
				cat.LastSong = sharedPref.GetInt ("clastS" + i.ToString (), -1);
				cat.Lifes = sharedPref.GetInt ("cLifes" + i.ToString (), 2);
				cat.LocalScores = sharedPref.GetInt ("cLS" + i.ToString (), 0);

				cat.mLocalScores = sharedPref.GetFloat ("cmLS" + i.ToString (), 1f);
				if (cat.mLocalScores == 0)
					cat.mLocalScores = 2f;
				Categories [i] = cat;
			}
			// Rebuilds gKnows. The all counts come first from both lists, then the right counts,
			// because AddSongToRightGKnows needs the genre entries that the first two loops
			// create. One right song and one wrong song of the same genre end as right 1, all 2.
			for (int i = 0; i < LastQSongs.Count; i++)
				AddGSongToGKnows (LastQSongs[i]);
			for (int i = 0; i < LastQWrongSongs.Count; i++)
				AddGSongToGKnows (LastQWrongSongs[i]);
			for (int i = 0; i < LastQSongs.Count; i++)
				AddSongToRightGKnows (LastQSongs[i]);
		}



		/// <summary>
		/// Writes the Build marker that LoadGame checks, along with flags, the last click time in
		/// milliseconds, scores and multipliers, then commits.
		/// </summary>
		public void SaveGame() {
			
			ispr.PutInt("Build", Build);
			ispr.PutBoolean ("hlp_Mis", hlp_Mis);
			ispr.PutBoolean ("hlp_Game5", hlp_Game5);
			ispr.PutBoolean ("hlp_Game20", hlp_Game20);
			ispr.PutBoolean ("hlp_Slot", hlp_Slot);
			ispr.PutBoolean ("hlp_Lev", hlp_Lev);
			ispr.PutBoolean ("hlp_5RA", hlp_5RA);
			ispr.PutBoolean ("hlp_ad", hlp_ad);

			ispr.PutLong("time", LastClick.Time);
			
			ispr.PutInt ("LevelPlayer", LevelPlayer);
			ispr.PutInt ("Scores", Scores);
			ispr.PutInt ("TotalRightAnswers", TotalRightAnswers);

			ispr.PutFloat ("mHints", mHints);
			ispr.PutFloat ("mPhotoCost", mPhotoCost);
			ispr.PutFloat ("m50x50Cost", m50x50Cost);
			ispr.PutFloat ("mSkipCost", mSkipCost);
			ispr.Commit ();
		}
		/// <summary>
		/// Persists both answer lists as a count plus indexed keys. Keys past the new count may
		/// remain from earlier saves, but LoadGame reads only up to the count.
		/// </summary>
		public void SaveRoW() {
			ispr.PutInt ("cntSongs", LastQSongs.Count);
			for (int i = 0; i < LastQSongs.Count; i++)
				ispr.PutInt ("lqs" + i.ToString (), LastQSongs[i]);

			ispr.PutInt ("cntWSongs", LastQWrongSongs.Count);
			for (int i = 0; i < LastQWrongSongs.Count; i++)
				ispr.PutInt ("lqws" + i.ToString (), LastQWrongSongs[i]);

			ispr.Commit ();
		}

		/// <summary>
		/// Saves one record's progress. Non-negative indices address Levels; negative ones map to
		/// Categories as -IndexCategory - 1, so -1 is category 0 and -3 is category 2. Both totals
		/// are written on every call so that LoadGame knows how many slots to read.
		/// </summary>
		public void SaveCategoryParam(int IndexCategory) {// < 0 = категория, >= 0 = уровень
			ispr.PutInt ("LevCount", Levels.Count);
			ispr.PutInt ("CatCount", Categories.Count);
			if (IndexCategory >= 0) {
				int ii = IndexCategory;
				ispr.PutInt ("lcost" + ii.ToString (), Levels [ii].cost);
				ispr.PutInt ("lRA" + ii.ToString (), Levels [ii].RightAnswers);
				ispr.PutInt ("llastS" + ii.ToString (), Levels [ii].LastSong);

				ispr.PutInt ("lLifes" + ii.ToString (), Levels [ii].Lifes);
				ispr.PutInt ("lLS" + ii.ToString (), Levels [ii].LocalScores);
				ispr.PutFloat ("lmLS" + ii.ToString (), Levels [ii].mLocalScores);
			} else {
				int ii = -IndexCategory - 1;
				ispr.PutInt ("ccost" + ii.ToString (), Categories [ii].cost);
				ispr.PutInt ("cRA" + ii.ToString (), Categories [ii].RightAnswers);
				ispr.PutInt ("clastS" + ii.ToString (), Categories [ii].LastSong);

				ispr.PutInt ("cLifes" + ii.ToString (), Categories [ii].Lifes);
				ispr.PutInt ("cLS" + ii.ToString (), Categories [ii].LocalScores);
				ispr.PutFloat ("cmLS" + ii.ToString (), Categories [ii].mLocalScores);
			}
			ispr.Commit ();
		}
		#endregion
	}
}
