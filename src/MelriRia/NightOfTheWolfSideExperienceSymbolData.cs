/*
 * Per-symbol data: flags a scatter that will become wild, keeps the original identifiers of a
 * forced wild so it can still look normal, and holds the value of a collect symbol.
 */
namespace MelriRia
{
	using UnityEngine;

	public class NightOfTheWolfSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public bool shouldTurnWild = false;
		public bool isWildButShouldLookNormal = false;
		public int originalSymbolIdentifier = 0;
		public string originalItemIdentifier = null;
		public Symbol symbol;
		public Reel reelObject;
		public bool isCollectable = false;
		public double collectValueForSymbol = 0;
		public GameObject valueLayer;
		
		public SideExperienceDataType type 
		{
			get { return SideExperienceDataType.NIGHT_OF_THE_WOLF; }
		}
	}
}
