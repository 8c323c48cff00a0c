/*
 * Draws one high-score table on the shared drawing surface and lets the player cycle through the
 * timed-mode tables or leave for the title or play screens. The constructor picks a table, fetches
 * its rows from gameSettings.GetAllScores and draws them; each later tap on the cycle button
 * repeats that fetch-and-draw for the next table. Rows are string arrays of name, level and score
 * in stored order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace nTrap
{
    
    /// <summary>
    /// Displays to the user all the high scores attained by any user.
    /// </summary>
    public class HighScores: IDisposable
    {
        private mainForm game;
        /// <summary>
        /// Three hotspots, built as left, top, right, bottom: back to the title screen, the play
        /// menu, and the next table.
        /// </summary>
        private Button[] menuItemLoc = new Button[3];
        private Font scoreFont = new Font("Arial", 10f, FontStyle.Bold);
        private Brush scoreBrush = new SolidBrush(Color.White);

        private Game.GameType displayStatus;
        private int[] startPoint = new int[] { 10, 70 };
        private ArrayList scoreList;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gameHandle">main controler</param>
        public HighScores(mainForm gameHandle)
        {
            game = gameHandle;

            //Define the menu item locations
            menuItemLoc[0] = new Button(10, 290, 30, 307);
            menuItemLoc[1] = new Button(109, 278, 137, 304);
            menuItemLoc[2] = new Button(212, 279, 231, 302);

            // The standard table is not chosen here: coming from a levels game opens the small
            // table instead, and the cycle below only visits small, medium and large.
            displayStatus = game.gameMode == Game.GameType.standard ? Game.GameType.small : game.gameMode;
            scoreList = game.gameSettings.GetAllScores(displayStatus);
            renderList(displayStatus, scoreList);
        }


        /// <summary>
        /// Draws the list of high scores according to the gameType
        /// </summary>
        /// <param name="gameType">Type of game displayed</param>
        private void renderList(Game.GameType gameType, ArrayList scores)
        {
            //draw bg
            Assembly asm = Assembly.GetExecutingAssembly();
            // The background name comes from the mode name, so showing medium loads
            // nTrap.graphics.highScore_medium.jpg; each shown mode needs its own image resource.
            Bitmap hsbg = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.highScore_" + this.displayStatus.ToString() +".jpg"));
            game.grfx.DrawImage(hsbg, 0, 0);
            hsbg.Dispose();

            //draw scores
            for (int i = 0; i < scores.Count; i++)
            {
                string[] line = (string[])scores[i];
                // Only name and score are drawn. Names are cut to 10 characters and rows sit 15
                // pixels apart, so row 2 is drawn at y = 100 with its score at x = 160.
                game.grfx.DrawString(line[0].Substring(0, (line[0].Length > 10 ? 10 : line[0].Length )), scoreFont, scoreBrush, new Rectangle(startPoint[0], startPoint[1] + (15 * i), 195, 100));
                game.grfx.DrawString(line[2], scoreFont, scoreBrush, new Rectangle(startPoint[0] + 150, startPoint[1] + (15 * i), 195, 100));
            }
            
        }


        /// <summary>
        /// Controler for menu selections
        /// </summary>
        /// <param name="x">x coordinate of the click</param>
        /// <param name="y">y coordinate of the click</param>
        public void MenuItem_Click(int x, int y)
        {
            for (int i = 0; i < menuItemLoc.Length; i++)
                if (menuItemLoc[i].wasClicked(x, y ))
                    switch (i)
                    {
                        case 0:
                            game.exitMenu("title");
                            break;
                        case 1:
                            game.exitMenu("play");
                            break;
                        case 2:
                            // Cycles small to medium to large and back to small, then re-reads the
                            // table so the list on screen matches displayStatus.
                            switch (displayStatus)
                            {
                                case Game.GameType.small:
                                    displayStatus = Game.GameType.medium;
                                    break;
                                case Game.GameType.medium:
                                    displayStatus = Game.GameType.large;
                                    break;
                                case Game.GameType.large:
                                    displayStatus = Game.GameType.small;
                                    break;
                            }
                            scoreList = game.gameSettings.GetAllScores(displayStatus);
                            renderList(displayStatus, scoreList);
                            break;
                    }
        }

        /// <summary>
        /// Destruct our handles
        /// </summary>
        public void Dispose()
        {
            // Releases the font and brush; background bitmaps are already freed inside renderList.
            scoreFont.Dispose();
            scoreBrush.Dispose();
        }

    }
}
