/*
 * Two video poker themes: jacks or better is 0, duces wild is 1.
 */
namespace MelriRia
{
    public enum eVideoPokerThemes
    {
        JACKS_OR_BETTER,
        DUCES_WILD,
    }
}
