namespace MelriRia {
	/// <summary>
	/// How line wins are found: along the pay lines, on all ways (adjacent reels from the left), or
	/// as a count of a symbol anywhere; read by name from MachineSettings.xml.
	/// </summary>
	public enum CalculationType {
		LINES,
		WAYS,
		MATCH_ANY
	}
}
