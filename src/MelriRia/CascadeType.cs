namespace MelriRia {
	/// <summary>
	/// How a cascading machine removes winning symbols; read by name from MachineSettings.xml.
	/// </summary>
	public enum CascadeType {
		GRAVITY,
		MATCH_ANY,
		BURSTING
	}
}
