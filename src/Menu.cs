/*
 * Draws the setup screen and turns taps into a tile-set choice, an audio toggle or a move to
 * another screen. Each choice is written both to the mainForm fields the game reads (gameTheme,
 * GameSound) and, through SetSetting, into the in-memory settings document, which
 * GameSettings.Save writes to disk. doUpdate repaints the whole screen after each change: the
 * audio icon is painted into the kept background bitmap itself, then the background is copied out
 * and the tile highlight is drawn over it on screen. Dispose releases the four bitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace nTrap
{
    /// <summary>
    /// Setup menu: lets the player pick a tile set, toggle audio and move to the other screens.
    /// </summary>
    public class Menu : IDisposable
    {
        private Bitmap menuScreen;
        private Bitmap tileHighlight;
        private Bitmap audioOff;
        private Bitmap audioOn;
        private mainForm game;
        private int currentTile;
        /// <summary>
        /// Indexes into menuItemLoc. The four tile sets form a 2×2 grid, with gel and green on the
        /// top row and donut and circuit below, which is why donut is 2 and circuit is 3.
        /// </summary>
        private const int gel_btn = 0;
        private const int green_btn = 1;
        private const int circuit_btn = 3;
        private const int donut_btn = 2;
        private const int audio_btn = 4;
        private const int begin_btn = 5;
        private const int help_btn = 6;
        private const int scores_btn = 7;
        private const int exit_btn = 8;


        /// <summary>
        /// Rows are left, top, right, bottom in screen pixels, in the order given by the constants
        /// above.
        /// </summary>
        private int[][] menuItemLoc = new int[][]{
            new int [] { 79, 41, 118, 80 }, 
            new int [] { 124, 41, 165, 78 }, 
            new int [] { 79, 86, 118, 125 },
            new int [] { 124, 86, 165, 124 }, 
            new int [] { 103, 152, 139, 188 }, 
            new int [] { 108, 221, 134, 246 }, 
            new int [] { 18, 279, 41, 302 }, 
            new int [] { 110, 279, 133, 302 }, 
            new int [] { 200, 279, 224, 302 } };

        public Menu(mainForm parentHandle)
        {
            game = parentHandle;

            // A theme not listed here leaves currentTile at its default of 0, so the gel tile is
            // highlighted.
            switch (game.gameTheme)
            {
                case "gel":
                    currentTile = gel_btn; break;
                case "circuit":
                    currentTile = circuit_btn; break;
                case "donut":
                    currentTile = donut_btn; break;
                case "green":
                    currentTile = green_btn; break;
            }
            Assembly asm = Assembly.GetExecutingAssembly();
            menuScreen = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.menu.jpg"));
            tileHighlight = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.tile_select.png"));
            audioOff = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.audio_off.png"));
            audioOn = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.audio.png"));
            doUpdate();
        }


        /// <summary>
        /// Update the game graphics
        /// </summary>
        public void doUpdate()
        {
            //draw bg
            Graphics buffer = Graphics.FromImage(menuScreen);
            // The icon is drawn into menuScreen rather than onto the screen, so the background
            // bitmap keeps the last audio state and each call overwrites the same spot.
            if (!game.GameSound)
                buffer.DrawImage(audioOff, menuItemLoc[audio_btn][0], menuItemLoc[audio_btn][1]);
            else
                buffer.DrawImage(audioOn, menuItemLoc[audio_btn][0], menuItemLoc[audio_btn][1]);

            //show it
            game.grfx.DrawImage(menuScreen, 0, 0);

            // Black pixels of the highlight frame are skipped. The highlight itself is drawn only
            // on screen, 4 pixels up and left of the tile's corner; because the background is
            // copied out first, the previous highlight disappears on each redraw.
            ImageAttributes att = new ImageAttributes();
            att.SetColorKey(Color.Black, Color.Black);

            
            //draw current tile pack highlight
            game.grfx.DrawImage(tileHighlight, new Rectangle(menuItemLoc[currentTile][0] - 4, menuItemLoc[currentTile][1] - 4, tileHighlight.Width, tileHighlight.Height), 0, 0, tileHighlight.Width, tileHighlight.Height, GraphicsUnit.Pixel, att);
            
            //free our stuffs!
            buffer.Dispose();
            att.Dispose();
        }


        /// <summary>
        /// Control the mouse clicks
        /// </summary>
        /// <param name="x">x coordinate of the click</param>
        /// <param name="y">y coordinate of the click</param>
        public void MenuItem_Click(int x, int y)
        {
            for (int i = 0; i < menuItemLoc.Length; i++)
            {
                // Bounds are inclusive on all four sides, and the rectangles do not overlap, so at
                // most one case runs per tap.
                if (x >= menuItemLoc[i][0] & x <= menuItemLoc[i][2] & y >= menuItemLoc[i][1] & y <= menuItemLoc[i][3])
                    switch (i)
                    {
                        case gel_btn:
                            // Tapping the set already in use does nothing. doUpdate reads only
                            // currentTile, so it can run before gameTheme changes.
                            if (game.gameTheme != "gel")
                            {
                                currentTile = gel_btn;
                                doUpdate();
                                game.gameTheme = "gel";
                                // Stores the set name under Theme, which the GameSettings
                                // constructor reads back at start-up.
                                game.gameSettings.SetSetting("Theme", game.gameTheme);
                            }
                            break;
                        case green_btn:
                            if (game.gameTheme != "green")
                            {
                                currentTile = green_btn;
                                doUpdate();
                                game.gameTheme = "green";
                                game.gameSettings.SetSetting("Theme", game.gameTheme);
                            }
                            break;
                        case donut_btn:
                            if (game.gameTheme != "donut")
                            {
                                currentTile = donut_btn;
                                doUpdate();
                                game.gameTheme = "donut";
                                game.gameSettings.SetSetting("Theme", game.gameTheme);
                            }
                            break;
                        case circuit_btn:
                            if (game.gameTheme != "circuit")
                            {
                                currentTile = circuit_btn;
                                doUpdate();
                                game.gameTheme = "circuit";
                                game.gameSettings.SetSetting("Theme", game.gameTheme);
                            }
                            break;
                        case audio_btn:
                            // The flag is stored as True or False by bool.ToString, the form
                            // GameSettings later reads with bool.Parse; if that parse fails, the
                            // sound flag keeps its earlier value.
                            game.GameSound = !game.GameSound;
                            game.gameSettings.SetSetting("Audio", game.GameSound.ToString());
                            doUpdate();
                            break;
                        // The remaining buttons only pass a screen keyword to mainForm.exitMenu;
                        // this menu keeps no other state for them.
                        case begin_btn:
                            game.exitMenu("play");
                            break;
                        case exit_btn:
                            game.exitMenu("title");
                            break;
                        case scores_btn:
                            game.exitMenu("scores");
                            break;
                        case help_btn:
                            game.exitMenu("help");
                            break;
                    }
            }
        }

        /// <summary>
        /// Frees the four bitmaps loaded in the constructor; the Graphics and ImageAttributes used
        /// in doUpdate are freed at the end of each call.
        /// </summary>
        public void Dispose()
        {
            menuScreen.Dispose();
            tileHighlight.Dispose();
            audioOff.Dispose();
            audioOn.Dispose();
        }
    }
}
