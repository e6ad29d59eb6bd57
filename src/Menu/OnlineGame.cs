namespace MusicNote
{
	/// <summary>
	/// Сетевая игра: не реализована, нужен только тип поля MusicNote.OG
	/// </summary>
	public class OnlineGame
	{
	}
}
