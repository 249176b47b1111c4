namespace MelriRia
{
	// A cell a challenge counted (e.g. a collected symbol); the view flies it to the challenge bar.
	public interface IChallengeSymbolData : ISideExperienceSymbolData
	{
		Symbol Symbol { get; }
	}
}
