/*
 * Five reels, First to Fifth as 0 to 4, then All as 5.
 */
namespace MelriRia
{
    public enum eReel
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth,
        All,
    }
}
