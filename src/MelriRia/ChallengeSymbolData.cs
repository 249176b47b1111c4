namespace MelriRia
{
	/// <summary>
	/// A cell a symbol collection challenge counted; the view sets Symbol to the landed symbol.
	/// </summary>
	public class ChallengeSymbolData : IChallengeSymbolData
	{
		public Symbol Symbol { get; set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.CHALLENGE_EXPERIENCE; } }
	}
}
