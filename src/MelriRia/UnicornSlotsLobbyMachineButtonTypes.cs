/*
 * Same three lobby button kinds as the casino lobby enum, valued 0 to 2.
 */
using SmartLocalization;
using UnityEngine.SceneManagement;

namespace MelriRia
{
    public enum UnicornSlotsLobbyMachineButtonTypes
    {
        Machine,
        MoreGames,
        ComingSoon,
    };
}
