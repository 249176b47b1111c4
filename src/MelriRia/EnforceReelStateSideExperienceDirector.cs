/*
 * Produces an enforce-reel-state win only before line display. When the result set holds
 * enforce-reel-state data, it wraps that result set in a new win. Every other hook returns null or
 * false, or does nothing.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
	public class EnforceReelStateSideExperienceDirector:ISideExperienceDirector
	{
		//Methods
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<ISideExperienceResultData> sideExperiences = spinResult.resultSet.GetSideExperiencesResultData();


			// Find gives null when no entry matches. The as cast also gives null when the entry
			// has another class, and both cases count as no data.
			EnforceReelStateResultData enforceReelResultData = sideExperiences.Find(x => x.type == SideExperienceDataType.ENFORCE_REEL_STATE) as EnforceReelStateResultData;


			if(enforceReelResultData != null) {
				return new EnforceReelStateSideExperienceWin(){resultSet = spinResult.resultSet};

			}

			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}
	}
}
