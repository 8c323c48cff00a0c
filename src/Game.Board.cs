using System.Collections;

namespace nTrap
{
	/// <summary>
	/// The rest of Game: the control buttons, dealing new tiles and taking loops off the board.
	/// </summary>
	public partial class Game
	{
		/// <summary>
		/// Indexes into gameControlBtns. tileClick hands the tapped index to toolBar_Click.
		/// </summary>
		private enum ControlBtns
		{
			exit = 0,
			pause,
			target
		}

		/// <summary>
		/// Puts a random tile into tiles[col, row], dropping in from row startRow. Id 0 has orients
		/// 1 to 4, ids 1 and 2 have orients 1 and 2.
		/// </summary>
		private void newTile(int col, int row, int startRow)
		{
			int id = random.Next(3);
			int orient = random.Next(1, (id == 0) ? 5 : 3);
			tiles[col, row] = new Tile(id, col * tileGameSize, startRow * tileGameSize, col, row, orient, true, false, this);
		}

		/// <summary>
		/// Scores a closed loop and blanks it. A loop matching the level's target ends the level;
		/// otherwise its tiles go, the tiles above drop into their cells and the empty cells are
		/// left at the top of each column for addTiles.
		/// </summary>
		private void removeLoop(ArrayList loop)
		{
			// The score shows where the loop was: lastClick is off the board until the first tap.
			int[] first = (int[])loop[0];
			updateScore(loopBonus + tileBonus * loop.Count, true, first[0] * tileGameSize + topx, first[1] * tileGameSize + topy);
			if (controller.GameSound) Sound.PlaySfx(loopSound);

			DrawRemove(loop, true);

			if (gameType == GameType.standard && checkTargetMatch(loop))
			{
				levelUp();
				return;
			}

			foreach (int[] cell in loop)
			{
				Tile removed = tiles[cell[0], cell[1]];
				removed.tileState = Tile.TileState.removed;
				// Required tiles are dealt again by addTiles.
				if (removed.required)
					requiredTile.Add(new int[] { removed.id, removed.orient });
				tiles[cell[0], cell[1]] = null;
			}

			for (int col = 0; col < boardWidth; col++)
			{
				// Walks up the column, moving each tile down by the empty cells found below it.
				int emptied = 0;
				for (int row = boardHeight - 1; row >= 0; row--)
				{
					if (tiles[col, row] == null)
					{
						emptied++;
					}
					else if (emptied > 0)
					{
						Tile above = tiles[col, row];
						above.drop(emptied);
						moving.Add(above);
						tiles[col, row + emptied] = above;
						tiles[col, row] = null;
					}
				}
			}

			gameState = GameState.dropping;
		}
	}
}
