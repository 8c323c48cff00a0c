/*
 * Shows a seven-page set of help screens on the game's shared drawing surface and turns taps into
 * page changes or a return to the setup menu. The constructor loads the fixed images and draws the
 * first page at once. After that, MenuItem_Click hit-tests a tap against three button rectangles,
 * keeps currentScreen between 0 and the last page, and calls drawScreen to repaint everything.
 * drawScreen depends only on currentScreen, the page texts and the loaded images, so it can be
 * called any number of times. The loop example image is loaded and freed inside each draw, while
 * Dispose releases the bitmaps, font and brush kept for the object's lifetime.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;

namespace nTrap
{
    /// <summary>
    /// centralises all elements releated to the help screens
    /// </summary>
    public class Help : IDisposable
    {
        /// <summary>
        /// Names the rows of menuItemLoc, so a value cast to int picks that button's rectangle in
        /// both drawing and hit-testing.
        /// </summary>
        public enum menuButtonLoc
        {
            backBtn,
            nextBtn,
            closeBtn
        };

        //button locations: left, top, right, bottom
        private int[][] menuItemLoc;

        private mainForm game;
        private Bitmap helpBg;
        private Bitmap nextBtn;
        private Bitmap backBtn;
        private Bitmap closeBtn;
        /// <summary>
        /// Zero-based index of the page on show; the guards in MenuItem_Click keep it between 0 and
        /// content.Length - 1.
        /// </summary>
        private int currentScreen;
        /// <summary>
        /// One row per page, each holding the page's whole text as its single entry, which
        /// drawScreen reads as content[currentScreen][0].
        /// </summary>
        private string[][] content;
        private string[] images;
        private Font helpFont;
        private Brush helpBrush;

        public Help(mainForm gameHandle)
        {
            currentScreen = 0;
            // Rows follow the menuButtonLoc order of back, next, close, and each row is left, top,
            // right, bottom in screen pixels. The three horizontal spans do not overlap, so one
            // tap matches at most one button.
            menuItemLoc = new int[][]{
            new int[] {17, 276, 41, 298},
            new int[] {200, 276, 231, 298},
            new int[] {107, 276, 133, 298}};

            content = new string[][]{
            new string[] {"eNtrap is simple to play.\n\nA gameboard displays 35 tiles and one blank space. You can move an adjacent tile into the blank space by clicking on it or by pressing your PPC direction pad in the direction from which you wish the space to be filled.\n\nBy using this method you can move every tile on the gameboard.\n\nSometimes you will find that by moving a tile, a ‘closed loop’ is formed by the shapes on four or more tiles - eg:"},
            new string[] {"Every time you make a closed loop, you will be rewarded with points. The tiles that formed the loop will disappear, the ones above will collapse down and new tiles will drop into their place.\n\nDepending on which gameplay mode you are playing, this may be good, or bad."},
            new string[] {"There are two eNtrap game modes:\n\nMODE ONE: Levels climb:\nIn this gameplay mode you are set target shapes and it is your aim to make the same shape as the target - and in the same location. When you achieve this goal, you will go up a level and be given a new target.\n\nYou are also racing against the clock for each level.  You can earn more time and points by making complete loops of 4 or more tiles, but this will cause those tiles to disappear and be replaced - If you’re not careful it may hinder you in your efforts to make the target in time."},
            new string[] {"To see your target for each level, press the center button on your PPC direction pad or click on the ‘n’ at the bottom of the game screen.\n\nA faint image of a complete loop will appear above the tiles on the game board.  This is your target shape.  It is your aim to get the tiles on the board to match this shape.\n\nAs soon as you move a tile, the target image will disappear, but you can recall it again at any time.\n\nAs you progress through the levels the shapes will get more complex.  Remember to check on the shape regularly to make sure you are working towards your goal."},
            new string[] {"MODE TWO: Timed games:\nThis mode sets you the challenge of getting as many points as possible by making as many complete loops as you can before the timer runs out.\n\nThere are no target shapes in this game mode, you can make whatever shape loops you can. The bigger the shape you make, the more points you are awarded.\n\nThere’s a set time limit so get shifting."},
            new string[] {"Setup:  Clicking on the ‘setup’ icon on the menu pages will allow you to choose a tile set and set audio options.\n\nClick on a tile to play with that set.  Your selection will be highlighted.\n\nClick on the red ball next to the ‘audio’ heading to turn the audio on or off.  A gold ring around the ball means that audio is on.\n\nClick the ‘play’ clock to go to the play menu or the ‘high scores’ button to go to the high scores pages."},
            new string[] {"To begin:  click the play button on any screen to get to the play menu.\n\nFrom here you can choose to play a levels game or a timed game.\n\nClick on a clock next to your preference to begin.\n\nIf you play a levels game you may choose to start from the beginning or start from the highest level you have attained.\n\nClick a clock next to ‘3’, ‘5’ or ‘15’ minutes to play a game of that length."}
        };

            helpFont = new Font("Arial", 8f, FontStyle.Regular);
            helpBrush = new SolidBrush(Color.White);

            images = new string[] { };
            game = gameHandle;
            Assembly asm = Assembly.GetExecutingAssembly();
            
            //bitmaps
            helpBg = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.help.help_bg.jpg"));
            // Button images are drawn at the left and top of their hotspot with their own width
            // and height, so a picture and its clickable area need not be the same size.
            nextBtn = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.help.next_btn.png"));
            backBtn = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.help.back_btn.png"));
            closeBtn = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.help.x_btn.png"));

            //draw
            drawScreen();

        }


        /// <summary>
        /// Draws the background and all objects within it
        /// </summary>
        private void drawScreen()
        {
            //draw bg
            game.grfx.DrawImage(helpBg, 0 , 0);

            //draw text
            game.grfx.DrawString(content[currentScreen][0], helpFont, helpBrush, new Rectangle(13, 32, 215, 250));
            // Pure black pixels in the loop example and the buttons are skipped, so the background
            // shows through them.
            ImageAttributes att = new ImageAttributes();
            att.SetColorKey(Color.Black, Color.Black);

            //draw images
            if (currentScreen == 0)
            {
                // The loop example is only needed on the first page, so it is loaded here and
                // disposed straight after drawing rather than kept for the object's lifetime.
                Assembly asm = Assembly.GetExecutingAssembly();
                Bitmap loopEx = new Bitmap(asm.GetManifestResourceStream("nTrap.graphics.help.loop.png"));
                // Centres the image on the point (150, 245): for an image 60 wide and 40 high the
                // rectangle starts at (120, 225).
                game.grfx.DrawImage(loopEx, new Rectangle(150 - loopEx.Width / 2, 245 - loopEx.Height / 2 , loopEx.Width, loopEx.Height), 0, 0, loopEx.Width, loopEx.Height, GraphicsUnit.Pixel, att);
                loopEx.Dispose();
            }

            //draw menu
            if (currentScreen > 0)
            {
                // Back is not drawn on the first page; its hotspot still reacts there, but
                // MenuItem_Click ignores it.
                game.grfx.DrawImage(backBtn, new Rectangle(menuItemLoc[(int)menuButtonLoc.backBtn][0], menuItemLoc[(int)menuButtonLoc.backBtn][1], backBtn.Width, backBtn.Height), 0, 0, backBtn.Width, backBtn.Height, GraphicsUnit.Pixel, att);
                
            }

            // With seven pages this holds for screens 0 to 5, so Next is not drawn on the last
            // page.
            if (currentScreen < content.Length - 1)
            {
                game.grfx.DrawImage(nextBtn, new Rectangle(menuItemLoc[(int)menuButtonLoc.nextBtn][0], menuItemLoc[(int)menuButtonLoc.nextBtn][1], nextBtn.Width, nextBtn.Height), 0, 0, nextBtn.Width, nextBtn.Height, GraphicsUnit.Pixel, att);
                
            }

            // Close is drawn on every page.
            game.grfx.DrawImage(closeBtn, new Rectangle(menuItemLoc[(int)menuButtonLoc.closeBtn][0], menuItemLoc[(int)menuButtonLoc.closeBtn][1], closeBtn.Width, closeBtn.Height), 0, 0, closeBtn.Width, closeBtn.Height, GraphicsUnit.Pixel, att);
            att.Dispose();
        }


        /// <summary>
        /// Handles user selection of a menu item
        /// </summary>
        /// <param name="x">x coordinate of the click</param>
        /// <param name="y">y coordinate of the click</param>
        public void MenuItem_Click(int x, int y)
        {
           // Bounds are inclusive on all four sides, so a tap at x = 41, y = 298 still counts as
           // Back.
           for (int i = 0; i < menuItemLoc.Length; i++ )
               if (x >=  menuItemLoc[i][0] & x <= menuItemLoc[i][2] & y >= menuItemLoc[i][1] & y <= menuItemLoc[i][3])
                   switch (i)
                   {
                       case (int)menuButtonLoc.backBtn:
                           // Keeps the index from going below zero, so a tap on the undrawn Back
                           // button of page 0 does nothing.
                           if (currentScreen <= 0)
                               break;
                           currentScreen--;
                           drawScreen();
                           break;
                       case (int)menuButtonLoc.nextBtn:
                           // The same guard at the other end: on the last page, index 6, Next is
                           // ignored.
                           if (currentScreen >= content.Length - 1)
                               break;
                           currentScreen++;
                           drawScreen();
                           break;
                       case (int)menuButtonLoc.closeBtn:
                           // Leaves help for the setup menu whatever page is showing.
                           game.exitMenu("setup");
                           break;
                   }
        }

        /// <summary>
        /// Safely Frees resources
        /// </summary>
        public void Dispose()
        {
            // Releases every long-lived drawing object created in the constructor, so nothing
            // should be drawn with this object afterwards.
            helpBg.Dispose();
            nextBtn.Dispose();
            backBtn.Dispose();
            closeBtn.Dispose();
            helpFont.Dispose();
            helpBrush.Dispose();
        }




    }
}
