namespace MelriRia
{
	// The machine background's free-spins look: changed when free spins start, restored after.
	public interface IBackgroundChanger
	{
		void ChangeBackground();

		void RestoreBackground();
	}
}
