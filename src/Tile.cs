using System.Windows.Forms;

namespace nTrap
{
	public class Tile
	{
		public enum TileState:int
		{
			sliding,
			moving,
			active,
			removed
		}

		private Game game;
		public int[] coords;
		public int id;
		public int orient;
		public int Orient
		{
			get
			{
				return orient;
			}
		}

		public int x;
		public int y;
		public int oldY;
		public int oldPos; //for draw pathing
		public bool required; //only matters for key tiles
		public int[] imageSource;
		public int slideDirection;

		/// <summary>
		/// Sprite-sheet offsets for each id. Each orientation sits one 39-pixel cell further right.
		/// </summary>
		private int[] startPos = new int[]{0, 156, 234};
		public int d = 3;
		public double t;
		private double b;
		private double c;

		public Tile.TileState tileState = TileState.active;

		/*
		*	id determines the type of tile
		*	x, y determine pixels, col, row determine grid coordinates
		*	orient is what way the image display (links have 4)
		*	newTile tells the game to make the tile begin moving
		*	Required is a flag for key tiles that entail the level ending successfully
		*/
		public Tile(int id, int x, int y, int col, int row, int orient, bool newTile, bool Required, Game gameHandle)
		{
			game = gameHandle;
			this.id = id;
			this.x = x;
			this.y = y;
			coords = new int[2];
			coords[0] = col;
			coords[1] = row;
			this.orient = orient;
			required = Required;

			if (id != -1)
			{
				// For example, id 1 with orient 2 gives 156 + 39 = 195. id must be 0 to 2 and
				// orient at least 1. The vacant tile (id -1) uses 312.
				imageSource = new int[]{startPos[this.id] + ((this.orient - 1) * Game.tileGameSize), 0};
			}
			else
			{
				imageSource = new int[]{312, 0};
			}
			// dropIn reads y and coords, so it must run after they are set.
			if (newTile)
			{
				dropIn();
			}
		}

		public void drop(int delta)
		{
			if (tileState != TileState.removed)
			{
				coords[1] = coords[1] + delta;
				if (id == -1)
				{
					// game.vacant shares this tile's coords array rather than a copy.
					game.vacant = coords;
				}
				b = y;
				// c is the pixel distance to the new row. For example, row 3 from y = 39 gives 117
				// - 39 = 78.
				c = coords[1] * Game.tileGameSize - b;
				t = 0;
				tileState = TileState.moving;
			}
		}

		private void dropIn()
		{
			game.moving.Add(this);
			b = y;
			c = coords[1] * Game.tileGameSize - b;
			t = 0;
			tileState = TileState.moving;
		}

		/*
		*	Gets which tiles the specified tile links up with (in its current orientation)
		*/
		public int[][] getLinkTiles()
		{
			// Ids other than 0 and 2, or an unlisted orient, leave null entries. Neighbours may
			// lie outside the grid.
			int[][] links = new int[2][];
			// id 0 links two perpendicular neighbours, and id 2 links two opposite ones.
			if (id == 0)
			{
				switch (orient)
				{
					case 1:
					links[0] = new int[]{coords[0] + 1, coords[1]};
					links[1] = new int[]{coords[0], coords[1] + 1};
					break;
					case 2:
					links[0] = new int[]{coords[0] - 1, coords[1]};
					links[1] = new int[]{coords[0], coords[1] + 1};
					break;
					case 3:
					links[0] = new int[]{coords[0], coords[1] - 1};
					links[1] = new int[]{coords[0] + 1, coords[1]};
					break;
					case 4:
					links[0] = new int[]{coords[0] - 1, coords[1]};
					links[1] = new int[]{coords[0], coords[1] - 1};
					break;
				}
			}
			else if (id == 2)
			{
				switch (orient)
				{
					case 1:
					links[0] = new int[]{coords[0], coords[1] - 1};
					links[1] = new int[]{coords[0], coords[1] + 1};
					break;
					case 2:
					links[0] = new int[]{coords[0] - 1, coords[1]};
					links[1] = new int[]{coords[0] + 1, coords[1]};
					break;
				}
			}
			return links;
		}

		/*
		*	This message is received after the user clicks on an adjacent tile
		*	to enter the sliding state (which means the tile must slide to its
		*	new position).
		*	dir is the direction and therefore row/col change that the tile must go
		*/
		public void TileClick(int dir)
		{
			slideDirection = dir;
			tileState = TileState.sliding;
			// 1 moves up a row, 2 down a row, 3 left a column, 4 right a column. c is one 39-pixel
			// cell and b is the start on that axis.
			switch (slideDirection)
			{
				case 1:
					coords = new int[]{coords[0], coords[1] - 1};
					c = -Game.tileGameSize;
					b = y;
					break;
				case 2:
					coords = new int[]{coords[0], coords[1] + 1};
					c = Game.tileGameSize;
					b = y;
					break;
				case 3:
					coords = new int[]{coords[0] - 1, coords[1]};
					c = -Game.tileGameSize;
					b = x;
					break;
				case 4:
					coords = new int[]{coords[0] + 1, coords[1]};
					c = Game.tileGameSize;
					b = x;
					break;
			}
		}

		/*
		*	checkk to see if the tile required movement
		* 	to let one or more tiles slide past it.  This tile could be
		*	causing a traffic jam and needs to get out of the way.
		*/
		public int canMove(int[] vacantTile)
		{
			// Returns the TileClick direction that moves this tile into the vacant cell. For
			// example, a tile directly below the vacant cell gives 1 (up). Diagonal, distant or
			// same-cell positions give 0.
			if (coords[0] == vacantTile[0])
			{
				if (coords[1] - vacantTile[1] == 1)
				{
					return 1;
				}
				else if (coords[1] - vacantTile[1] == -1)
				{
					return 2;
				}
			}
			else if (coords[1] == vacantTile[1])
			{
				if (coords[0] - vacantTile[0] == 1)
				{
					return 3;
				}
				else if (coords[0] - vacantTile[0] == -1)
				{
					return 4;
				}
			}
			return 0;
		}

		/*
		*	This method adjusts the x, y position of the tile
		*	by computing a delta value using game.myMath.EaseIn
		*/
		public void manageTile()
		{
			// t counts calls. With d = 3, the third call ends the move.
			t++;
			// Directions 1 and 2, and the initial 0 left by drops, animate y. Directions 3 and 4
			// animate x.
			if (slideDirection < 3)
			{
				oldPos = y;
				y = (int)game.myMath.EaseIn(t, b, c, d);
			}
			else
			{
				oldPos = x;
				x = (int)game.myMath.EaseIn(t, b, c, d);
			}
			if (t >= d) //when the final value is computed, stop moving the tile
			{
				tileState = TileState.active;
				t = 0;
			}
		}

		/*
		*	same as manageTile (it duplicates this functionality).
		*	The difference is that it takes in the time, d value itself as arguments,
		*	and doesn't change the state of the tile.
		*/
		public void moveTile(double t, double d)
		{
			// The parameters shadow the t and d fields. tileState is left unchanged.
			oldY = y;
			y = (int)game.myMath.EaseInCubic(t, b, c, d);
		}
	}
}
