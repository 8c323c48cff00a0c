/*
 * Holds one floating bonus label. At construction it fixes the label's size and either its
 * sprite-sheet offset or its score text. Each animate call then advances a frame counter and
 * recomputes the vertical position through the game's EaseOutQuart helper, until the duration runs
 * out. oldY keeps the previous position so the caller can tell where the label was last drawn.
 */
using System.Reflection;

namespace nTrap
{
	public class BonusLabel
	{
		private Game game;
		public int oldY;
		private int x, y;
		//offset location in graphics.
		public int[] labelImg;
		public string text;
		/// <summary>
		/// Indexed by the BonusType value: combo (0) and level (1) are 72x16, score (2) is 30x14.
		/// </summary>
		private int[][] labelSizes = {
                                     new int[]{72, 16},
                                     new int[]{72, 16},
                        			 new int[]{30, 14}
                                    };
		public int width, height;
		public bool last = false;
		
		
		//animation variables.
		public int d = 15; //duration
		public int t = 0;  //time
		private int b;
		private int c = -10;

        public BonusLabel.BonusType bonusType;

        public enum BonusType
        {
            combo,
            level,
            score
        }

		public int X
		{
			get
			{
				return x;
			}
		}

		public int Y
		{
			get
			{
				return y;
			}
		}
		
		public BonusLabel(int x, int y, BonusLabel.BonusType thisBonus, int id, Game gameHandle)
		{
			text = null;
			bonusType = thisBonus;
			this.x = x;
			// b keeps the starting y that every animation step is measured from.
			this.y = b = y;
			game = gameHandle;
            width = labelSizes[(int)bonusType][0];
            height = labelSizes[(int)bonusType][1];

			
			
            if (bonusType != BonusLabel.BonusType.score)
			{

                Assembly thisApp = Assembly.GetExecutingAssembly();
                thisApp.GetManifestResourceStream("nTrap.graphics." + bonusType.ToString() + id + ".png");
                // Column from the id and row from the type, e.g. a level label with id 3 starts at
                // {144, 16}.
                labelImg = new int[] { (id - 1) * 72, (int)bonusType * 16 };
			}
            else
            {
                text = id.ToString();
            }
		}

		public bool animate()
		{
			t++;
			oldY = y;
			y = game.myMath.EaseOutQuart(t, b, c, d);
			if(t == d)
			{
				last = true;
			}

			// With d = 15, calls 1 to 15 return true and the 15th also sets last; the 16th returns
			// false.
			return(t <= d);
		}
	}
}
