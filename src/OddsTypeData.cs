using System.Collections.Generic;

/// <summary>
/// One odds table: an OddsData per reel, under an identifier side experiences can ask for.
/// </summary>
public class OddsTypeData {
	public string identifier;
	public List<OddsData> Odds = new List<OddsData>();

	// Refills this table from another, reusing its OddsData objects so a per-spin copy costs no
	// new allocations once sized.
	public void Copy(OddsTypeData other) {
		identifier = other.identifier;
		if (other.Odds.Count < Odds.Count) {
			Odds.RemoveRange(other.Odds.Count, Odds.Count - other.Odds.Count);
		}
		for (int i = 0; i < other.Odds.Count; i++) {
			if (i < Odds.Count) {
				Odds[i].Copy(other.Odds[i]);
			} else {
				Odds.Add(new OddsData(other.Odds[i]));
			}
		}
	}
}
