/*
 * Four suits valued 0 to 3, then NONE as 4.
 */
namespace MelriRia
{
    public enum eCardsSuit
    {
        HEARTS,
        DIAMONDS,
        CLUBS,
        SPADES,
        NONE,
    }
}
