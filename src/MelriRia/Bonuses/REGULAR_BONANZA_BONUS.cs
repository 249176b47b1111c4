/*
 * Four regular bonanza bonus kinds, valued 0 to 3 in declaration order.
 */
namespace MelriRia.Bonuses
{
    public enum REGULAR_BONANZA_BONUS
    {
        VAULT,
        SPACE_GEMS,
        MEGABALL,
        BUBBLES,
    }
}
