/*
 * Trail node kinds: regular 0, treasure chest 1.
 */
namespace MelriRia
{
    public enum ePandaTrailNodeType
    {
        REGULAR,
        TREASURE_CHEST,
    }
}
