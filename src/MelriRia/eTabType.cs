/*
 * Lobby tabs: all, recent, favorites, popular and race, valued 0 to 4.
 */
namespace MelriRia
{
    public enum eTabType
    {
        ALL,
        RECENT,
        FAVORITES,
        POPULAR,
        RACE,
    }
}
