namespace MelriRia
{
	// A lobby screen that shows the race tab's states.
	public interface IRaceLobbyGUI
	{
		void showRaceNotActive();
		void showRaceNoConnection();
	}
}
