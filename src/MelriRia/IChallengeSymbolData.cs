namespace MelriRia
{
	/// <summary>
	/// A cell a challenge counted (e.g. a collected symbol); the view flies it to the challenge bar.
	/// </summary>
	public interface IChallengeSymbolData : ISideExperienceSymbolData
	{
		Symbol Symbol { get; }
	}
}
