/*
 * Describes a rectangular hit area given by two corner points and tests whether a tap falls inside
 * it.
 */
namespace nTrap
{
	/// <summary>
	/// Button class for nTrap game.
	/// </summary>
	public class Button
	{
		int[] boundary;

		public int X
		{
			get
			{
				return boundary[0];
			}
		}

		public int Y
		{
			get
			{
				return boundary[1];
			}
		}

		public Button(int x1, int y1, int x2, int y2)
		{

			boundary = new int[]{x1, y1, x2, y2};
			
		}

		/// <summary>
		/// Edges count as inside, so with corners (20,265) and (42,305) a tap at (42,305) returns
		/// true.
		/// </summary>
		public bool wasClicked(int xClick, int yClick)
		{
			if((xClick >= boundary[0]) && (xClick <= boundary[2]) && (yClick >= boundary[1]) && (yClick <= boundary[3]))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
