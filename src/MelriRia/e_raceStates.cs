/*
 * Race connection states: first connection, no internet, with or without an active race, paused.
 */
namespace MelriRia
{
    public enum e_raceStates
    {
        FIRST_CONNECTION_STATE,
        NO_INTERNET_CONNECTION_STATE,
        CONNECTED_WITH_ACTIVE_RACE_STATE,
        CONNECTED_WITH_NO_RACE_STATE,
        RACE_PAUSED,
    }
}
