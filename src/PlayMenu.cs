using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace nTrap
{
    /// <summary>
    /// Controls user communication with the play menu and alerts the playController of any
    /// pending actions the player wishes to carry out.
    /// </summary>
    public class PlayMenu
    {
        private mainForm controller;
        /// <summary>
        /// Indices don't follow screen order: menu[4] sits between menu[0] and menu[1].
        /// </summary>
        private Button[] menu = new Button[8];

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formHandle">PlayController</param>
        public PlayMenu(mainForm formHandle)
        {
            controller = formHandle;

            //left, top, right, bottom,
            menu[0] = new Button(105, 39, 131, 66);
            menu[1] = new Button(105, 129, 131, 157);
            menu[2] = new Button(105, 174, 131, 200);
            menu[3] = new Button(105, 220, 131, 236);
            menu[4] = new Button(105, 73, 131, 99);
            menu[5] = new Button(17, 276, 41, 298);
            menu[6] = new Button(105, 276, 131, 298);
            menu[7] = new Button(200, 276, 231, 298);

            Assembly asm = Assembly.GetExecutingAssembly();
            // The background is drawn once here and released at once. Taps on this menu don't
            // redraw it.
            Stream playMenuStream = asm.GetManifestResourceStream("nTrap.graphics.play_menu.jpg");
            Bitmap playMenu = new Bitmap(playMenuStream);
            controller.grfx.DrawImage(playMenu, 0, 0);
            playMenu.Dispose();
            playMenuStream.Close();
        }


        /// <summary>
        /// Alerts the form controller of the action required.
        /// </summary>
        /// <param name="xClick">x coordinate of the click</param>
        /// <param name="yClick">y coordinate of the click</param>
        public void MenuItem_Click(int xClick, int yClick)
        {
            // This is an else-if chain, so only the first matching button acts.
            if (menu[0].wasClicked(xClick, yClick))
            {//standard
                controller.gameMode = Game.GameType.standard;
                // Starting standard from the beginning resets level to 1. The resume button below
                // leaves level as it stands, which GameSettings loads from the top standard score.
                controller.level = 1;//start at the start
                controller.exitMenu("begin");
            }
            else if (menu[1].wasClicked(xClick, yClick))
            {//small
                controller.gameMode = Game.GameType.small;
                controller.exitMenu("begin");
            }
            else if (menu[2].wasClicked(xClick, yClick))
            {//medium
                controller.gameMode = Game.GameType.medium;
                controller.exitMenu("begin");
            }
            else if (menu[3].wasClicked(xClick, yClick))
            {//large
                controller.gameMode = Game.GameType.large;
                controller.exitMenu("begin");
            }
            else if (menu[4].wasClicked(xClick, yClick))
            {//resume from high level
                // controller.level is left unchanged, so play resumes from the stored level.
                controller.gameMode = Game.GameType.standard;
                controller.exitMenu("begin");
            }
            else if (menu[5].wasClicked(xClick, yClick))
            {//help
                controller.exitMenu("help");
            }
            else if (menu[6].wasClicked(xClick, yClick))
            {//scores
                controller.exitMenu("scores");
            }
            else if (menu[7].wasClicked(xClick, yClick))
            {//setup
                controller.exitMenu("title");
            }
        }
    }
}
