using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// Lets a side experience cascade more than the winning symbols: the cascade logic puts here
	/// the patterns (groups of cells) it clears on the current step, and the experience reads them.
	/// useFreeSpinsCascade is set by the experience for free spins.
	/// </summary>
	public class CascadePatternExtension {
		public bool useFreeSpinsCascade;
		public List<List<CascadePoint>> currentPatternsToCascade = new List<List<CascadePoint>>();

		/// <summary>
		/// One cell: x is the reel, y the row.
		/// </summary>
		public class CascadePoint {
			public int x;
			public int y;

			public CascadePoint(int x, int y) {
				this.x = x;
				this.y = y;
			}
		}
	}
}
