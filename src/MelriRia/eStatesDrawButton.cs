/*
 * Internal draw button states, deal through take win, valued 0 to 3.
 */
namespace MelriRia
{
    internal enum eStatesDrawButton
    {
        DEAL,
        DEAL_CARDS_VISIBLE,
        DRAW,
        TAKE_WIN,
    }
}
