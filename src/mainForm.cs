/*
 * Main full-screen form that runs a state machine over the title, setup, help, scores, play menu
 * and game screens. It routes taps, keys and background paints to whichever screen object the
 * current NonGameState selects. exitMenu disposes the current screen object and creates the next
 * one, while doGame runs a game to its end before showing the result and recording scores. On load
 * it reads settings.xml, takes the device owner's name from the registry, and compares a code
 * derived from that name with the stored one to choose between full play and single-game trial
 * play.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.Win32;


namespace nTrap
{
	/// <summary>
	/// Main game Form for the nTrap game.
	/// </summary>
	public class mainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Reused for two registry keys in turn during load; each is closed before the next one is
		/// opened.
		/// </summary>
		private RegistryKey registryKey;
		//process what state the game is in.
		private enum NonGameState
		{
			title,
			menu,
			help,
			scores,
			playMenu,
			post,			
			inplay,
			/// <summary>
			/// Set just before closing so the background paint draws the exit image.
			/// </summary>
			exit
		}
		
		//define the buttons to be used on the title page.
		Button[] titleMenu = new Button[3];

		//define menu objects to be used. 
		Menu gameMenu = null;
		Help helpMenu = null;
		HighScores highScoreScreen = null;

		//define the game objects.
		Game nTrapGame = null;
		PlayMenu playMenu = null;

		//define file system objects.
		public GameSettings gameSettings = null;
		public string gameTheme = "gel";
		public string appPath;

		//define sound variables.
		public bool GameSound
		{
			get
			{
				return(gameSound);
			}
			set
			{
				gameSound = value;
			}
		}

		public string playerName;
		private bool gameSound = true;

        public Game.GameType gameMode = Game.GameType.standard;
		public int score = 0;
		public int level = 1;
		
		/// <summary>
		/// True only after the registration check passes. False means one game and then close, with
		/// no exit prompt and no settings save on closing.
		/// </summary>
		private bool friend = false;
		private NonGameState nonGameState;


        //define main game canvas as type Graphics.
        public Graphics grfx;

		/*
         * Constructor*********************************
         * 
         * */
        public mainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();


            //define the Graphics type
			grfx = this.CreateGraphics();

            //start the game in the title menu
			nonGameState = NonGameState.title;

            //set the application path.
			appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// The trailing backslash lets file names such as settings.xml be appended directly.
			appPath += "\\";

			//game button titles.
			titleMenu[0] = new Button(20, 265, 42, 305);
			titleMenu[1] = new Button(108, 265, 134, 305);
			titleMenu[2] = new Button(197, 265, 221, 305);
			
		}

        #region Windows Form
        /*
         * Member Functions*********************************
         * 
         * */
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
		private void InitializeComponent()
		{
			this.BackColor = Color.Black;
			this.ClientSize = new Size(240, 320);
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "nTrap";

			//define events.
			this.Closing += new CancelEventHandler (mainForm_Closing);
			this.Load += new EventHandler (mainForm_Load);
		}

        /*
        * Game methods*********************************
        * 
        * */
        static void Main()
        {
            Application.Run(new mainForm());
        }
		private void DoSplashScreen()
		{
			Bitmap bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("nTrap.graphics.splash.jpg"));
			grfx.DrawImage(bmp, 0, 0);


			//cleanup.
			bmp.Dispose();
		}
		/// <summary>
		/// An empty box gives "anonymous". Only an OK result updates the stored playerName, which
		/// the next dialog then pre-fills.
		/// </summary>
		private string scoreEntry()
		{
			//create a form to get the players missing scores name.
			Form2 frm = new Form2(this);
			String playerName = "";
			
			//show modal dialog.
			frm.ShowDialog();

			//test result.
			if(frm.DialogResult == DialogResult.OK)
			{
				playerName = (frm.playerName.Text == "") ? "anonymous" : frm.playerName.Text;
				frm.Dispose();
				this.playerName = playerName;
				return(playerName);
			}
			else
			{
				playerName = "anonymous";
				frm.Dispose();
				return(playerName);
			}
		}
		/// <summary>
		/// An empty box becomes "trial", which mainForm_Load treats as trial play. A non-OK result
		/// returns a string that cannot equal a five-digit code or the failure text of RPNString.
		/// </summary>
		private string regoEntry()
		{
			Form3 frm = new Form3();
			String code = "";
			
			//show modal dialog.
			if(frm.ShowDialog() == DialogResult.OK)
			{
				code = (frm.code_tb.Text == "") ? "trial" : frm.code_tb.Text;
				frm.Dispose();		
				return(code);
			}
			else
			{		
				return("Rego failed");	
			}		
		}
		/// <summary>
		/// Records the result, writes the settings to disk at once, and moves to the scores screen.
		/// </summary>
		private void Enter_Name(string name)
		{
            gameSettings.InsertScore(gameMode, name, level, score);
			gameSettings.Save();
			exitMenu("scores");
		}
		private void DrawTitleScreen()
		{
			Assembly thisApp = Assembly.GetExecutingAssembly();
			Bitmap bmp = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.splash.jpg"));
			grfx.DrawImage(bmp, 0, 0);
			bmp.Dispose();

			Bitmap button_images = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.title_menu.png"));
			ImageAttributes imgAttr = new ImageAttributes();

			// Black pixels of the button strip become transparent so the splash shows through.
			imgAttr.SetColorKey(Color.Black, Color.Black);
			
			grfx.DrawImage(button_images, new Rectangle(0, 276, button_images.Width, button_images.Height), 0, 0,button_images.Width, button_images.Height, GraphicsUnit.Pixel, imgAttr);
			button_images.Dispose();
			imgAttr.Dispose();
		}
		/// <summary>
		/// gamePlayHandler runs the whole game before returning. The finally block then picks the
		/// next screen whether the game ended, failed to initialise, or threw.
		/// </summary>
		private void doGame()
		{
			try
			{
				nTrapGame = new Game(gameMode, gameTheme, this);
				if(nTrapGame.initOk)
				{
					nonGameState = NonGameState.inplay;
					nTrapGame.gamePlayHandler();
				}
			}
			finally
			{
				// A failed init, or an exception from the Game constructor, returns to the title
				// without recording anything.
				if(nTrapGame == null || !nTrapGame.initOk)
				{
					if(nTrapGame != null)
					{
						nTrapGame.Dispose();
						nTrapGame = null;
					}
					exitMenu("title");
				}
				else
				{
					//dispose of nTrapGame.
					if(nTrapGame != null)
					{
						nTrapGame.Dispose();
						nTrapGame = null;
					}

					// The post state has no tap or paint case, so the result image stays untouched
					// on screen.
					nonGameState = NonGameState.post;

                    // In standard mode, a level below 1 means every level was cleared. Any other
                    // end shows game over.
                    if (gameMode == Game.GameType.standard && (level < 1))
					{
						Bitmap bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("nTrap.graphics.levels_done.png"));
						grfx.DrawImage(bmp, 3, 3);
						bmp.Dispose();
					}
					else
					{
						Bitmap bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("nTrap.graphics.game_over.png"));
						grfx.DrawImage(bmp, 3, 3);
						bmp.Dispose();
					}
					// Holds the result image for 1.5 seconds before any dialog or menu appears.
					Thread.Sleep(1500);


					//test for non-registered version.
					if(!friend)
					{
						MessageBox.Show("This, unregistered version of nTrap is limited to one game per session. Register for unlimited gameplay.");
						this.Close();
					}
					else
					{	
                        // Timed modes record a score only if it beats the lowest listed one.
                        // Standard mode records the level reached instead.
                        if (gameMode != Game.GameType.standard)
						{
                            // With a lowest listed score of 900, a score of 900 goes straight to
                            // the scores screen, while 901 asks for a name first.
                            if (gameSettings.GetLowestScore(gameMode) < score)
							{
								string newName = scoreEntry();
								Enter_Name(newName);
							}
							else
							{
								exitMenu("scores");
							}
						}
						else
						{
							if(level > 0)
							{
                                // Standard mode stores the level in the score position, with an empty
                                // name and level 0.
                                gameSettings.InsertScore(gameMode, "", 0, level);
							}
							else
							{
								// A level below 1 means all levels were done, so ResetHighLevel is
								// called and level goes back to 1.
								gameSettings.ResetHighLevel();
								level = 1;
							}
							// Standard mode returns to the play menu rather than the scores
							// screen.
							exitMenu("play");
						}
					}
				}
			}
			
		}
		/// <summary>
		/// Disposes every screen object that exists, then builds only the one that dest names. An
		/// unknown dest leaves nonGameState unchanged and no screen object in place.
		/// </summary>
		public void exitMenu(string dest)
		{
			//get rid of any used graphics.
			if(gameMenu != null)
			{
				gameMenu.Dispose();
				gameMenu = null;
			}
			if(helpMenu != null)
			{
				helpMenu.Dispose();
				helpMenu = null;
			}
			if(highScoreScreen != null)
			{
				highScoreScreen.Dispose();
				highScoreScreen = null;
			}
			if(playMenu != null)
			{
				playMenu = null;
			}

			//start checking where to go...
			switch(dest)
			{
					//redraw screen.
				case "title":
					nonGameState = NonGameState.title;
					DrawTitleScreen();
					break;
					//start up game.
				case "begin":
					// The state stays title until doGame has a working game and sets inplay;
					// doGame's finally then picks the next screen itself.
					nonGameState = NonGameState.title;
					doGame();
					break;
					//show help menu.
				case "help":
					nonGameState = NonGameState.help;
					helpMenu = new Help(this);
					break;
					//play options menu.
				case "play":
					nonGameState = NonGameState.playMenu;
					playMenu = new PlayMenu(this);
					break;
					//show setup menu.
				case "setup":
					nonGameState = NonGameState.menu;
					gameMenu = new Menu(this);
					break;
					//show score menu.
				case "scores":
					nonGameState = NonGameState.scores;
					highScoreScreen = new HighScores(this);
					break;
					//exit game.
				case "exit":
					nonGameState = NonGameState.exit;
					this.Close();
					break;
			}
		}
		private void ClearScreen()
		{
			Bitmap bmp = new Bitmap(240, 340);
			grfx.DrawImage(bmp, 0, 0);
		}
		/// <summary>
		/// Derives a five-digit code from a name. Names over 10 characters keep their first and
		/// last five, so 12 characters become 10. Each ASCII byte updates k with x*i*(c+k), where x
		/// is 3, i is the byte index and c is the byte value. The result is k mod 65536,
		/// left-padded with zeros to five digits. Any exception returns "RPN failure".
		/// </summary>
		private static string RPNString(string s)
		{
			try
			{
				if(s.Length > 10)
				{
					s = s.Substring(0, 5) + s.Substring(s.Length - 5);
				}

				ExpressionParser.RPNParser parser = new ExpressionParser.RPNParser();
				System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
				byte[] byteArray = asciiEncoding.GetBytes(s);

				long k = 0;
				long x = 3;
				
				string p = "x*i*(c+k)";
				ArrayList arrayList = parser.GetPostFixNotation(p, Type.GetType("System.Int32"), true);

				parser.Convert2String(arrayList);

				for (int i = 0; i < byteArray.Length; i++)
				{
					long c = Convert.ToInt64(byteArray[i]);
					Hashtable assignVariables = new Hashtable();
					assignVariables.Add("k",k);
					assignVariables.Add("i",Convert.ToInt64(i));
					assignVariables.Add("c",c);
					assignVariables.Add("x",x);

					k = (long)parser.EvaluateRPN(arrayList, Type.GetType("System.Int32"), assignVariables);
				}

				string tempout = (k % 65536).ToString();
				return(tempout.PadLeft(5, '0'));
			}
			catch
			{
				return("RPN failure");
			}
		}
        #endregion

        #region Events

        /// <summary>
        /// Disposes any running game and clears friend before closing, so the close skips the
        /// confirmation prompt and the settings save.
        /// </summary>
        public void autoClose()
		{
			//dispose nTrapped thing.
			if(nTrapGame != null)
			{
				nTrapGame.Dispose();
				nTrapGame = null;
			}

			this.friend = false;
			this.Close();
		}
		/// <summary>
		/// Routes taps by state. The post and exit states have no case, so taps are ignored there.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			switch(nonGameState)
			{
				case NonGameState.inplay:
					nTrapGame.tileClick(e.X, e.Y);
					break;
				case NonGameState.title:
					Menu_Click(e.X, e.Y);
					break;
				case NonGameState.menu:
					this.gameMenu.MenuItem_Click(e.X, e.Y);
					break;
				case NonGameState.playMenu:
					this.playMenu.MenuItem_Click(e.X, e.Y);
					break;
				case NonGameState.help:
					this.helpMenu.MenuItem_Click(e.X, e.Y);
					break;
				case NonGameState.scores:
					this.highScoreScreen.MenuItem_Click(e.X, e.Y);
					break;
			}
			base.OnMouseDown (e);
		}
		/// <summary>
		/// Repaints by state without calling the base method. The help, scores, play menu and post
		/// states repaint nothing here.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs paintg)
		{
			Assembly thisApp = Assembly.GetExecutingAssembly();
			switch(nonGameState)
			{
					//redraw screen.
				case NonGameState.title:
					Bitmap splash = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.splash.jpg"));
					grfx.DrawImage(splash, 0, 0);
					splash.Dispose();

					Bitmap button_images = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.title_menu.png"));
					ImageAttributes imgAttr = new ImageAttributes();

					imgAttr.SetColorKey(Color.Black, Color.Black);
					
					grfx.DrawImage(button_images, new Rectangle(0, 276, button_images.Width, button_images.Height), 0, 0,button_images.Width, button_images.Height, GraphicsUnit.Pixel, imgAttr);
					button_images.Dispose();
					imgAttr.Dispose();
					break;
				case NonGameState.exit:
					Bitmap exitImage = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.exit.png"));
					grfx.DrawImage(exitImage, 0, 0);
					exitImage.Dispose();
					break;
				case NonGameState.menu:
					this.gameMenu.doUpdate();
					break;
				case NonGameState.inplay:
					this.nTrapGame.DrawRefresh();
					break;
			}
		}

		private void mainForm_Load(object sender, System.EventArgs e)
		{
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.MinimizeBox = false;

			//show a little spalsh.
			DoSplashScreen();

			//Get the game settings.

			string filename = appPath + "settings.xml";

			gameSettings = new GameSettings(filename, this);

			//check game registration.
			registryKey = Registry.CurrentUser.CreateSubKey("ControlPanel\\Owner");
			
			// No values under the owner key means there is no owner name to read.
			if(registryKey.ValueCount == 0)
			{
				playerName = "Anonymous";
			}
			else
			{
				Byte[] Owner = (Byte[])(registryKey.GetValue("Owner"));
				// Reads the first 72 bytes as UTF-16, which is 36 characters, and trims trailing
				// nulls; a shorter stored value would throw.
				playerName = (System.Text.Encoding.Unicode.GetString(Owner, 0, 72)).TrimEnd("\0".ToCharArray());
			}

			// An owner name made only of nulls trims to empty and also becomes Anonymous.
			playerName = (playerName == "")? "Anonymous" : playerName;

			registryKey.Close();
			registryKey.Dispose();

			// The code that a valid registration must equal, derived from the owner name read
			// above.
			string perm_string = RPNString(playerName);
			
			//check pocket reg.
			string pocket_reg = "";
			registryKey = Registry.LocalMachine.CreateSubKey("Software\\Seltato\\nTrap");
			
			if(registryKey.ValueCount == 0)
			{
			}
			else
			{
				//if it's there, get it.
				pocket_reg = (string)(registryKey.GetValue("reg"));
			}
			

			// A missing or different stored value opens the code dialog, while a stored match
			// skips it and enables full play.
			if(pocket_reg != perm_string)
			{
				pocket_reg = regoEntry();
				

				if(pocket_reg == perm_string)
				{
					// Only a matching code is written back, so trial users are asked again at
					// every launch.
					registryKey.SetValue("reg", pocket_reg);
					MessageBox.Show("Code validated! Thanks for purchasing nTrap.");
					friend = true;

				}
				else if(pocket_reg == "trial")
				{
					friend = false;
				}
				else
				{
					MessageBox.Show("Invalid code. Sorry...");
					// Closing from Load with friend false goes through mainForm_Closing without a
					// prompt.
					this.Close();
				}
			}
			else
			{
				friend = true;
			}
			registryKey.Close();
			registryKey.Dispose();
		}
		/// <summary>
		/// Full users are asked to confirm, and No cancels the close. Each path that goes ahead
		/// shows the exit image for three seconds and disposes the graphics and the form. Only the
		/// full path saves settings.
		/// </summary>
		private void mainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(friend)
			{
				if(MessageBox.Show("Are you sure you want to exit?", "nTrap", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
				{
					e.Cancel = true;
				}
				else
				{
					Assembly thisApp = Assembly.GetExecutingAssembly();
					Bitmap exitImage = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.exit.png"));
					grfx.DrawImage(exitImage, 0, 0);
					exitImage.Dispose();
					gameSettings.Save();
					Thread.Sleep(3000);
					gameSettings = null;
					grfx.Dispose();

					this.Dispose();
				}
			}
			else
			{
				Assembly thisApp = Assembly.GetExecutingAssembly();
				Bitmap exitImage = new Bitmap(thisApp.GetManifestResourceStream("nTrap.graphics.exit.png"));
				grfx.DrawImage(exitImage, 0, 0);
				exitImage.Dispose();
				Thread.Sleep(3000);
				gameSettings = null;
				grfx.Dispose();

				this.Dispose();
			}
		}

		private void Menu_Click(int xClick, int yClick)
		{
			int i;
			bool found = false;

			//check title buttons.
			for(i = 0; i < 3; i++)
			{
				// i stays at 3 when no button matched, which found guards against before the
				// switch.
				if(titleMenu[i].wasClicked(xClick, yClick))
				{
					found = true;
					break;
				}
			}

			//based on the button clicked, set a flag to signal which module to process.
			if(found)
			{
				switch(i)
				{
					case 0: //setup
						nonGameState = NonGameState.menu;
						gameMenu = new Menu(this);
						break;
					case 1:	//play
						nonGameState = NonGameState.playMenu;
						playMenu = new PlayMenu(this);
						break;
					case 2: //exit
						this.Close();
						break;
				}
			}
		}
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs keyd)
		{
			// Keys reach the game only during play, and base.OnKeyDown is not called.
			if(nonGameState == NonGameState.inplay)nTrapGame.keyPad(keyd);
		}

        #endregion
    }
}
