namespace MelriRia {
	/// <summary>
	/// Sack offered on a spin: none, the small flying sack or the big diamond sack.
	/// </summary>
	public enum SackWinType {
		NONE,
		SMALL,
		BIG
	}
}
