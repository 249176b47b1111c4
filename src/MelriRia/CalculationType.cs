namespace MelriRia {
	// How line wins are found: along the pay lines, on all ways (adjacent reels from the left), or
	// as a count of a symbol anywhere; read by name from MachineSettings.xml.
	public enum CalculationType {
		LINES,
		WAYS,
		MATCH_ANY
	}
}
