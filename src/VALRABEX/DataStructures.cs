/*
 * Plain data records for the catalogue, text alignment and work progress. DataBaseGM fills art,
 * song and category, where song.artist indexes the artist list and category.Songs holds song
 * indices.
 */
namespace VALRABEX
{
	public enum WorkStates { unStarted, Working, Done}

	public struct _level
	{
		public int Question;
		public System.Collections.Generic.List<int> Answers;
	}

	public enum textAlign { hCenter, hLeft, hRight};
	#region Structures
	public struct art
	{
		public string name, pic;
		public int genre, gender;
	};

	/// <summary>
	/// The last five fields track play progress; they are set to fresh values on load and saved per
	/// record.
	/// </summary>
	public struct category
	{
		public string name; // название жанра
		public string text; // текст сообщения
		public int cost, gender, lang;
		public int[] Songs;

		public int RightAnswers, LastSong;
		public int Lifes, LocalScores;
		public float mLocalScores;
	};

	public struct song
	{
		public string name;
		public string fnMid;
		public int genre, artist, year;
		public float popul; // относительная популярность в ширину [0..1]
	};

	#endregion
}
