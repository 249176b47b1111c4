namespace MelriRia {
	// Data a bonus game is set up with before it starts; Type tells which kind it is.
	public interface IBonusResultData {
		eBonusResultDataType Type { get; }
	}
}
