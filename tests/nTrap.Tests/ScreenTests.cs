/*
 * Drives the setup, help and high-score screens through form.Tap at fixed screen points, after
 * exitMenu opens the wanted screen, and checks both the screen's private state and what is written
 * to the form's settings. Each test gets its own form on a temporary settings file, released in
 * Dispose.
 */
using System;
using Xunit;

namespace nTrap.Tests
{
	public class ScreenTests : IDisposable
	{
		private TestForm form = new TestForm(Support.TempFile());

		public void Dispose()
		{
			form.Dispose();
		}

		[Fact]
		public void SetupMenuTapsPickTheThemeAndToggleAudio()
		{
			form.exitMenu("setup");

			// The tap at (140, 60) selects "green" and writes it to the Theme setting straight
			// away; (100, 100) then selects "donut".
			form.Tap(140, 60);
			Assert.Equal("green", form.gameTheme);
			Assert.Equal("green", form.gameSettings.GetSetting("Theme"));

			bool sound = form.GameSound;
			// The audio toggle flips whatever value the form started with and stores it as its
			// bool text, "True" or "False".
			form.Tap(120, 170);
			Assert.Equal(!sound, form.GameSound);
			Assert.Equal((!sound).ToString(), form.gameSettings.GetSetting("Audio"));

			form.Tap(100, 100);
			Assert.Equal("donut", form.gameTheme);
		}

		[Fact]
		public void HelpPagesStayWithinTheirBounds()
		{
			form.exitMenu("help");
			object help = Support.Field(form, "helpMenu");
			int pages = ((string[][])Support.Field(help, "content")).Length;

			// (30, 290) pages back and (215, 290) pages forward; two extra forward taps beyond the
			// page count must stop at the last page, and back from page 0 stays at 0.
			form.Tap(30, 290);
			Assert.Equal(0, Support.Field(help, "currentScreen"));
			for (int i = 0; i < pages + 2; i++)
				form.Tap(215, 290);
			Assert.Equal(pages - 1, Support.Field(help, "currentScreen"));
			form.Tap(30, 290);
			Assert.Equal(pages - 2, Support.Field(help, "currentScreen"));

			// The middle tap closes help, clearing helpMenu and bringing back gameMenu.
			form.Tap(120, 290);
			Assert.Null(Support.Field(form, "helpMenu"));
			Assert.NotNull(Support.Field(form, "gameMenu"));
		}

		[Fact]
		public void HighScoreScreenCyclesTheTimedTables()
		{
			form.gameSettings.InsertScore(Game.GameType.medium, "medium player", 5, 700);
			form.gameMode = Game.GameType.standard;
			form.exitMenu("scores");
			object screen = Support.Field(form, "highScoreScreen");
			// The screen opens on the small table although the game mode is standard.
			Assert.Equal(Game.GameType.small, Support.Field(screen, "displayStatus"));

			form.Tap(220, 290);
			Assert.Equal(Game.GameType.medium, Support.Field(screen, "displayStatus"));
			Assert.Equal("medium player", ((string[])((System.Collections.ArrayList)Support.Field(screen, "scoreList"))[0])[0]);
			// After medium, two more taps return to small, so the cycle holds three tables.
			form.Tap(220, 290);
			form.Tap(220, 290);
			Assert.Equal(Game.GameType.small, Support.Field(screen, "displayStatus"));
		}
	}
}
