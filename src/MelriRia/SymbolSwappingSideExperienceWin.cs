/*
 * A side-experience win that carries swap data from the director to the displayer, with a fixed
 * side-win type and the win amount given at construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class SymbolSwappingSideExperienceWin : IWin, ISideExperienceWin 
	{
		/// <summary>
		/// The constructor leaves this unset, so it stays null until it is assigned.
		/// </summary>
		List<ISideExperienceResultData> _sideExperienceResultData;
		
		private long winAmount;
		readonly List<SymbolSwappingSideExperienceSymbolData> symbolsSideExperienceData;
		
		public SymbolSwappingSideExperienceWin (long winAmount, List<SymbolSwappingSideExperienceSymbolData> symbolsSideExperienceData) {
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}
		
		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return _sideExperienceResultData;
			} set {
				_sideExperienceResultData = value;
			}
		}

		public SIDE_WIN_TYPE getSideWinType() {
			return SIDE_WIN_TYPE.SYMBOL_SWAPPING_WIN;
		}
		
		public WIN_TYPE getWinType() {
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount() {
			return winAmount;
		}

		/// <summary>
		/// Returns a copy of the list, so callers can add or remove entries without changing the
		/// stored list; the entries themselves are shared.
		/// </summary>
		public List<SymbolSwappingSideExperienceSymbolData> getSymbolsSideExperienceData () {
			return new List<SymbolSwappingSideExperienceSymbolData>(symbolsSideExperienceData);
		}
	}
}
