/*
 * Shared value types and constants for the game screens: message window content and its buttons,
 * player answer records, online level descriptors, fixed interface phrases and the list of game
 * states.
 */
using System;
using Android.Content;
using Android.Graphics;
using OpenTK;
using OpenTK.Graphics.ES11;

using Core;
using VALRABEX.Graphics;

namespace MusicNote
{
	public struct ScreenMSGText
	{
		public String tText;
		public float tSize; // 0 - undefined
	}

	#region MessageMaker
	/// <summary>
	/// Each member is a single bit, so members combine with |, e.g. btYESNO = 64 | 16 = 80 and
	/// btFEEDBACK_DON_TURNOFF = 0x100 | 0x200 | 0x400 = 0x700.
	/// </summary>
	public enum ButtonsMessageWindow
	{
		btNone = 0,
		btOK = 1,
		btMenu = 2,
		btNext = 4,
		btRate = 8,
		btCancel = 16,
		btBegin = 32,
		btBuy = 64,
		btWatch = 128,
		btFeedback = 0x100,
		btDonate = 0x200,
		btNextTime = 0x400,
		btYESNO = btBuy | btCancel,
		btNEW_NO = btBegin | btCancel,
		btNEW = btNext | btMenu,
		btYES_NO_OPEN = btWatch | btCancel,
		btFEEDBACK_DON_TURNOFF = btFeedback | btDonate | btNextTime
	};
	/// <summary>
	/// Content for one message window; Buttons may hold several flags at once.
	/// </summary>
	public struct NewMessage
	{
		public String Title;
		public String Text;
		public ButtonsMessageWindow Buttons;
		public int param;
	};

	#endregion

	#region PlayerAnswers
	/// <summary>
	/// One answer event: which player, which answer value and when it happened.
	/// </summary>
	public struct Answer
	{
		public int player, answer;
		public DateTime dt;
	};
	#endregion

	#region Levels & categories
	public struct OnlineLevel
	{
		public int NumCat;
		public int cntSongs;
	}
	#endregion

	/// <summary>
	/// Fixed interface text, partly in Russian and partly in English; the info and help strings
	/// begin with a carriage return.
	/// </summary>
	public static class Phrases { 
		public const string tLoadingInstal = "Установка\nПожалуйста, не закрывайте приложение";
		public const string tLoadingBase = "Загрузка базы";

		public const string mMN = "Menu";
		public const string mGL = "Play by levels";
		public const string mOG = "Other Games";
		public const string mRG = "Rate";
		public const string mLT = "More";
		public const string mGC = "Play by Categories";
		public const string mGN = "Игра по сети";
		public const string mAC = "Достижения";
		public const string mAU = "Создатели";

		public const string help = "Reference";

		public const string congrat = "Slot is complete!";
		public const string congrat2 = "Category completed!";
		public const string info1 = "\rThis app does not sell music. It was created to popularize musical works and authors represented in it.";
		public const string info2 = "\rThe covers presented in the application were downloaded from the following sites:\nhttps://freemidi.org\nhttp://download.midimi.org\nhttp://www.midiworld.com\n";
		public const string info3 = "\rYou can help us become better.\nJust leave a feedback or make a donation";
		public const string hlp_clicks = "\rOnce a day, you can receive 500 bonus points per click on an advertising banner at the bottom";

		public const string Count = "Scores: ";
		public const string combo3x = "3 songs in a row!\n";
		public const string combo5x = "5 songs in a row!\nFree hint!";
		public const string Excellent = "Excellent!\n";
		public const string manifiq = "WOW!\n";
		public const string Bravo = "You're doing fine!\n";
		public const string NewCat = "Открыта категория\n";
		public const string OneLife = "One attempt";
	}
	/// <summary>
	/// Screen states with explicit values; None is -1 so it stays apart from the real screens,
	/// which are numbered 0 to 7.
	/// </summary>
	public enum GameStates
	{
		None = -1,
		Logo = 0,
		MainMenu = 1,
		MenuLevels = 2,
		MenuSlots =  3,
		MenuCat = 4,
		AuthorsMenu = 5,
		AchieveMenu = 6,
		Game = 7
	}
}
