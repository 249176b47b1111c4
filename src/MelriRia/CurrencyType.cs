namespace MelriRia {
	// Currency a machine is played with; read by name from MachineSettings.xml.
	public enum CurrencyType {
		COINS,
		PREMIUM_COINS
	}
}
