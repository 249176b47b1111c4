namespace MelriRia
{
	/// <summary>
	/// Stage data of a machine opened from a running race; the spin service adds a RaceSideExperience
	/// and the displayers a race displayer for it.
	/// </summary>
	public class RaceStageData : IStageData
	{
		public RaceManager raceManager;

		public eStageDataType getStageDataType()
		{
			return eStageDataType.RACE_DATA;
		}
	}
}
