using System;
using System.Threading;
using VALRABEX;
using Xunit;

namespace MusicNote.Tests
{
	// One test a job, each through MainActivity on the stand-in phone, tapping where the game draws its controls.
	public partial class JobTests
	{
		[Fact]
		public void Start_ShowsTheMainMenuWithMenuMusic()
		{
			using (Device d = new Device())
			{
				TextBoxGame title = Device.Get<TextBoxGame>(d.Game, "tbTitle");
				TextBoxGame scores = Device.Get<TextBoxGame>(d.Game, "tbScores");
				d.WaitUntil(() => title.Text == "Menu" && scores.Text == "Scores: 500");
				MainMenu menu = Device.Get<MainMenu>(d.Game, "mMenu");
				string[] buttons = { "Play by levels", "Play by Categories", "More", "Other Games" };
				// Joining the texts checks the buttons' order and count together, so an added or
				// reordered button fails here.
				d.WaitUntil(() => string.Join("|", menu.Controls.ConvertAll(c => ((ButtonCategory)c).Text)) == string.Join("|", buttons));
				// each button's fill mask is laid out for the button's size on this screen, inside its margins
				foreach (ButtonCategory b in menu.Controls)
					Assert.Equal(b.Width - b.Width / 40 * 2, b.pMaskAns.resTex.Width);
				// Menu music must start from this path under the device home; any other file
				// fails.
				Assert.Contains("MediaPlayer start " + d.Home + "/Documents/dat/tmp1.mid", d.Printed);
			}
		}
	}
}
