namespace MelriRia {
	/// <summary>
	/// Currency a machine is played with; read by name from MachineSettings.xml.
	/// </summary>
	public enum CurrencyType {
		COINS,
		PREMIUM_COINS
	}
}
