namespace MelriRia {
	// Kind of spin result; a cascading result can be cast to CascadingSpinResult.
	public enum SPIN_RESULT_TYPE {
		NORMAL,
		CASCADE
	}
}
