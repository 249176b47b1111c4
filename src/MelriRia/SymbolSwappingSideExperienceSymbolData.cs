/*
 * A per-symbol record of a planned swap, attached to ResultSymbolData by the side experience and
 * read back by the director and the animation. The constructor fills in the original identifiers
 * and the method. The two setters, called only from the singular path, fill
 * uniformSymbolToChangeTo and endSymbol. The animation reads symbol and swappingSymbol.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class SymbolSwappingSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public bool shouldChangeSymbol;
		public string originalItemIdentifier;
		public int originalSymbolIdentifier;
		public Symbol symbol;
		public List<string> symbolNames;
		public GameObject swappingSymbol;
		public e_swappingMethod swappingMethod;
		public string uniformSymbolToChangeTo;
		public string endSymbol;
		
		public SymbolSwappingSideExperienceSymbolData (bool shouldChangeSymbol, string originalItemIdentifier, int originalSymbolIdentifier, e_swappingMethod swappingMethod) {
			this.shouldChangeSymbol = shouldChangeSymbol;
			this.originalItemIdentifier = originalItemIdentifier;
			this.originalSymbolIdentifier = originalSymbolIdentifier;
			this.swappingMethod = swappingMethod;
		}

		public SideExperienceDataType type 
		{
			get
			{
				return SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE;
			}
		}
		
		public void setSingularSymbolToTurnTo (string symbolToSwapTo) {
			uniformSymbolToChangeTo = symbolToSwapTo;
		}
		
		/// <summary>
		/// The singular animation parses this value as an OddsData.SYMBOLS name.
		/// </summary>
		public void setSymbolToGoBackToAfterTransition (string endSymbol) {
			this.endSymbol = endSymbol;
		}
	}
}
