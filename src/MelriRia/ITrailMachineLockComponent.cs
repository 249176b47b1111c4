/*
 * Lock for a trail machine: given challenge data and player level and balance, reports whether
 * play is disabled.
 */
using UnityEngine;

namespace MelriRia
{
    public interface ITrailMachineLockComponent
    {
        void setMachineComponent(PandaTrailChallengesData data);
        bool getShouldDisablePlay();
        void setPlayerDetails(int playerLevel,long playerBalance);
        GameObject getGameObject();
    }
}
