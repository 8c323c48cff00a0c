using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using GXGraphicsLibrary;
using HekkusNet;

namespace nTrap
{
	public partial class Game : IDisposable
	{	
		private mainForm controller;									// A handle to the 'real' form
		private Button[] gameControlBtns = new Button[3];

		private bool disposed = false;
	
		const int boardWidth = 6;
		const int boardHeight = 6;
		public const int spacing = 39;
		public const int prizeSize = 30;
		const int topx = 3;
		const int topy = 3;
		const int standardTimer = 15;
		const int smallTimer = 9;
		const int mediumTimer = 11;
		const int largeTimer = 50;
		/// <summary>
		/// timer ends the game when it reaches this. Level bonuses and the timer bar are measured
		/// against it.
		/// </summary>
		const int timeOver = 300;
		const int tileBonus = 3;
		const int loopBonus = 50;
		const double moveSteps = 8d;

		#region runtime variables
		private int timerInterval;
		private int timeAlarm;
		/// <summary>
		/// 6 cells of 39 px make the 234 px board, drawn at offset 3, so 3 to 237.
		/// </summary>
		public const int tileGameSize = 39;
		private bool targetVisible = false;
		private ArrayList targetTiles = new ArrayList();	// holds the target tiles at any current level
		private Levels gameLevels;
		private bool newLevel = true;			// flag to decide when to redraw target tiles
		private int alpha = 2;					// used in the end of level transition.
		private ArrayList requiredTile = new ArrayList();		// holds the required tiles for a certain level

		private bool inPlay = true;				// flag to end game out of context
		public bool initOk = true;

		private string tileTheme;
		private string defaultTheme;

		private GameState gameState = GameState.ready;
		private GameType gameType;

		/// <summary>
		/// Drops go firstDrop or dropping, then adding, then ready. A slide goes sliding, then
		/// ready. A finished level goes transition, then firstDrop.
		/// </summary>
		private enum GameState 
		{
			ready = 0,
			firstDrop,
			dropping,
			adding,
			sliding,
			paused,
			transition
		}
		public enum GameType
		{
			standard = 0,
			small,
			medium,
			large
		}

		#endregion
		
		#region UtilityFunction variables
		double t = 0;

		/// <summary>
		/// The column that addTiles fills next, counted from the left.
		/// </summary>
		int addProgress = 0;

		/// <summary>
		/// A construct to get a shorter int so we don't get freezeups where an int has a negative sign.
		/// </summary>
		int frameCount = 0;
		
		/// <summary>
		/// GAME TIMER.
		/// </summary>
		int timer = 1;

		/// <summary>
		/// Holds the loop count separated out into size groups from 1, 3, 5, 7 to 9+
		/// </summary>
		int[] loopCount = new int[5] { 0, 0, 0, 0, 0 };

		int totalRemoved = 0;
		
		/// <summary>
		/// The total no. of tiles in any any given game instance
		/// </summary>
		int totalTileCount = 0;

		/// <summary>
		/// The current level.
		/// </summary>
		int level = 0;
		#endregion

		#region Score variables
		int score = 0;
		int loopScore = 0;
		/// <summary>
		/// renzoku is 1 after a reset. scanBoard raises it for each loop found in a row.
		/// </summary>
		int renzoku = 1;
		#endregion
		
		#region straight line flush variables
		private int straightCount = 0;
		private int straightTileIncFactor = 4;
		private int maxStraightTiles = 8;
		private int[] tileOrientSpread = new int[4] { 0, 0, 0, 0 };
		#endregion

		/// <summary>
		/// the location to draw bonus messages
		/// </summary>
		private int[] msgLocation = new int[2] { 80, 100};
		/// <summary>
		/// Off-screen until the first tap.
		/// </summary>
		private int[] lastClick = new int[2] { -50, -50};
		
		#region arrays and ArrayLists to hold stuff.
		/// <summary>
		/// A shared object to utilise the graphic utilities in Utils.cs
		/// </summary>
		public Utils myMath = new Utils();

		/// <summary>
		/// A fairly complex tile management ArrayList. 
		/// This is used when movements are made to store each moving tile and its movement data.
		/// Each time a drop animation ends, this array list is cleared and re-initialised
		/// </summary>
		public ArrayList moving = new ArrayList();

		/// <summary>
		/// This ArrayList holds the set of tiles that need to be rescanned on each drop
		/// </summary>
		private ArrayList checkSet = new ArrayList();

		/// <summary>
		/// This ArrayList holds the scanned tiles.
		/// </summary>
		public ArrayList scannedTiles = new ArrayList();

		/// <summary>
		/// Local store for bonus labels held between iterations of the display loop
		/// </summary>
		ArrayList bonuses = new ArrayList();

		/// <summary>
		/// Local storage of the game board
		/// </summary>
		public Tile[,] tiles = new Tile[boardWidth, boardHeight];

		private Tile currentSlideTile;

		/// <summary>
		/// The vacant tile on the board
		/// </summary>
		public int[] vacant = new int[2];
		#endregion

		#region GXGraphics objects
		public GXBitmap flatTileImages;
		private GXBitmap overlayTiles;
		public GXBitmap prizeImage;
		private GXBitmap bonusImages;
		private GXBitmap timerBarImage;
		private GXBitmap scoreBoard;
		private GXAnimation loadTile;

		private GXBitmap screenGrab;
		private GXBitmap previewGrab;

		GXFont scoreFont;
		#endregion

		#region SoundFX
		HekkusSound Sound;
		HekkusSoundFX dropSound;
		HekkusSoundFX loopSound;
		HekkusSoundFX prizeSound;
		HekkusSoundFX levelSound;
		HekkusSoundFX clockSound;
		HekkusSoundFX skullSound;
		HekkusSoundFX spinSound;
		HekkusSoundFX alarmSound;
		#endregion


		#region engine objects and vars
		private GXGraphics gx;

		volatile Thread drawThread;
		volatile bool loading = true;

		private Random random = new Random();
		#endregion
		public Game(GameType gameMode, string theme, mainForm controlHandle)
		{
			gameType = gameMode;
			defaultTheme = tileTheme = theme;
			controller = controlHandle;
			switch (gameType)
			{
				case GameType.standard:
					timerInterval = standardTimer;
					level = controller.level;
					break;
				case GameType.small:
					timerInterval = smallTimer;
					break;
				case GameType.medium:
					timerInterval = mediumTimer;
					break;
				case GameType.large:
					timerInterval = largeTimer;
					break;
			}            

			// For example, 300 / 15 = 20, so a standard game sounds the alarm once timer passes 280.
			timeAlarm = timeOver / timerInterval;

			tiles = new Tile[boardWidth, boardHeight];

			gameControlBtns[(int)ControlBtns.exit] = new Button(9, 291, 36, 316);
			gameControlBtns[(int)ControlBtns.target] = new Button(208, 291, 228, 316);
			gameControlBtns[(int)ControlBtns.pause] = new Button(106, 291, 132, 316);

			// Just loads up the levels file to ensure that it is OK. 
			// If it isn't then we'll find out now rather than smack bang in the middle of the game.
			if (gameType == GameType.standard)
			{
				// gameLevels is only created in standard mode and stays null otherwise, so
				// setBoard's GetLevel and levelUp must only run for standard games.
				try
				{
					gameLevels = new Levels(controller.appPath + "levels.xml", gameType.ToString());
				}
				catch
				{
					MessageBox.Show("Could not find the game levels. Please check that the 'levels' file is in the application directory.");
					initOk = false;
				}
			}

			try 
			{
				gx = new GXGraphics(controller, GXGraphics.DisplayBufferModes.STANDARDBUFFER);
				Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
				
				 
			
				gx.BeginDraw();
				gx.DrawFilledRect(new Rectangle(0,0,240,320), Color.Black);
				gx.EndDraw();
				loadTile = new GXAnimation(thisExe.GetManifestResourceStream("nTrap.graphics.tileanim.bmp"), gx, 1, 10, 0, 56, 56, 10, 0);
				loadTile.StartTime = Environment.TickCount;

				// The loading animation runs on its own thread while the bitmaps load. It stops
				// when loading is cleared at the end of the constructor.
				drawThread = new Thread(new ThreadStart(DrawLoading));
				drawThread.Priority = ThreadPriority.Normal;
				drawThread.Start();

				overlayTiles = new GXBitmap(thisExe.GetManifestResourceStream("nTrap.graphics.o.bmp"), gx);
				bonusImages = new GXBitmap(thisExe.GetManifestResourceStream("nTrap.graphics.msg.bmp"), gx);

				LoadGameGraphics(tileTheme);
			}
			catch 
			{
				MessageBox.Show("Failed to create GXGraphics object. Check that GX.dll is present in your application directory.");
				initOk = false;
			}

			if (controller.GameSound)
			{
				try
				{
					Sound = new HekkusNet.HekkusSound();
					Sound.Open(44100, 1, 4, true);
					LoadGameSounds();
				}
				catch
				{
					MessageBox.Show("Error opening sound library - continuing without audio.  Make sure that HekkusSS.dll is in the application directory");
					// Clearing GameSound makes every PlaySfx call below skip, since each one is
					// guarded by it.
					controller.GameSound = false;
				}
			}

			loading = false;
		}

		private void LoadGameSounds()
		{
			dropSound = new HekkusSoundFX();
			dropSound.LoadFile(controller.appPath + "blockdrop.wav");
			loopSound = new HekkusSoundFX();
			loopSound.LoadFile(controller.appPath + "makeloop.wav");
			prizeSound = new HekkusSoundFX();
			prizeSound.LoadFile(controller.appPath + "prizeget.wav");
			levelSound = new HekkusSoundFX();
			levelSound.LoadFile(controller.appPath + "levelup.wav");
			clockSound = new HekkusSoundFX();
			clockSound.LoadFile(controller.appPath + "clockget.wav");
			skullSound = new HekkusSoundFX();
			skullSound.LoadFile(controller.appPath + "skullget.wav");
			spinSound = new HekkusSoundFX();
			spinSound.LoadFile(controller.appPath + "spin.wav");
			alarmSound = new HekkusSoundFX();
			alarmSound.LoadFile(controller.appPath + "alarm.wav");

		}

		private void LoadGameGraphics(string theme)
		{
			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream file;
			
			file = thisExe.GetManifestResourceStream("nTrap.graphics." + theme + ".o.bmp");
			flatTileImages = new GXBitmap(file, gx);
						
			file = thisExe.GetManifestResourceStream("nTrap.graphics." + theme + ".prize.bmp");
			prizeImage = new GXBitmap(file, gx);

			file = thisExe.GetManifestResourceStream("nTrap.graphics." + theme + ".scoreboard.bmp");
			scoreBoard = new GXBitmap(file, gx);

			file = thisExe.GetManifestResourceStream("nTrap.graphics." + theme + ".timer.bmp");
			timerBarImage = new GXBitmap(file, gx);

		}
			
		#region Functions for Utility game functions: setBoard, scanBoard, checkBoard, checkTargetMatch
		/// <summary>
		/// This function sets the random tiles on the boards when a game is started.
		/// It also sets up the target tiles for any level >= 1
		/// </summary>
		private void setBoard()
		{
			ArrayList tileList = new ArrayList();

			if (gameType == GameType.standard)
			{
				// update the display target tiles.
				targetTiles = gameLevels.GetLevel(level);
				// Copied so the RemoveAt calls below don't consume the level's targetTiles.
				tileList = new ArrayList(targetTiles);
			}
			else
			{
				// Time-attack boards: 36 entries of id 0, nine in each orient 1 to 4. Entries are
				// {x, y, id, orient}.
				for (int i = 1; i <= 4; i++)
					for (int j = 1; j <= 9; j++)
						tileList.Add(new int[] { 0, 0, 0, i });
			}

			// This picks the vacant cell.
			int xStartPos = random.Next(boardWidth);
			int yStartPos = random.Next(boardHeight);
			// numberLeft counts the cells not yet dealt. A list entry is taken with chance
			// tileList.Count / numberLeft. In the non-standard modes the list never holds fewer
			// entries than numberLeft, so every non-vacant cell takes one and one entry is left
			// over.
			int numberLeft = 36;

			// Set here rather than by the caller, so the first frames play the drop.
			gameState = GameState.firstDrop;	// here so we can still start this game outside the UI.

			for (int w = 0; w < boardWidth; w++)
			{
				for (int h = 0; h < boardHeight; h++)
				{
					if (w == (xStartPos) && h == (yStartPos))
					{
						tiles[w,h] = new Tile(-1, w * tileGameSize, h * tileGameSize, w, h, 0, true, false, this);
						vacant = new int[] {w, h};
					}
					else
					{
						int rnd = random.Next(numberLeft);

						if (rnd < tileList.Count)
						{
							int[] tileTgt = (int[])tileList[rnd];
							int x = w * tileGameSize;
							// Starts each tile six rows above its cell so the first drop brings
							// the whole board in. For example, h = 0 gives y = -234.
							int y = (h - boardHeight) * tileGameSize;
							tiles[w, h] = new Tile(tileTgt[2], x, y, w, h, tileTgt[3], true, true, this);
							tileList.RemoveAt(rnd);
						}
						else
						{
							newTile(w, h, h - boardHeight);
						}

					}
					numberLeft--;
				}

			}

		}

		private void scanBoard()
		{
			ArrayList checkReturn = new ArrayList();
			if (checkSet.Count == 0)
			{
				for (int i = 0; i < boardWidth; i++)
					for (int j = 0; j < boardHeight; j++)
						checkSet.Add(new int[2] { i, j });
			}

			bool endLoop = false;
			for (int i = 0; i < checkSet.Count && !endLoop; i++)
			{
				int[] setTile = (int[])checkSet[i];

				// if we haven't checked the set tile yet, rescan it.
				if (!scannedTiles.Contains(tiles[setTile[0], setTile[1]]))
				{
					// rescan a tile.
					checkReturn = checkBoard(setTile);

					if (checkReturn.Count == 0)
					{
						// A loop was removed, so drop the entries already scanned before i and
						// stop. The next scan resumes from the rest of checkSet.
						checkSet.RemoveRange(0, i);
						endLoop = true;
					}
					else
						scannedTiles.AddRange(checkReturn);
				}

			}

			scannedTiles.Clear();

			if (checkReturn.Count == 0)
			{
				// After a reset renzoku is 1, so the first loop lifts it to 2: label index 1 and
				// 200 points. From renzoku 5 onward the label index stays at 3.
				renzoku++;
				if (renzoku > 1)
				{
					// The label row steps down 20 px per combo and wraps to 13 once another 40
					// would reach 234.
					lastClick[1] = (lastClick[1] + 40 < 234) ? lastClick[1] + 20 : 13;
					bonuses.Add(new BonusLabel(msgLocation[0], msgLocation[1], BonusLabel.BonusType.combo, (renzoku > 4) ? 3 : renzoku - 1, this));	
					updateScore(100 * renzoku, false);
				}
			}
			else
			{
				// Empty it so the next scanBoard rebuilds the full 36-cell set.
				checkSet.Clear();

				// check for combos
				if (renzoku > 1 && gameType == GameType.standard)
				{
					// we'll need to divide this accordingly for different game types.
					timer = (timer - 20 * renzoku) < 1 ? 1 : (timer - 20 * renzoku);
				}

				// and just to clean up after ourselves, if renzoku is more than 1, reset it
				renzoku = 1;
			}

		}

		public ArrayList checkBoard(int[] startTile)
		{
			ArrayList thisLoop = new ArrayList();			// holds tiles that are linked up.
			ArrayList unfitTiles = new ArrayList();			// a store that acts is added to during execution.
			bool loopMade = false;							// flag to tell whether we made a loop
			// Two passes so a start tile with id 1 is walked out of both exits. Start tiles of
			// other ids or vacant starts set this to 0 and get one pass.
			int passesLeft = 2;

			while (passesLeft > 0)
			{
				// unfitTiles retains the value when the loop finishes, and it is what we return
				unfitTiles.Clear();

				int[] tile = startTile;							// we use this to help us move along ...
				int[] prevTile = new int[2] {-10, -10};			// don't go back on yourself.
				int[] next = new int[2];						// determines the next tile to draw to
				int[] startSecondLeg = new int[2] {-10, -10};	// ignore all values until next corner coming back to be stored
				int[][] connects;

				bool moveNext = true;				// indicates we are going in the right direction

				// loop while we can move tile to tile (or begin moving again)  AND  the tiles we are are moving to are not in scannedTiles anyway.
				bool reachedScannedTile = false;

				while (moveNext && !reachedScannedTile)
				{
					// move the 2 tile pipe:		FORWARD
					if (tiles[tile[0], tile[1]].id == 1)
					{
						// Equals on int[] compares references, so this is true only on the first
						// step of a pass, while tile is still the startTile array; arriving back
						// at the start is detected by coordinates further down.
						if (tile.Equals(startTile) == true)
                        {
							// the user can go in either direction, so store the appropriate direction in prevTile, and update next.
							if (passesLeft == 2)
							{
								next[0] = tile[0] - 1;
								next[1] = tile[1];

								// startSecondLeg holds the start tile's other exit. A loop is only
								// accepted when the walk comes back in through it.
								startSecondLeg = (tiles[tile[0], tile[1]].Orient != 1) ? new int[] { tile[0], tile[1] - 1 } : new int[] { tile[0], tile[1] + 1 };
							}
							else
							{
								next[0] = tile[0] + 1;
								next[1] = tile[1];

								startSecondLeg = (tiles[tile[0], tile[1]].Orient != 1) ? new int[] { tile[0], tile[1] + 1 } : new int[] { tile[0], tile[1] - 1 };
							}

							passesLeft--;
						}

						// the user came from the left
                        else if (prevTile[0] < tile[0])
							next = (tiles[tile[0], tile[1]].Orient != 1) ? new int[] { tile[0], tile[1] - 1 } : new int[] { tile[0], tile[1] + 1 };
						
                        // the user came from the right
						else if (prevTile[0] > tile[0])
							next = (tiles[tile[0], tile[1]].Orient != 1) ? new int[] { tile[0], tile[1] + 1 } : new int[] { tile[0], tile[1] - 1 };
						
                        // the user came from the top
						else if (prevTile[1] < tile[1])
							next = (tiles[tile[0], tile[1]].Orient != 1) ? new int[] { tile[0] - 1, tile[1] } : new int[] { tile[0] + 1, tile[1] };
						
						// the user came from the bottom
                        else
							next = (tiles[tile[0], tile[1]].Orient != 1) ? new int[] { tile[0] + 1, tile[1] } : new int[] { tile[0] - 1, tile[1] };


						// check if we are on the board or whether we exited - this part only applies to the 2 pipe tiles.
						moveNext = (next[0] < 0 || next[0] > 5 || next[1] < 0 || next[1] > 5) ? false : true;
						
					}
					// the tiles are vacant, so no need to count it as a loop.
					// also, decrement any loop if it occurs on the first tile.
					else if (tiles[tile[0], tile[1]].id == -1)
					{
						// A vacant start has no pipe at all, so both passes are cancelled.
						if (tile.Equals(startTile))
							passesLeft = 0;

						moveNext = false;
					}
					// move the 4 tile pipe:		FORWARD
					else
					{
						connects = tiles[tile[0], tile[1]].getLinkTiles();

						if (tile.Equals(startTile))
						{
							moveNext = true;
							// This start tile gives its own exits through getLinkTiles, so only
							// one pass is needed.
							passesLeft = 0;
						}
						else
							moveNext = false;

						foreach (int[] connect in connects)
						{
							// check if we are on the board - this time checking every time.
							if (connect[0] < 0 || connect[0] > 5 || connect[1] < 0 || connect[1] > 5)
							{
								// we exited at this point
                                moveNext = false;
                                unfitTiles.Add(tile);
                                break;
                            }
							// see which direction to go 
							else if (connect[0] != prevTile[0] || connect[1] != prevTile[1])
							{
                                next = connect;

								if (tile.Equals(startTile) && startSecondLeg[0] == -10)
									startSecondLeg = connect;
							}
							// if one of the sets of coords is the same as previous, then we came from 'that' side.
							else
								moveNext = true;
						}
					}

					if (moveNext == true)
					{
						// Every tile the walk passes through while still linked is kept as a
						// candidate loop or dead tile.
						unfitTiles.Add(tile);
					}


					// check whether we encountered the firstTile
					if (next[0] == startTile[0] && next[1] == startTile[1])
					{
						// if we ended on a corner and we started with the second leg, don't add the 3 pipe as a loop - it is a linear go.
						if (!(moveNext && ((startSecondLeg[0] == tile[0]) && (startSecondLeg[1] == tile[1]))))
							break;

						// Merges the tiles of both passes without duplicates, compared by
						// coordinates because int[] has reference equality.
						foreach (int[] unfit in unfitTiles)
						{
							bool contains = false;

							// see if it is already in thisLoop
							foreach (int[] exist in thisLoop)
							{
								if (exist[0] == unfit[0] && exist[1] == unfit[1])
								{
									contains = true;
								}
							}

							if (contains == false)
								thisLoop.Add(unfit);
						} 
						
						loopMade = true;

						break;
					}

					// otherwise, update the prevTile
					prevTile = tile;
					tile = next;

					// See whether we stopped the loop for going on the tiles in scannedTiles
					if (moveNext)
						reachedScannedTile = ((scannedTiles.Contains(tiles[tile[0], tile[1]])) && tiles[tile[0], tile[1]].id != 1) ? true : false;

				}
			}

			// we made a loop.
			if (loopMade)
			{
				// totalRemoved becomes the number of empty cells addTiles must refill.
				totalRemoved = thisLoop.Count;
				totalTileCount += totalRemoved;

				// remove the loop!
				removeLoop(thisLoop);

				// make sure we return an empty list
				unfitTiles.Clear();
			}
                
			// otherwise we didn't, so return unfitTiles (which will be empty if we got around the board once)
			else if (unfitTiles.Count == 0)
				unfitTiles.Add(new int[2] { 6, 6 }); // flag to tell that we got around the board.

			return unfitTiles;
            
        }

		
		/// <summary>
		/// Function to check whether the player has been successful to match all of the tiles in the target grid.
		/// INPUT: ArrayList containing the loop tiles the player made.
		/// OUTPUT: bool on where or not a match was made.
		/// </summary>
		/// <param name="loop"></param>
		/// <returns></returns>
		private bool checkTargetMatch(ArrayList loop)
		{
			bool matched = false;
			int[] checkTile;
			int[] compareTile;

			// Time-attack games have no targets.
			if (gameType != GameType.standard)
			{
				return false;
			}
			// base condition, 'matched' gets set to false if we encounter a tile that doesnt match
			matched = true;

			for (int i = 0; i < loop.Count && matched != false; i++)
			{
				checkTile = (int[])loop[i];
				bool thisMatchSet = false;

				for (int j = 0; j < targetTiles.Count; j++)
				{
					compareTile = (int[])targetTiles[j];

					// check with the wildcard - x and y must match though (as it'll be on a passed through loop)
					if (compareTile[2] == 0)
					{
						// check to see if its the same location: wild card or not, the tile we pass over needs to be over the same location.
						if (checkTile[0] == compareTile[0] && checkTile[1] == compareTile[1])
						{
							// it is either the wildcard tile
							if (tiles[checkTile[0], checkTile[1]].id == compareTile[2] && tiles[checkTile[0], checkTile[1]].orient == compareTile[3])
							{
								thisMatchSet = true;
								break;
							}
							// or a straight through orgiginal level tile
							else if (tiles[checkTile[0], checkTile[1]].id == 1)
							{
								thisMatchSet = true;
								break;
							}
						}
					}
					// regular non-wildcard tile
					else
					{
						// just a normal, non-wildcard type check?
						if (checkTile[0] == compareTile[0] && checkTile[1] == compareTile[1] &&
							tiles[checkTile[0], checkTile[1]].id == compareTile[2] && tiles[checkTile[0], checkTile[1]].orient == compareTile[3])
						{
							thisMatchSet = true;
							break;
						}
					}
				}
				
				// if we didn't find this tile in the target list, abandon the search.
				if (thisMatchSet == false)
					matched = false;
			}
			return matched;
		}

		#endregion

		private void addTiles()
		{
			int tilesToAdd = 0;
			while (tilesToAdd == 0)
			{
				// going along the row, check that it is vacant. 
				for (int pos = 0; pos < boardHeight; pos++)
				{
					// find out the number of tiles to add, push the rest down and add that number 
					// at the top of the screen in their proper positions, at once! - well, not at once.
					// Do; then set flag to notify we're done.
					if (tiles[addProgress, pos] == null)
					{
						tilesToAdd++;
					}
				}

				if (tilesToAdd > 0)
				{
	 				// Fills the empty top cells of column addProgress, starting each tile above
	 				// the board. For example, with two missing, posB 1 starts at y = -39 and posB
	 				// 0 at y = -78. Entries queued in requiredTile, {id, orient}, are used first
	 				// in order.
	 				for (int posB = tilesToAdd - 1; posB >= 0; posB--)
					{
						// take out the first tile, and add it to the board.
						if (requiredTile.Count > 0)
						{
							int[] required = (int[])requiredTile[0];
							int x = addProgress * tileGameSize;
							int y = (posB - tilesToAdd) * tileGameSize;
							tiles[addProgress, posB] = new Tile(required[0], x, y, addProgress, posB, required[1], true, true, this);
							requiredTile.RemoveAt(0);
						}
						else
						{
							newTile(addProgress, posB, posB - tilesToAdd);
						}
					}

					totalRemoved -= tilesToAdd;
				}
				// Advances even after adding, so each call fills at most one column. A column with
				// no empty cell is skipped within the same call.
				addProgress++;
			}
		}


		/// <summary>
		/// This method just checks to see where we are in the dropping sequence and calls the appropriate
		/// part of the code.
		/// </summary>
		public void dropCount()
		{
			// Cells that just moved seed checkSet, so the next scan starts where the board
			// changed.
			foreach (Tile moved in moving)
				checkSet.Add(moved.coords);

			moving.Clear();

			switch (gameState)
			{
				case GameState.firstDrop:
					gameState = GameState.ready;
					scanBoard();
					break;
				case GameState.dropping:
					addTiles();
					gameState = GameState.adding;
					break;
				case GameState.adding:
					// totalRemoved counts refilled cells back down to 0. Until then, each finished
					// drop refills the next column.
					if (totalRemoved <= 0)
					{
						addProgress = 0;
						gameState = GameState.ready;
						scanBoard();
					}
					else
						addTiles();
					break;
                default:
					break;
			}
		}
        

		/// <summary>
		/// Called when a level has been finished.
		/// </summary>
		private void levelUp()
		{
			level++;
			newLevel = true;
			if (controller.GameSound) Sound.PlaySfx(levelSound);
			
			// The bonus is the unused clock. For example, finishing at timer 120 adds 180.
			updateScore(timeOver - timer, false);
			
			// set up the transition.
			targetTiles.Clear();
			gameState = GameState.transition;
			timer = 0;

			// not strictly necessary - could probably have removed the tiles at the start of the level anyway
			totalRemoved = 0;
			// checkSet is left alone: a scanBoard that found this loop still trims it on return.

			// Past the last level the game ends and level wraps to 0.
			if (level > gameLevels.NoLevels)
			{
				level = 0;
				inPlay = false;
			}
		}

		/// <summary>
		/// Convenience function to call updateScore() on it's covert version.
		/// </summary>
		/// <param name="addOn"></param>
		private void updateScore(int addOn, bool toScreen)
		{
			updateScore(addOn, toScreen, lastClick[0], lastClick[1]);
		}

		/// <summary>
		/// Functions that updates the score on screen.
		/// </summary>
		/// <param name="addOn"></param>
		private void updateScore(int addOn, bool toScreen, int x, int y)
		{
			score += addOn;
			if (toScreen && gameType != GameType.standard)
			{
				// Keeps a 40 px label inside the board: x at most 207, y between 23 and 217.
				x = (x + 40 > 237) ? 207 : x;
				y = (y < 23) ? 23 : (y > 217) ? 217 : y;
				
				bonuses.Add(new BonusLabel(x, y, BonusLabel.BonusType.score, addOn, this));
			}
		}

		private void moveTimer_Tick()
		{
			// t runs 0 to 8, nine animation frames, and the tenth frame resets and hands over to
			// dropCount. Each drop lasts 400 ms at 25 fps.
			if (t <= moveSteps)
			{
				foreach (Tile tile in moving)
					tile.moveTile(t, moveSteps);

				t++;
			}
			else
			{
				t  = 0.0d;
                if (controller.GameSound) Sound.PlaySfx(dropSound);
				dropCount();
			}
		}

		/// <summary>
		/// Main, key loop that performs renders the game and manages the game screen. Runs while 'inPlay' is true.
		/// </summary>
		public void gamePlayHandler()
		{
			setBoard();

			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream fd = thisExe.GetManifestResourceStream(thisExe.GetName().Name + ".font.fnt");
			scoreFont = new GXFont(fd);

			// wait for the loading thread to finish.
			// DrawLoading sets drawThread to null when it finishes, so this spins until the
			// loading thread has stopped drawing.
			while (drawThread != null) {}
			DrawFrame();

			int before = Environment.TickCount;
			int target = 1000 / 25;
			int alarmCheck = 0;

			while (inPlay)
			{
				// 25 frames per second.
				if (gameState == GameState.ready || gameState == GameState.sliding)
				{
					// redraw target when we need to.
					if (newLevel)
					{
						newLevel = false;
						DrawTarget();
					}

					// up the timer
					if (frameCount % timerInterval == 0)
						timer++;

					// stage the states for Time Attack mode.
					if (timer % 100 == 0)
					{
						if (gameType != GameType.standard)
						{
							level += 5;
							timer++;
						}

					}
					// GAME OVER or LEVELUP.
					else if (timer >= timeOver)
					{
						inPlay = false;
						break;
					}

					frameCount++;
				}

				renderScreen();
				Draw();

				// run the alarm
				if (controller.GameSound && timer > (timeOver - timeAlarm) && Environment.TickCount - alarmCheck > 1000)
				{
					Sound.PlaySfx(alarmSound);
					alarmCheck = Environment.TickCount;
				}

				// Sleeps whatever is left of the 40 ms frame budget. A frame that overran gets no
				// sleep.
				int remaining = before + target - Environment.TickCount; 
				if (remaining > 0)
				{
					Thread.Sleep(remaining);
				}
				before = Environment.TickCount;

				// The loop owns the thread, so queued window messages are only handled here,
				// between frames.
				Application.DoEvents();
			}

			controller.score = score;
			controller.level = level;
			
		}

		private void renderScreen()
		{
			switch (gameState)
			{
				case GameState.sliding:
					DoSlide();
					break;
				case GameState.dropping:
					moveTimer_Tick();
					break;
				case GameState.firstDrop:
					moveTimer_Tick();
					break;
				case GameState.adding:
					moveTimer_Tick();
					break;
				case GameState.transition:
					endTransition();
					break;
			}			

			DoBonusMsg();

		}

		private void DoBonusMsg()
		{
			ArrayList toRemove = new ArrayList(bonuses.Count);

			foreach (BonusLabel bl in bonuses)
			{
				if (!bl.animate())
					toRemove.Add(bl);
			}

			// Removal is a second pass because an ArrayList can't be changed while it is being
			// enumerated.
			if (toRemove.Count > 0)
			{
				foreach (BonusLabel bl in toRemove)
				{
					bonuses.Remove(bl);
				}
			}
		}

		private void DoSlide()
		{
			if (currentSlideTile.tileState == Tile.TileState.active)
			{
				gameState = GameState.ready;
				// Only the slid tile is checked, not the whole board.
				checkBoard(currentSlideTile.coords);
			}
			else
				currentSlideTile.manageTile();
		}

		private void endTransition()
		{
			// creates the fade effect
			if (alpha >= 256)
			{
				gx.BeginDraw();
				gx.DrawFilledRect(new Rectangle(topx, topy, 234, 234), Color.Black);
				gx.EndDraw();

				alpha = 2;
				setBoard();
			}
			else
			{
				// alpha doubles from 2 each frame. Once it reaches 256, the next frame blacks out
				// the board and deals the next level.
				alpha += alpha;

				gx.BeginDraw();
				
				gx.SetDrawModes(GXGraphics.DrawFlags.ALPHA);
				gx.Alpha = (byte)Math.Min(alpha, 255);
				gx.DrawFilledRect(new Rectangle(topx, topy, 234, 234), Color.Black);
				gx.ClearDrawModes(GXGraphics.DrawFlags.ALPHA);

				gx.EndDraw();
			}
		}

		private void clearTarget()
		{
			gx.BeginDraw();
			gx.DrawBitmap(0, 0, previewGrab); 

			previewGrab.Dispose();
			previewGrab = null;
			gx.EndDraw();
			targetVisible = false;
		}

		private void DrawTarget()
		{
			// Saves the board first so clearTarget can blit it back. clearTarget needs previewGrab
			// set, so it runs only while targetVisible is true.
			previewGrab = new GXBitmap(237, 237);
			gx.CaptureScreen(previewGrab);

			gx.BeginDraw();
			// fade out the screen
			gx.SetDrawModes(GXGraphics.DrawFlags.ALPHA);
			gx.Alpha = 128;
			gx.SetDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
			// The top-left pixel is taken as the transparent key. Overlay cells are picked by
			// column orient - 1 and row id.
			gx.SetSourceKey(overlayTiles.GetPixel(0, 0));

			foreach (int[] filled in targetTiles)
				gx.DrawBitmap(filled[0] * tileGameSize + topx, filled[1] * tileGameSize + topy, new Rectangle((filled[3] - 1) * tileGameSize, filled[2] * tileGameSize, tileGameSize, tileGameSize), overlayTiles);

			gx.ClearDrawModes(GXGraphics.DrawFlags.ALPHA);
			gx.ClearDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
			gx.EndDraw();
			targetVisible = true;
		}

		private void DrawLoading()
		{
			while (loading)
			{
				gx.BeginDraw();

				loadTile.Update(Environment.TickCount);
				gx.DrawAnimation(80 + 12, 80 + 52, loadTile);

				gx.EndDraw();
			}

			// Cleared before loadTile is released. gamePlayHandler waits on this being null.
			drawThread = null;
            loadTile.Dispose();
            loadTile = null;
		}

		private void DrawRemove(ArrayList setToRemove, bool toScreen)
		{
			gx.BeginDraw();
			
			foreach (int[] set in setToRemove)
				gx.DrawFilledRect(new Rectangle(set[0] * tileGameSize + topx, set[1] * tileGameSize + topy, tileGameSize, tileGameSize), Color.Black);

		}

		/// <summary>
		/// Function to re-blit the old saved screen when paused.
		/// </summary>
		public void DrawRefresh()
		{
			// Outside pause, the saved screen is put back once and released. While paused it is
			// kept for the resume in toolBar_Click.
			if (gameState != GameState.paused)
			{
				if (screenGrab != null)
				{
					gx.BeginDraw();

					gx.DrawBitmap(0, 0, screenGrab);
					screenGrab.Dispose();
					screenGrab = null;
					
					gx.EndDraw();
				}
			}
			else
			{
				if (screenGrab != null)
				{
					gx.BeginDraw();

					gx.DrawBitmap(0, 0, screenGrab);
					gx.DrawFilledRect(new Rectangle(topx, topy, 234, 234), Color.Black);
		

					Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();

					GXBitmap logo = new GXBitmap(thisExe.GetManifestResourceStream("nTrap.graphics.nTrap.bmp"), gx);
					gx.DrawBitmap(80, 80 + 24, logo);
					logo.Dispose();


					GXBitmap pauseButton = new GXBitmap(thisExe.GetManifestResourceStream("nTrap.graphics." + tileTheme + ".pause_d.bmp"), gx);
					gx.DrawBitmap(gameControlBtns[(int)ControlBtns.pause].X, gameControlBtns[(int)ControlBtns.pause].Y, pauseButton);
					pauseButton.Dispose();

					gx.EndDraw();
				}
			}
		}

		/// <summary>
		/// Draws the blank game frame upon first entry.
		/// </summary>
		public void DrawFrame()
		{
			gx.BeginDraw();
			gx.DrawBitmap(0, 0, new GXBitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("nTrap.graphics." + tileTheme + ".gamescreen.bmp"), gx));
			gx.DrawBitmap(0, 237, scoreBoard);
			gx.EndDraw();
		}

		/// <summary>
		/// Seperate from Draw() which runs the main loop.  This function is only called upon
		/// entering TapTrap again with 'pause' flag on.
		/// </summary>
		public void DrawAll()
		{
			gx.BeginDraw();

			// initial frame background, and timer
			gx.DrawBitmap(0, 0, new GXBitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("nTrap.graphics." + tileTheme + ".gamescreen.bmp"), gx));
			gx.DrawBitmap(0, 237, scoreBoard);
			
			if (gameState != GameState.paused)
			{
				// fill in the faded ixon background
				gx.DrawFilledRect(new Rectangle(topx, topy, 234, 234), Color.Black);

				// draw loops and original tiles
				for (int i = 0; i <= tiles.GetUpperBound(0); i++)
					for (int j = 0; j <= tiles.GetUpperBound(1); j++)
						gx.DrawBitmap(tiles[i, j].x + topx, tiles[i, j].y + topy, new Rectangle(tiles[i, j].imageSource[0], tiles[i, j].imageSource[1], tileGameSize, tileGameSize), flatTileImages);
			}
			else
			{
				gx.SetDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
				gx.SetSourceKey(timerBarImage.GetPixel(timerBarImage.Width - 1, 0));

				// The bar is cut from the left in proportion to elapsed time. At timer 150 half of
				// it is gone.
				int tick = timer * timerBarImage.Width / timeOver;
				gx.DrawBitmap(12, 237 + 25, new Rectangle(tick, 0, timerBarImage.Width - tick, timerBarImage.Height), timerBarImage);

				gx.ClearDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
				
				if (gameType != GameType.standard)
					gx.DrawText(score.ToString(), Color.White, 12 + 38, 237 + 61, scoreFont);
				else
					gx.DrawText(level.ToString(), Color.White, 170, 237 + 61, scoreFont);

				gx.DrawFilledRect(new Rectangle(topx, topy, 234, 234), Color.Black);

				Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
				gx.DrawBitmap(80, 80 + 24, new GXBitmap(thisExe.GetManifestResourceStream("nTrap.graphics.nTrap.bmp"), gx));

				gx.DrawBitmap(gameControlBtns[(int)ControlBtns.pause].X, gameControlBtns[(int)ControlBtns.pause].Y, new GXBitmap(thisExe.GetManifestResourceStream("nTrap.graphics." + tileTheme + ".pause_d.bmp"), gx));
							
				
			}
						

			gx.EndDraw();
		}

		private void Draw()
		{
			if (gameState == GameState.paused)
				return;

			gx.BeginDraw();

			// fix any potential open spaces left by messages or sprites that have moved over a tile that hasn't been redrawn
			foreach (BonusLabel bonus in bonuses)
			{	
				// Turns the label's pixel box, plus a 2 px margin, into grid cells. For example, X
				// = 80 with width 40 covers columns 78/39 = 2 to 122/39 = 3.
				int startX = (bonus.X - 2) / tileGameSize;
				int startY = (bonus.oldY - 2) / tileGameSize;

				int x1 = (bonus.X + bonus.width + 2) / tileGameSize;
				int y1 = (bonus.oldY + bonus.height + 2) / tileGameSize;
				
				for (int i = startX; i <= x1 && i < boardWidth; i++)
				{
					for (int j = startY; j <= y1 && j < boardHeight; j++)
					{
						// Painted black when the cell is empty, vacant, or its tile is still above
						// its cell during a drop.
						if (tiles[i, j] == null || tiles[i, j].y < j * tileGameSize || tiles[i,j].id == -1)
						{
							gx.DrawFilledRect(new Rectangle(i * tileGameSize + topx, j * tileGameSize + topy, tileGameSize, tileGameSize), Color.Black);
						}
						else
							gx.DrawBitmap(tiles[i, j].x + topx, tiles[i, j].y + topy, new Rectangle(tiles[i, j].imageSource[0], tiles[i, j].imageSource[1], tileGameSize, tileGameSize), flatTileImages);
					}
				}
			}


			// draw the elements in gameState
			switch (gameState)
			{
				case GameState.sliding:
					// clear the place on the grid we're leaving 
					if (currentSlideTile.slideDirection > 2)
					{
						gx.DrawFilledRect(new Rectangle(currentSlideTile.oldPos + topx, currentSlideTile.y + topy, tileGameSize, tileGameSize), Color.Black);
					}
					else
					{
						gx.DrawFilledRect(new Rectangle(currentSlideTile.x + topx, currentSlideTile.oldPos + topy, tileGameSize, tileGameSize), Color.Black);
					}

					// draw the sliding tile
					gx.DrawBitmap(currentSlideTile.x + topx, currentSlideTile.y + topy, new Rectangle(currentSlideTile.imageSource[0], currentSlideTile.imageSource[1], tileGameSize, tileGameSize), flatTileImages);

					break;
				case GameState.firstDrop:
					// only display on moving tiles
					foreach (Tile t in moving)
					{
						if (t.y > -tileGameSize)
						{
							// i is how far the tile still sits above the board. It clips the
							// source so only the visible part is drawn. For example, y = -10 draws
							// the lower 29 rows at the board top.
							int i = (t.y < 0) ? t.y : 0;
							if (t.id >= 0)
								gx.DrawBitmap(t.x + topx, t.y + topy - i, new Rectangle(t.imageSource[0], t.imageSource[1] - i, tileGameSize, tileGameSize + i), flatTileImages);
							else
								gx.DrawFilledRect(new Rectangle(t.x + topx, t.oldY + topy - i, tileGameSize, tileGameSize + i), Color.Black);
						}
					}
                    break;
				case GameState.dropping:
					// clear away verticle sliding tile, and draw approriately
					foreach (Tile t in moving)
					{
						if (t.y > -tileGameSize)
						{
							int i = (t.y < 0) ? t.y : 0;

							if (t.id >= 0)
							{
								if (t.oldY >= 0)
									gx.DrawFilledRect(new Rectangle(t.x + topx, t.oldY + topy - i, tileGameSize, tileGameSize + i), Color.Black);
			
								gx.DrawBitmap(t.x + topx, t.y + topy - i, new Rectangle(t.imageSource[0], t.imageSource[1] - i, tileGameSize, tileGameSize + i), flatTileImages);
							}
							// draw in any vacant tiles
							else
								gx.DrawFilledRect(new Rectangle(t.x + topx, t.oldY + topy - i, tileGameSize, tileGameSize + i), Color.Black);
						}
					}
					break;
				case GameState.adding:
					
					foreach (Tile t in moving)
					{
						if (t.y > -tileGameSize)
						{
							int i = (t.y < 0) ? t.y : 0;
							gx.DrawBitmap(t.x + topx, t.y + topy - i, new Rectangle(t.imageSource[0], t.imageSource[1] - i, tileGameSize, tileGameSize + i), flatTileImages);
						}
					}
					break;
			}

			// draw messages
			gx.SetDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
			gx.SetSourceKey(bonusImages.GetPixel(0,0));
			foreach (BonusLabel bl in bonuses)
			{
				if (bl.last == false)
				{
					if (bl.bonusType == BonusLabel.BonusType.score)
						gx.DrawText(bl.text, Color.Yellow, bl.X, bl.Y, scoreFont);
					else
						gx.DrawBitmap(bl.X + topx, bl.Y + topy, new Rectangle(bl.labelImg[0], bl.labelImg[1], bl.width, bl.height), bonusImages);

					
				}
			}
			gx.ClearDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
			
			// draw the ActionBox Stuff.
			if (gameState == GameState.ready)
			{
				// draw the frame
				gx.DrawBitmap(0, 237, new Rectangle(0, 0, scoreBoard.Width, scoreBoard.Height), scoreBoard);
				
				// draw the timer
				gx.SetDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
				gx.SetSourceKey(timerBarImage.GetPixel(timerBarImage.Width - 1, 0));

				int tick = timer * timerBarImage.Width / timeOver;
				gx.DrawBitmap(12, 237 + 25, new Rectangle(tick, 0, timerBarImage.Width - tick, timerBarImage.Height), timerBarImage);

				gx.ClearDrawModes(GXGraphics.DrawFlags.TRANSPARENT);
				if (gameType != GameType.standard)
					gx.DrawText(score.ToString(), Color.White, 12 + 38, 237 + 61, scoreFont);
				else
					gx.DrawText(level.ToString(), Color.White, 170, 237 + 61, scoreFont);
			}

			gx.EndDraw();
		}

		public void keyPad(KeyEventArgs keyP)
		{
			if (gameState != GameState.ready)
				return;
		
			switch(keyP.KeyData)
			{
				case System.Windows.Forms.Keys.Left:
					// Each arrow moves the neighbour on the opposite side into the vacant cell.
					// Left takes the tile to its right.
					if (vacant[0] + 1 >= boardWidth) return;
					slideTile(vacant[0] + 1, vacant[1]);
					break;
				case System.Windows.Forms.Keys.Right:
					if (vacant[0] - 1 < 0) return;
					slideTile(vacant[0] - 1, vacant[1]);
					break;
				case System.Windows.Forms.Keys.Down:
					if (vacant[1] - 1 < 0) return;
					slideTile(vacant[0], vacant[1] - 1);
					break;
				case System.Windows.Forms.Keys.Up:
					if (vacant[1] + 1 >= boardHeight) return;
					slideTile(vacant[0], vacant[1] + 1);
					break;
				case System.Windows.Forms.Keys.Enter:
					toolBar_Click((int)ControlBtns.target);
					break;
			}
		}
		private void slideTile(int tileI, int tileJ)
		{
			if (targetVisible) clearTarget();

			// canMove returns 0 when the tile can't move into the vacant cell, and nothing
			// changes.
			int direction = tiles[tileI, tileJ].canMove(vacant);

			if (direction != 0)
			{
				currentSlideTile = tiles[tileI, tileJ];
				tiles[tileI, tileJ].TileClick(direction);
				// The moved tile takes the vacant cell. Its old cell gets a new vacant Tile with
				// id -1, and vacant points there.
				tiles[vacant[0], vacant[1]] = tiles[tileI, tileJ];
				vacant = new int[] { tileI, tileJ };
				tiles[tileI, tileJ] = new Tile(-1, tileI * tileGameSize, tileJ * tileGameSize, tileI, tileJ, 0, false, false, this);

				gameState = GameState.sliding;
                if (controller.GameSound) Sound.PlaySfx(spinSound);
			}
		}

		public void tileClick(int eX, int eY)
		{
			// user has clicked on the tile area.
			if (eX >= topx && eX < 237 && eY >= topy && eY < 237)
			{
				if (gameState != GameState.ready) return;

				lastClick = new int[2] { eX, eY };

				int x = eX - topx;
				int y = eY - topy;

				// Board pixels start at 3 and each cell is 39 px. For example, eX = 45 gives x =
				// 42, column 1.
				int tileI = x / tileGameSize;
				int tileJ = y / tileGameSize;
				slideTile(tileI, tileJ);
			}
			// check for buttons
			else
			{
				for (int i = 0; i < gameControlBtns.Length; i++)
				{
					if (gameControlBtns[i].wasClicked(eX, eY))
					{
						toolBar_Click(i);
						break;
					}
				}
			}

		}
		public void toolBar_Click(int id)
		{
			switch (id)
			{
				case (int)ControlBtns.pause:
					if (gameState == GameState.paused)
					{
						gameState = GameState.ready;
				
						gx.BeginDraw();
						gx.DrawBitmap(0, 0, screenGrab);
						screenGrab.Dispose();
						screenGrab = null;
						gx.EndDraw();
						break;
					}
					else if (gameState == GameState.ready)
					{
						gameState = GameState.paused;
						// The whole screen is saved before the pause overlay so resuming can
						// restore it.
						screenGrab = new GXBitmap(gx.ScreenWidth, gx.ScreenHeight);
						gx.CaptureScreen(screenGrab);
						gx.BeginDraw();

						gx.DrawFilledRect(new Rectangle(topx, topy, 234, 234), Color.Black);
				

						gx.DrawBitmap(gameControlBtns[(int)ControlBtns.pause].X, gameControlBtns[(int)ControlBtns.pause].Y, new GXBitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("nTrap.graphics." + tileTheme + ".pause_d.bmp"), gx));

						gx.EndDraw();

					}
					break;

				case (int)ControlBtns.exit:
					// Captured before the dialog so DrawRefresh can repaint what the message box
					// covered; while paused, the board saved by the pause is kept for the resume.
					// Any answer other than No ends the game.
					if (gameState != GameState.paused)
					{
						screenGrab = new GXBitmap(gx.ScreenWidth, gx.ScreenHeight);
						gx.CaptureScreen(screenGrab);
					}
					if (MessageBox.Show("Are you sure you want to exit this game?", "nTrap", System.Windows.Forms.MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.No)
					{
						inPlay = false;
					}
					break;
				case (int)ControlBtns.target:
					// standard mode only
					if (gameState != GameState.ready || gameType != GameType.standard)
						return;
						
					if (targetVisible)
						clearTarget();
						
			 		else
						DrawTarget();

					break;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Call the virtual dispose function.  Pass true as the param
			// as we want to clean up resources AND memory here.
			Dispose(true);

			// Now suppress the finalization step since we've already 
			// cleaned up after ourselves.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Releases the graphics and sound objects once.
			if (!this.disposed)
			{
				if (gx != null)
				{
					gx.Dispose();
					flatTileImages.Dispose();
					prizeImage.Dispose();
					bonusImages.Dispose();
					timerBarImage.Dispose();
					scoreBoard.Dispose();
					overlayTiles.Dispose();
					if (previewGrab != null) previewGrab.Dispose();
					if (screenGrab != null) screenGrab.Dispose();
					if (scoreFont != null) scoreFont.Dispose();
                    gx = null;
					flatTileImages = null;
					prizeImage = null;
					bonusImages = null;
					timerBarImage = null;
					scoreBoard = null;
				}

				if (Sound != null)
				{
					Sound.Dispose();
					if (dropSound != null) dropSound.Dispose();
					if (loopSound != null) loopSound.Dispose();
					if (prizeSound != null) prizeSound.Dispose();
					if (levelSound != null) levelSound.Dispose();
					if (clockSound != null) clockSound.Dispose();
					if (skullSound != null) skullSound.Dispose();
					if (spinSound != null) spinSound.Dispose();
					if (alarmSound != null) alarmSound.Dispose();

					Sound = null;
					dropSound = null;
					loopSound = null;
					prizeSound = null;
					levelSound = null;
					clockSound = null;
					skullSound = null;
					spinSound = null;
					alarmSound = null;

				}
			}
			this.disposed = true;
		}

		#endregion

		// Destructor
		~Game()
		{
			// Call the virtual dispose function.  Pass false as the param
			// as we only want to clean up resources here, not memory.
			Dispose(false);
		}

	
	}
}
