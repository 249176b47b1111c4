/*
 * Holds the coin reward of a lucky call win for one spin's result set.
 */
namespace MelriRia
{
	public class LuckyCallData : ISideExperienceResultData
	{
		public LuckyCallData(long win)
		{
			this.win = win;
		}

		public long win { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.LUCKY_CALL_DATA; } }
	}
}
