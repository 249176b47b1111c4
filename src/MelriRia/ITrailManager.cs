/*
 * Runs the trail: set up with lobby GUI, lobby, trail data, player and stage settings, resolves
 * stage data, and exposes callbacks for onFBConnect and stage opening.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public interface ITrailManager
    {
        void onLoadingaAnimationComplete();

        Action onFBConnect { get; set; }
        Action<string, Player> onStageOpen { get; set; }
        
        void resolveStageData(IStageData stageData);

        void setupTrail(AbstractLobbyGUI lobbyGUI, Lobby lobby, TrailData trailData, Player player, LobbyStageSettings lobbyStageSettings);

        void setTrailChapters();

        //Stage Loader Funcs
        void onStageDownloadStarted(string stageName);
        /// <summary>
        /// Download callbacks keyed by stage name: progress is a float, completion reports success
        /// and an info string.
        /// </summary>
        void onDownloadProgressChange(string stageName, float progress);
        void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo);
    }
}
