namespace MelriRia {
	/// <summary>
	/// Data a bonus game is set up with before it starts; Type tells which kind it is.
	/// </summary>
	public interface IBonusResultData {
		eBonusResultDataType Type { get; }
	}
}
