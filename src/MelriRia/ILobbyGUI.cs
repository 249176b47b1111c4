/*
 * Lobby screen contract covering level and progress, collect timers, coin and premium balances,
 * per-stage download and launch state, lobby enter and exit animations and the daily bonus. Stage
 * calls are keyed by stage name, and the animation sequences take a completion callback. Each
 * balance kind has three setters: a plain one, an Immediate one and one with an explicit float
 * duration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MelriRia {
    public interface ILobbyGUI {
        void setLevelProgress(int level, long progress);
        void setLevel(int level);
        void setCollectState(bool canCollect, string collectTimeString);
        void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore);
        void disableCoinStoreCollectIndication();
        /// <summary>
        /// The plain overload carries no timing, while setBalanceImmediate and the float overload
        /// state it; the premium setters follow the same pattern.
        /// </summary>
        void setBalance(long balance);
        void setBalanceImmediate(long balance);
        void setBalance(long balance, float duration);
        void setPremiumBalance(long balance);
        void setPremiumBalanceImmediate(long balance);
        void setPremiumBalance(long balance, float duration);
        void shootCoinsAnimation();
        void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition);
        void setStageOpenTriggerType(StageOpenTriggerType openTriggerType);
        AssetBundleConfiguration getStageConfiguration(string stageName);
        /// <summary>
        /// Per-stage download state arrives as a start call, float progress, completion with a
        /// success flag and result text, and a downloading flag.
        /// </summary>
        void setStageDownloadProgress(string stageName, float progress);
        void onStageDownloadStarted(string stageName);
        void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString);
        /// <summary>
        /// Launch and locked sequences are per stage and take a completion callback, unlike enter
        /// and exit below, which take no stage.
        /// </summary>
        void runStageLaunchAnimationSequence(string stageName, Action onComplete);
        void runStageLockedAnimationSequence(string stageName, Action onComplete);
        void setStageDownloadStatus(string stageName, bool isDownloading);
        void SetActiveFacebookConnectIncenative(bool isActive);

        void runStageEnterAnimationSequence(Action onCompletion);
        void runStageExitAnimationSequence(Action onCompletion);
        /// <summary>
        /// Both callbacks receive a long amount, one named for the social connect and one for the
        /// daily bonus win.
        /// </summary>
        void OnShowDailyBonus(string resourceRequestTag, Player player, Action<long> onFBConnect, Action<long> onDailyBonusWin);
    }
}
