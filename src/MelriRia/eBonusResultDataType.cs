namespace MelriRia {
	/// <summary>
	/// Kind of the data a bonus game is set up with.
	/// </summary>
	public enum eBonusResultDataType {
		FRENZY_BONUS_RESULT_DATA
	}
}
