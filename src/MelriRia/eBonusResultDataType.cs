namespace MelriRia {
	// Kind of the data a bonus game is set up with.
	public enum eBonusResultDataType {
		FRENZY_BONUS_RESULT_DATA
	}
}
