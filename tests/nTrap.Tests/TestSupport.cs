using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nTrap.Tests
{
	/// <summary>
	/// The real main form, with its tap and key handlers reachable from a test.
	/// </summary>
	public class TestForm : mainForm
	{
		public TestForm(string settingsFile)
		{
			gameSettings = new GameSettings(settingsFile, this);
		}

		public void Tap(int x, int y)
		{
			OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}
	}

	public static class Support
	{
		public static string TempFile()
		{
			return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
		}

		private static FieldInfo FieldOf(object owner, string name)
		{
			Type type = owner.GetType();
			while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
				type = type.BaseType;
			return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		}

		public static object Field(object owner, string name)
		{
			return FieldOf(owner, name).GetValue(owner);
		}

		public static void SetField(object owner, string name, object value)
		{
			FieldOf(owner, name).SetValue(owner, value);
		}

		/// <summary>
		/// Runs action, giving each message box it shows the answer.
		/// </summary>
		public static void Answer(DialogResult answer, Action action)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
					if (open.Modal)
					{
						open.DialogResult = answer;
						return;
					}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
		}

		public static object Call(object owner, string name)
		{
			return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, null);
		}

		/// <summary>
		/// Lays a board out from six rows of six characters: | and - are straights, r l L J the
		/// corners joining right-down, left-down, up-right and left-up, x and X the two-corner
		/// tiles, and . the vacant cell.
		/// </summary>
		public static void Lay(Game game, params string[] rows)
		{
			for (int row = 0; row < 6; row++)
				for (int col = 0; col < 6; col++)
				{
					int index = "|-rlLJxX.".IndexOf(rows[row][col]);
					int[] ids = { 2, 2, 0, 0, 0, 0, 1, 1, -1 };
					int[] orients = { 1, 2, 1, 2, 3, 4, 1, 2, 0 };
					game.tiles[col, row] = new Tile(ids[index], col * Game.tileGameSize, row * Game.tileGameSize, col, row, orients[index], false, false, game);
					if (ids[index] == -1)
						game.vacant = new int[] { col, row };
				}
		}
	}
}
