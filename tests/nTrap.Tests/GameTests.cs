/*
 * Drives Game against a TestForm and reaches private state through Support's reflection helpers:
 * boards are dealt, then overwritten row by row with Support.Lay before checkBoard, dropCount,
 * taps or keys are applied. Each test lays out a known board and checks which cells become null,
 * where surviving tiles fall, and how score, level, vacant cell and play state change. NewGame
 * waits for the start-up drawing thread to finish, so later calls do not race it. Every game is
 * recorded so Dispose can release it before the shared form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace nTrap.Tests
{
	public class GameTests : IDisposable
	{
		/// <summary>
		/// One form per test instance; xUnit builds a new GameTests for every test, so the settings
		/// file and form state are never shared between tests.
		/// </summary>
		private TestForm form = new TestForm(Support.TempFile());
		private ArrayList games = new ArrayList();

		/// <summary>
		/// Sound is set on the form before construction so the Game sees the requested setting;
		/// "gel" is the theme name passed to every game here.
		/// </summary>
		private Game NewGame(Game.GameType type, bool sound = false)
		{
			form.GameSound = sound;
			Game game = new Game(type, "gel", form);
			Assert.True(game.initOk);
			// As gamePlayHandler does, wait until the loading animation has stopped drawing.
			while (Support.Field(game, "drawThread") != null)
				System.Threading.Thread.Sleep(1);
			// Recorded only after construction and the wait succeed, so Dispose never meets a
			// half-built game.
			games.Add(game);
			return game;
		}

		public void Dispose()
		{
			foreach (Game game in games)
				game.Dispose();
			form.Dispose();
		}

		/// <summary>
		/// A levels game dealt at level 1, then laid out from rows as Support.Lay reads them.
		/// </summary>
		private Game LevelOneBoard(params string[] rows)
		{
			// Set before NewGame so the standard game begins at level 1; setBoard is then called
			// to deal that level before Lay overwrites it.
			form.level = 1;
			Game game = NewGame(Game.GameType.standard);
			Support.Call(game, "setBoard");
			Support.Lay(game, rows);
			return game;
		}

		/// <summary>
		/// Counts null cells, the gaps left by a removed loop that dropCount has not refilled yet;
		/// the vacant cell is a tile with id -1, not null, so it is not counted.
		/// </summary>
		private static int Empty(Game game)
		{
			int count = 0;
			foreach (Tile tile in game.tiles)
				if (tile == null) count++;
			return count;
		}

		/// <summary>
		/// Indexes as [column, row], while each string passed to Lay is a row and its characters
		/// are columns: "|.||||" as the fourth string puts the vacant cell at (1, 3).
		/// </summary>
		private static Tile At(Game game, int col, int row)
		{
			return game.tiles[col, row];
		}

		[Fact]
		public void ClosedLoopIsRemovedAndTheColumnsDropAndRefill()
		{
			Game game = NewGame(Game.GameType.small);
			Support.Lay(game,
				"||||||",
				"||||||",
				"||||||",
				"|.||||",
				"||rl||",
				"||LJ||");
			// Kept so the test can show that surviving tiles move rather than being replaced: the
			// tile at (2, 0) falls two rows because two cells of column 2 were removed.
			Tile top = At(game, 2, 0), third = At(game, 3, 3);

			// An empty result means the loop through (2, 4) was closed and removed.
			Assert.Empty(game.checkBoard(new int[] { 2, 4 }));
			Assert.Equal(50 + 4 * 3, Support.Field(game, "score"));
			// Before any tap, the score label must still land on the board.
			Support.SetField(game, "scoreFont", new GXGraphicsLibrary.GXFont(null));
			Support.Call(game, "Draw");

			// Only the four loop cells empty; the vacant cell at (1, 3) keeps id -1.
			Assert.Equal(4, Empty(game));
			Assert.Null(At(game, 2, 0));
			Assert.Null(At(game, 3, 1));
			Assert.Same(top, At(game, 2, 2));
			Assert.Same(third, At(game, 3, 5));
			// A dropped tile carries its new position in coords, so coords must match its index in
			// tiles.
			Assert.Equal(new int[] { 3, 5 }, third.coords);
			Assert.Equal(-1, At(game, 1, 3).id);

			// The four gaps, two per column, take two dropCount calls: four, then two, then none.
			game.dropCount();
			Assert.Equal(2, Empty(game));
			game.dropCount();
			Assert.Equal(0, Empty(game));
			Assert.Equal(new int[] { 3, 0 }, At(game, 3, 0).coords);
		}

		[Fact]
		public void LoopThatIsNotClosedStays()
		{
			// Each board holds the same four-cell shape broken one way; a non-empty checkBoard
			// result means nothing was removed.
			string[][] boards = {
				// an open end
				new string[] { "||||||", "||||||", "||||||", "|.||||", "||rl||", "||L-||" },
				// the board's edge
				new string[] { "||JL||", "||rl||", "||||||", "|.||||", "||||||", "||||||" },
				// the vacant cell
				new string[] { "||||||", "||||||", "||||||", "||||||", "||r.||", "||LJ||" } };

			foreach (string[] board in boards)
			{
				Game game = NewGame(Game.GameType.small);
				Support.Lay(game, board);
				// The second board puts the loop at rows 0 and 1, so its start cell is (2, 1); the
				// others start at (2, 4).
				Tile start = At(game, 2, board == boards[1] ? 1 : 4);

				Assert.NotEmpty(game.checkBoard(start.coords));
				Assert.Equal(0, Empty(game));
				Assert.Same(start, At(game, start.coords[0], start.coords[1]));
			}
		}

		[Fact]
		public void EveryShippedLevelIsRaisedByBuildingItsTargetAndTheLastEndsTheGame()
		{
			form.level = 1;
			Game game = NewGame(Game.GameType.standard);
			// Reads the shipped levels.xml from the form's appPath; at least three levels are
			// required so both the raise and the final-level path are exercised.
			Levels levels = new Levels(form.appPath + "levels.xml", "standard");
			Assert.True(levels.NoLevels >= 3);

			for (int level = 1; level <= levels.NoLevels; level++)
			{
				Support.Call(game, "setBoard");
				// A plain board with the vacant cell at (5, 5); the target's cells are then
				// written over it.
				Support.Lay(game, "||||||", "||||||", "||||||", "||||||", "||||||", "|||||.");
				ArrayList target = levels.GetLevel(level);
				// Each target entry holds column, row and two further values passed to the Tile
				// constructor.
				foreach (int[] cell in target)
					game.tiles[cell[0], cell[1]] = new Tile(cell[2], 0, 0, cell[0], cell[1], cell[3], false, true, game);

				Assert.Empty(game.checkBoard((int[])target[0]));
				Assert.Equal(0, Empty(game));
				// Building a target moves play to the next level, and after the last the level
				// reads 0: with three levels it goes 2, 3, then 0.
				Assert.Equal(level < levels.NoLevels ? level + 1 : 0, Support.Field(game, "level"));
			}
			Assert.False((bool)Support.Field(game, "inPlay"));
		}

		[Fact]
		public void TargetFoundByTheScanAfterADropRaisesTheLevel()
		{
			Game game = LevelOneBoard("||||||", "||||||", "||rl||", "||LJ||", "||||||", "|||||.");
			// Emptied so that dropCount begins from an empty moving list and takes the full-board
			// scan path described below.
			game.moving.Clear();

			// firstDrop with an empty checkSet scans all 36 cells and meets the target after (0, 0).
			game.dropCount();
			Assert.Equal(2, Support.Field(game, "level"));
			Assert.Equal("transition", Support.Field(game, "gameState").ToString());
		}

		[Fact]
		public void LoopAwayFromTheTargetKeepsTheLevel()
		{
			// The closed loop at the top-left corner is removed but is not the level-1 target, so
			// the level holds and four gaps remain.
			Game game = LevelOneBoard("rl||||", "LJ||||", "||||||", "||||||", "||||||", "|||||.");

			Assert.Empty(game.checkBoard(new int[] { 0, 0 }));
			Assert.Equal(1, Support.Field(game, "level"));
			Assert.Equal(4, Empty(game));
		}

		[Fact]
		public void TapsAndArrowKeysSlideTheTileBesideTheVacantCell()
		{
			Game game = NewGame(Game.GameType.small);
			Support.Lay(game, "||||||", "||||||", "||.|||", "||||||", "||||||", "||||||");
			Tile below = At(game, 2, 3);

			// The last pixel row and column past the board are no cell.
			game.tileClick(237, 3 + 2 * 39 + 20);
			game.tileClick(3 + 2 * 39 + 20, 237);
			game.tileClick(3 + 4 * 39 + 20, 3 + 4 * 39 + 20);
			Assert.Equal(-1, At(game, 2, 2).id);

			// The tile below the vacant cell slides up into it, and the vacant cell moves to where
			// the tile was.
			game.tileClick(3 + 2 * 39 + 20, 3 + 3 * 39 + 20);
			Assert.Same(below, At(game, 2, 2));
			Assert.Equal(new int[] { 2, 3 }, game.vacant);

			game = NewGame(Game.GameType.small);
			Support.Lay(game, "||||||", "||||||", "||.-||", "||||||", "||||||", "||||||");
			Tile right = At(game, 3, 2);
			// Keys.Left moves the tile to the right of the vacant cell into it.
			game.keyPad(new KeyEventArgs(Keys.Left));
			Assert.Same(right, At(game, 2, 2));
			Assert.Equal(new int[] { 3, 2 }, game.vacant);
		}

		[Fact]
		public void PauseButtonStopsAndResumesPlay()
		{
			Game game = NewGame(Game.GameType.small);
			Support.Lay(game, "||||||", "||||||", "||.|||", "||||||", "||||||", "||||||");
			Tile below = At(game, 2, 3);
			game.DrawAll();

			// The first tap at (118, 300) pauses play, so the following tile tap must leave the
			// vacant cell at (2, 2) untouched.
			game.tileClick(118, 300);
			game.tileClick(3 + 2 * 39 + 20, 3 + 3 * 39 + 20);
			Assert.Equal(-1, At(game, 2, 2).id);

			// Exit refused while paused: the resume brings the board back, not the blacked-out one.
			Support.Answer(DialogResult.No, () => game.tileClick(20, 300));
			Assert.True((bool)Support.Field(game, "inPlay"));

			// The second tap resumes; the pixel sampled is inside cell (0, 0), which must no
			// longer be black.
			game.tileClick(118, 300);
			Bitmap screen = (Bitmap)Support.Field(Support.Field(game, "gx"), "screen");
			Assert.NotEqual(Color.Black.ToArgb(), screen.GetPixel(3 + 20, 3 + 20).ToArgb());
			game.tileClick(3 + 2 * 39 + 20, 3 + 3 * 39 + 20);
			Assert.Same(below, At(game, 2, 2));
		}

		[Fact]
		public void SoundThatCannotLoadLeavesTheGameSilentAndDisposable()
		{
			// No sound files in this folder.
			form.appPath = Path.GetTempPath() + Path.GetRandomFileName() + "/";
			Game game = null;
			// Loading sound fails here and raises a message box, which Support.Answer dismisses
			// with OK.
			Support.Answer(DialogResult.OK, () => game = NewGame(Game.GameType.small, true));

			// The failure turns sound off on the form and leaves a game that still disposes
			// without throwing.
			Assert.False(form.GameSound);
			Assert.Null(Record.Exception(() => game.Dispose()));
		}
	}
}
