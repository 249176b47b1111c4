using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Marks either the compass (wild path) symbol, with the direction it points in (degrees clockwise
	/// from up) and the cells along its path, or a cell on a path that turned wild.
	/// </summary>
	public class WildPathSideExperienceSymbolData : ISideExperienceSymbolData
	{
		/// <summary>
		/// A cell on the path and whether it turns wild.
		/// </summary>
		public class WildSwapVector
		{
			public Vector2 columnAndRow;
			public bool shouldTransformToWild;

			public WildSwapVector(Vector2 columnAndRow, bool shouldTransformToWild)
			{
				this.columnAndRow = columnAndRow;
				this.shouldTransformToWild = shouldTransformToWild;
			}
		}

		public bool isWildPathSymbol;
		public int columns;
		public int rows;
		public int columnOnReels;
		public int rowOnReels;
		public int degrees;
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public List<WildSwapVector> wildSwapVectorShouldSwap = new List<WildSwapVector>();
		public Symbol symbol;
		public Reel reelObject;

		public WildPathSideExperienceSymbolData(bool isWildPathSymbol, int columns, int rows, int columnOnReels, int rowOnReels, string origItemIdentifier, int origSymbolIdentifier)
		{
			this.isWildPathSymbol = isWildPathSymbol;
			this.columns = columns;
			this.rows = rows;
			this.columnOnReels = columnOnReels;
			this.rowOnReels = rowOnReels;
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.WILD_PATH_EXPERIENCE; } }
	}
}
