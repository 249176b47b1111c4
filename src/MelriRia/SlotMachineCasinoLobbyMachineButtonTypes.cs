/*
 * Lobby button kinds: a machine, more games, or coming soon, valued 0 to 2.
 */
using SmartLocalization;
using UnityEngine.SceneManagement;

namespace MelriRia
{
    public enum SlotMachineCasinoLobbyMachineButtonTypes
    {
        Machine,
        MoreGames,
        ComingSoon,
    };
}
