namespace MelriRia
{
	/// <summary>
	/// The trigger event a reel state raised on a spin.
	/// </summary>
	public class TriggerResultData : ISideExperienceResultData
	{
		public TriggerResultData(string trigger)
		{
			this.trigger = trigger;
		}

		public string trigger { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.TRIGGER; } }
	}
}
