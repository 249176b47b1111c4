namespace MelriRia {
	/// <summary>
	/// Whether the next spin is paid (NONE), or a free spin from a scatter or a side experience.
	/// </summary>
	public enum FOLLOW_UP_SPIN_TYPE {
		NONE,
		NORMAL,
		SCATTER_SPIN,
		SIDE_EXP_SPIN
	}
}
