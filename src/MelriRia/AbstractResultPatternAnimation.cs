using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the animations a result-pattern prefab plays over a block of equal symbols; init
	/// tells it the reel system and the block's top-left cell.
	/// </summary>
	public abstract class AbstractResultPatternAnimation : MonoBehaviour
	{
		protected ReelSystem reelSystem;
		protected int reelIndex;
		protected int rowIndex;

		public virtual void init(ReelSystem reelSystem, int reelIndex, int rowIndex)
		{
			this.reelSystem = reelSystem;
			this.reelIndex = reelIndex;
			this.rowIndex = rowIndex;
		}
	}
}
