namespace MelriRia.Bonuses
{
	// An object the skeleton smash bonus hits with its raycast: Clicked is its press.
	public interface IClickableButton
	{
		void Clicked();
	}
}
