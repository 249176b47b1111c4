namespace MelriRia.Bonuses
{
    /// <summary>
    /// An object the skeleton smash bonus hits with its raycast: Clicked is its press.
    /// </summary>
    public interface IClickableButton
    {
        void Clicked();
    }
}
