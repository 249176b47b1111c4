/*
 * An immutable result record telling whether free spins came from a symbols reward; its type is
 * always SYMBOLS_REWARD_FREE_SPINS.
 */
using System.Runtime.CompilerServices;

namespace MelriRia
{
	public class SymbolsRewardFreeSpinsData : ISideExperienceResultData
	{
		public SymbolsRewardFreeSpinsData(bool wasTriggeredByFreeSpinsReward)
		{
			wasTriggerdByFreeSpinsReward = wasTriggeredByFreeSpinsReward;
		}
		
		public bool wasTriggerdByFreeSpinsReward
		{
			get; private set;
		}

		public SideExperienceDataType type 
		{
			get
			{
				return SideExperienceDataType.SYMBOLS_REWARD_FREE_SPINS;
			}
		}
	}
}
