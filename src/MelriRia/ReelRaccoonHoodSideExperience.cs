/*
 * Per-reel hook for the raccoon side experience. It ties each result symbol's raccoon data to the
 * on-screen Symbol and this reel, which the displayer needs for placing animations and fake reels.
 * During a lucky hammer sequence it also decides whether the reel spins at all.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class ReelRaccoonHoodSideExperience : ISideExperienceOnReel
	{
		private Reel m_Reel;

		public ReelRaccoonHoodSideExperience(Reel reel)
		{
			this.m_Reel = reel;
		}

		#region ISideExperienceOnReel Methods
		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			// Only the first RACCOONHOOD_DATA entry is used; if none exists, or it is not
			// RaccoonHoodSideExperienceSymbolData, nothing is linked.
			var data = symbolData.sideExperiences.Find(x => x.type == SideExperienceDataType.RACCOONHOOD_DATA) as RaccoonHoodSideExperienceSymbolData;
			if (data != null)
			{
				data.Symbol = symbol;
				data.Reel = this.m_Reel;
			}
		}

		public void Reset()
		{
		}

		public void OnReelMovementStop(int reelIndex)
		{
		}

		/// <summary>
		/// Returns true unless the current result carries LuckyHammer raccoon data. In that case
		/// the first strip symbol, if any, is hidden, and the reel animates only on IsFirstSpin, so
		/// later hammer spins leave the reel still for the displayer's slide.
		/// </summary>
		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			var sideExeperienceData = currentSpinResult.resultSet.GetSideExperiencesResultData();

			foreach (var data in sideExeperienceData)
			{
				if (data.type == SideExperienceDataType.RACCOONHOOD_DATA)
				{
					var racconHoodData = (RaccoonHoodSideExperienceResultData)data;
					if (racconHoodData.RaccoonExperienceType == RaccoonHoodSideExperience.RaccoonExperienceType.LuckyHammer)
					{
						if (this.m_Reel.stripList.Count > 0)
						{
							this.m_Reel.stripList[0].gameObject.SetActive(false);
						}

						var hammerData = (RaccoonHoodSideExperienceResultData.RaccoonHammerExperienceResultData)racconHoodData.Data;
						var shouldAnimate = hammerData.IsFirstSpin;
						return shouldAnimate;
					}
				}
			}

			return true;
		}

		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}

		public void HandleStripList(List<Symbol> stripList)
		{
		}

		public void setCascadeSymbol(Symbol animationSymbol,
									 ResultSymbolData resultSymbolData,
									 List<string> symbolSpriteNames,
									 MachineSettings machineSettings)
		{
		}

		public bool shouldRecalculateReelDefinitions(int reelIndex)
		{
			return false;
		}
		#endregion
	}
}
