/*
 * Five symbol animation event points, valued 0 to 4 by declaration order.
 */
namespace MelriRia
{
    public enum SymbolAnimationEvents
    {
        ON_LINE_DISPLAY_WIN,
        ON_WINNING_LINE_DRAWING,
        ON_SPECIAL_WIN_DISPLAY,
        ON_BEFORE_SPIN_ENDED_DURING_FREESPINS,
        ON_HUGE_SYMBOL_MESSAGE
    }
}
