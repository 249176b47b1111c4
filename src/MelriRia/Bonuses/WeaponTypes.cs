/*
 * Rock, paper and scissors choices, valued 0, 1 and 2 by declaration order.
 */
namespace MelriRia.Bonuses
{
    public enum WeaponTypes
    {
        ROCK,
        PAPER,
        SCISSORS,
    }
}
