namespace MelriRia
{
	/// <summary>
	/// The machine background's free-spins look: changed when free spins start, restored after.
	/// </summary>
	public interface IBackgroundChanger
	{
		void ChangeBackground();

		void RestoreBackground();
	}
}
