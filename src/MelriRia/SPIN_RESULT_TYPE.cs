namespace MelriRia {
	/// <summary>
	/// Kind of spin result; a cascading result can be cast to CascadingSpinResult.
	/// </summary>
	public enum SPIN_RESULT_TYPE {
		NORMAL,
		CASCADE
	}
}
