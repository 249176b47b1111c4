using System.Collections.Generic;
using MelriRia;

/// <summary>
/// Where a spin service gets the odds of each spin, the sack odds, and the odds of the side
/// experiences that registered a parser.
/// </summary>
public interface IOddsService {
	OddsTypeData getCurrentOdds(SpinCounters spinCounters, bool isFreeSpin);

	FlyingSackData getSackOdds();

	string getOddsId();

	void addSideExperienceParser(ISideExperienceOdds parser);

	void pollOdds(IPlayer player, int lines);

	void IncrementSpin();
}
