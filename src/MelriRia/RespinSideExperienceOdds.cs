namespace MelriRia
{
	/// <summary>
	/// Chance of a spin winning respins (machine value until the server sends
	/// {"type":"RESPIN_EXPERIENCE", "odds":f}); during the respins getOddsIdentifier names the
	/// respin's odds table.
	/// </summary>
	public class RespinSideExperienceOdds : ISideExperienceOdds
	{
		public float odds { get; private set; }
		public string currentOddsTableId;

		public RespinSideExperienceOdds(float odds)
		{
			this.odds = odds;
		}

		public void Parse(JSONObject jsonObject)
		{
			if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && jsonObject.GetField("type").str == getOddsUniqueName()
				&& jsonObject.hasFieldOfType("odds", JSONObject.Type.NUMBER))
			{
				odds = jsonObject.GetField("odds").f;
			}
		}

		public string getOddsUniqueName() { return SideExperienceDataType.RESPIN_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.RESPIN_EXPERIENCE; }
		public string getOddsIdentifier() { return string.IsNullOrEmpty(currentOddsTableId) ? null : currentOddsTableId; }
	}
}
