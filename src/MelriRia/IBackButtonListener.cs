namespace MelriRia
{
    /// <summary>
    /// A screen that handles the Android back key itself instead of simply being closed.
    /// </summary>
    public interface IBackButtonListener
    {
        void onBackButtonPress();
    }
}
