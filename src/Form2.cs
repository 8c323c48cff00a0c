/*
 * Modal dialog that asks for a name after a top-ten result. On load it pre-fills the box with the
 * main form's player name, and OK closes it with DialogResult.OK. The on-screen keyboard appears
 * when the box gains focus and is turned off again when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace nTrap
{
	public class Form2 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		public System.Windows.Forms.TextBox playerName;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel2;
		mainForm controlHandle;
		public Form2(mainForm control)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			controlHandle = control;
		}

        #region Windows designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form2));
            this.playerName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.inputPanel2 = new Microsoft.WindowsCE.Forms.InputPanel();
            // 
            // playerName
            // 
            this.playerName.Location = new System.Drawing.Point(8, 64);
            this.playerName.Size = new System.Drawing.Size(120, 20);
            this.playerName.Text = "";
            this.playerName.GotFocus += new System.EventHandler(this.textBox_GotFocus);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Size = new System.Drawing.Size(224, 48);
            this.label1.Text = "You have nTrapd yourself into the top ten. Enter your name or leave blank to remai" +
    "n anonymous...";
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.button1.Location = new System.Drawing.Point(136, 64);
            this.button1.Size = new System.Drawing.Size(48, 20);
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form2
            // 
            this.ClientSize = new System.Drawing.Size(240, 224);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.playerName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "High Score";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form2_Closing);
            this.Load += new System.EventHandler(this.Form2_Load);

        }
        #endregion
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog and hands OK back to ShowDialog.
			DialogResult = DialogResult.OK;
		}

		private void textBox_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel2.Enabled = true;
			playerName.SelectAll();
		}

		private void Form2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			inputPanel2.Enabled = false;
		}

		private void Form2_Load(object sender, System.EventArgs e)
		{
			// A 20-character name is cut to its first 14 characters, while a shorter one is kept
			// whole; a null name would throw here.
			playerName.Text = controlHandle.playerName.Substring(0, ((controlHandle.playerName.Length > 14)? 14 : controlHandle.playerName.Length));
		}
    }
}
