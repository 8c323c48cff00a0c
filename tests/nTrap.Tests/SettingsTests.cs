/*
 * Checks GameSettings through a TestForm: theme and audio written to a file are read back by a new
 * form, each score table is kept sorted from highest down and capped at five entries, and a
 * truncated settings file gives way to defaults on which scores can still be stored.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace nTrap.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void ThemeAndAudioAreSavedAndReadBack()
		{
			string file = Support.TempFile();
			using (TestForm form = new TestForm(file))
			{
				form.gameSettings.SetSetting("Theme", "circuit");
				form.gameSettings.SetSetting("Audio", "False");
				form.gameSettings.Save();
			}
			// A second form on the same file shows the saved values are read back when a form is
			// built, not only held in memory.
			using (TestForm form = new TestForm(file))
			{
				Assert.Equal("circuit", form.gameTheme);
				Assert.False(form.GameSound);
			}
			File.Delete(file);
		}

		[Fact]
		public void ScoreTableStaysSortedAndKeepsTheBestFive()
		{
			using (TestForm form = new TestForm(Support.TempFile()))
			{
				GameSettings settings = form.gameSettings;
				int[] scores = { 300, 900, 100, 500, 700 };
				for (int i = 0; i < scores.Length; i++)
				{
					// While fewer than five scores are stored the lowest score reads -1; only the
					// full table reports its real minimum.
					Assert.Equal(i < 5 ? -1 : 100, settings.GetLowestScore(Game.GameType.large));
					settings.InsertScore(Game.GameType.large, "p" + scores[i], 1, scores[i]);
				}
				Assert.Equal(100, settings.GetLowestScore(Game.GameType.large));

				// 600 beats the lowest, so 100 drops out and 600 takes its sorted place between
				// 700 and 500.
				settings.InsertScore(Game.GameType.large, "new", 1, 600);

				ArrayList table = settings.GetAllScores(Game.GameType.large);
				string[] expected = { "900", "700", "600", "500", "300" };
				Assert.Equal(expected.Length, table.Count);
				for (int i = 0; i < expected.Length; i++)
					Assert.Equal(expected[i], ((string[])table[i])[2]);
				Assert.Equal(300, settings.GetLowestScore(Game.GameType.large));
				Assert.Empty(settings.GetAllScores(Game.GameType.small));
			}
		}

		[Fact]
		public void MalformedFileIsReplacedByDefaults()
		{
			string file = Support.TempFile();
			// The XML is cut off before its closing tags, so it cannot be parsed.
			File.WriteAllText(file, "<GameSettings><Environment><Theme>donut</Theme>");
			using (TestForm form = new TestForm(file))
			{
				// The stored theme is ignored and the form falls back to "gel", while the replaced
				// settings start with no Theme value of their own.
				Assert.Equal("gel", form.gameTheme);
				Assert.Equal("", form.gameSettings.GetSetting("Theme"));
				Assert.Empty(form.gameSettings.GetAllScores(Game.GameType.medium));
				form.gameSettings.InsertScore(Game.GameType.medium, "p", 1, 10);
				Assert.Single(form.gameSettings.GetAllScores(Game.GameType.medium));
			}
			File.Delete(file);
		}
	}
}
