using System;

namespace nTrap
{
	/// <summary>
	/// Easing curves for the animations. Each takes the frame t of d, the start b and the change c,
	/// and gives b at t = 0 and b + c at t = d.
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Quartic ease-out: fast at first, slowing into b + c. Used by BonusLabel.animate.
		/// </summary>
		public int EaseOutQuart(int t, int b, int c, int d)
		{
			double p = (double)t / d - 1;
			return (int)Math.Round(-c * (p * p * p * p - 1) + b);
		}

		/// <summary>
		/// Quadratic ease-in. Used by Tile.manageTile for slides.
		/// </summary>
		public double EaseIn(double t, double b, double c, double d)
		{
			t /= d;
			return c * t * t + b;
		}

		/// <summary>
		/// Cubic ease-in. Used by Tile.moveTile for drops.
		/// </summary>
		public double EaseInCubic(double t, double b, double c, double d)
		{
			t /= d;
			return c * t * t * t + b;
		}
	}
}
