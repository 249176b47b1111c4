/*
 * Video poker hand results valued 0 to 12 by declaration order; POKER_RESULT_NONE is zero, so it
 * is the default value.
 */
namespace MelriRia
{
    public enum ePokerResult
    {
        POKER_RESULT_NONE,
        POKER_RESULT_JACKORHIGHER,
        POKER_RESULT_TWOPAIR,
        POKER_RESULT_THREEOFAKIND,
        POKER_RESULT_STRAIGHT,
        POKER_RESULT_FLUSH,
        POKER_RESULT_FULLHOUSE,
        POKER_RESULT_FOUROFAKIND,
        POKER_RESULT_STRAIGHTFLUSH,
        POKER_RESULT_FIVEOFAKIND,
        POKER_RESULT_WILDROYALFLUSH,
        POKER_RESULT_FOURDUCES,
        POKER_RESULT_ROYALFLUSH,
    }
}
