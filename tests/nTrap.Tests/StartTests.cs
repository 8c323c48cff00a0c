/*
 * Shows a mainForm while a WinForms Timer answers the dialogs that Show opens: the Form3 prompt
 * receives the given code and is accepted with OK, and any other visible form is closed. The tests
 * check from the private friend field and IsDisposed how a blank code and a wrong code end.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace nTrap.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Shows the form, answering the registration prompt with code, then any message box.
		/// </summary>
		private static Exception Start(mainForm form, string code)
		{
			Timer timer = new Timer();
			timer.Interval = 200;
			// Ticks run on the UI thread while the modal dialog's message loop is running; each
			// tick handles one form and returns, so a later dialog is met on a later tick.
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open is Form3)
					{
						((Form3)open).code_tb.Text = code;
						open.DialogResult = DialogResult.OK;
						return;
					}
					if (open != form && open.Visible)
					{
						open.Close();
						return;
					}
				}
			};
			timer.Start();
			// Any exception from Show is recorded rather than thrown, so the timer is disposed
			// either way.
			Exception error = Record.Exception(() => form.Show());
			timer.Dispose();
			return error;
		}

		[Fact]
		public void BlankCodeStartsTheTrial()
		{
			using (mainForm form = new mainForm())
			{
				Assert.Null(Start(form, ""));
				Assert.False((bool)Support.Field(form, "friend"));
				Assert.False(form.IsDisposed);
			}
		}

		[Fact]
		public void WrongCodeIsRefusedAndClosesTheGame()
		{
			mainForm form = new mainForm();
			Start(form, "12345");
			Assert.False((bool)Support.Field(form, "friend"));
			// A refused code disposes the form itself, so the test does not wrap it in using.
			Assert.True(form.IsDisposed);
		}
	}
}
