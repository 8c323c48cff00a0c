/*
 * Hit-tests title screen clicks against three fixed button rectangles.
 */
using System.Windows.Forms;

namespace nTrap
{
	public class TitleMenu
	{
		/// <summary>
		/// Each button is {left, top, right, bottom} in pixels.
		/// </summary>
		private int[] newGameBtn;
		private int[] practiceBtn;
		private int[] menuBtn;

		public TitleMenu()
		{
			newGameBtn = new int[]{198, 230, 225, 270};
			practiceBtn = new int[]{20, 230, 85, 270};
			menuBtn = new int[]{98, 230, 140, 270};
		}

		public bool isNewGame(int xClick, int yClick)
		{
			// Edges are inclusive: (225, 270) hits New Game, (226, 270) misses.
			return ((xClick >= newGameBtn[0] && xClick <= newGameBtn[2]) && (yClick >= newGameBtn[1] && yClick <= newGameBtn[3]));
		}

		public bool isPractice(int xClick, int yClick)
		{
			return ((xClick >= practiceBtn[0] && xClick <= practiceBtn[2]) && (yClick >= practiceBtn[1] && yClick <= practiceBtn[3]));
		}

		public bool isSetup(int xClick, int yClick)
		{
			return ((xClick >= menuBtn[0] && xClick <= menuBtn[2]) && (yClick >= menuBtn[1] && yClick <= menuBtn[3]));
		}
	}
}
