using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Stage data of a free-spins gift from the inbox: the machine opens with the gifted spins at the
	/// gift's bet.
	/// </summary>
	public class UserGift : IStageData
	{
		public int freeSpins;
		public int bet;
		public List<string> stages = new List<string>();

		public eStageDataType getStageDataType()
		{
			return eStageDataType.USER_GIFT;
		}
	}
}
