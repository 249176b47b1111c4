/*
 * Five ordered bar states, FIRST_STATE as 0 through FIFTH_STATE as 4.
 */
namespace MelriRia
{
    public enum eWildTunesBarState
    {
        FIRST_STATE,
        SECOND_STATE,
        THIRD_STATE,
        FOURTH_STATE,
        FIFTH_STATE,
    }
}
