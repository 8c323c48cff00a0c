/*
 * Modal dialog with a text box for a registration code and two buttons, SUBMIT and TRIAL. Both
 * buttons set DialogResult.OK, so the caller can tell them apart only by the box's text. Focusing
 * the box turns on the on-screen keyboard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace nTrap
{
	public class Form3 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		public System.Windows.Forms.TextBox code_tb;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label1;
		public Form3()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.code_tb = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.button2 = new System.Windows.Forms.Button();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Size = new System.Drawing.Size(224, 56);
            this.label1.Text = "Enter your registration code below if you have one, or select trial to try out th" +
    "e game.";
            // 
            // code_tb
            // 
            this.code_tb.Location = new System.Drawing.Point(8, 56);
            this.code_tb.Size = new System.Drawing.Size(136, 20);
            this.code_tb.Text = "";
            this.code_tb.GotFocus += new System.EventHandler(this.code_tb_GotFocus);
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.button1.Location = new System.Drawing.Point(152, 56);
            this.button1.Size = new System.Drawing.Size(64, 20);
            this.button1.Text = "SUBMIT";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.button2.Location = new System.Drawing.Point(152, 88);
            this.button2.Size = new System.Drawing.Size(64, 20);
            this.button2.Text = "TRIAL";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // Form3
            // 
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.code_tb);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "Form3";
        }
		#endregion
		private void button1_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// TRIAL leaves the text box as it is, so any code typed there is still read by the
			// caller.
			DialogResult = DialogResult.OK;			
		}

		private void code_tb_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = true;
		}
	}
}
