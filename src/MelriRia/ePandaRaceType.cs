/*
 * Eight race goals: collecting coins, bonuses, scatters or kinds of wins, or highest win; valued 0
 * to 7.
 */
namespace MelriRia
{
    public enum ePandaRaceType
    {
        COLLECT_COINS,
        COLLECT_BONUSES,
        COLLECT_SCATTERS,
        COLLECT_WINNING_SPINS,
        HIGHEST_WIN,
        COLLECT_BIG_WINS,
        COLLECT_MEGA_WINS,
        COLLECT_ULTRA_WINS,
    }
}
