/*
 * Describes a Wild Tunes side-experience win at a given position. It reports the WILD_TUNES_WIN
 * side type and the SIDE_EXPERIENCE win type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class WildTunesSideExperienceWin : ISideExperienceWin, IWin
	{
		public SideExperienceWinPosition winPos;
		
		public WildTunesSideExperienceWin(SideExperienceWinPosition winPosition)
		{
			this.winPos = winPosition;
		}
		
		#region ISideExperienceWin implementation
		
		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.WILD_TUNES_WIN;
		}
		
		#endregion

		#region implemented abstract members of IWin
		
		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		/// <summary>
		/// The amount is always 0 for this win type.
		/// </summary>
		public long getWinAmount()
		{
			return 0;
		}
		#endregion

		/// <summary>
		/// Both lists are auto-properties that stay null until a caller assigns them.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData
		{
			get;
			set;
		}

		public List<WildTunesCompositeSideExperienceSymbolData> symbolData
		{
			get;
			set;
		}
	}
}
