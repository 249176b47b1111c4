namespace MelriRia
{
	/// <summary>
	/// A lobby screen that shows the race tab's states.
	/// </summary>
	public interface IRaceLobbyGUI
	{
		void showRaceNotActive();
		void showRaceNoConnection();
	}
}
