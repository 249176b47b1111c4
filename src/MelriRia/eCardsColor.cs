/*
 * Card colours red and black, with NONE last as value 2.
 */
namespace MelriRia
{
    public enum eCardsColor
    {
        RED,
        BLACK,
        NONE,
    }
}
