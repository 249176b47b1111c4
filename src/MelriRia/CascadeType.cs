namespace MelriRia {
	// How a cascading machine removes winning symbols; read by name from MachineSettings.xml.
	public enum CascadeType {
		GRAVITY,
		MATCH_ANY,
		BURSTING
	}
}
