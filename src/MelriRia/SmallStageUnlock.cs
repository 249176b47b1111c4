/*
 * Lets a small stage-unlock screen request, download and enter a stage, with subclasses supplying
 * the download feedback. Construct builds a StageOpener from the subclass's abstract callbacks
 * plus openStage, so Construct must run before startOpenStageRequest or ChangeStage. Once the
 * opener calls openStage, the stage name goes either to the caller's onWillChangeStage hook or
 * straight to ChangeStage. m_AlreadyEnteredStage makes later openStage calls do nothing until
 * Reset clears it.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public abstract class SmallStageUnlock : AbstractMinimizedScreen, IStageUnlock
    {
        protected Player player;
        public const string PREFAB_NAME = "SmallStageUnlock";

        /// <summary>
        /// Optional hook that receives the stage name and this screen instead of the screen
        /// changing stage itself; when null, openStage calls ChangeStage directly.
        /// </summary>
        private Action<string, IStageUnlock> onWillChangeStage;
        private StageOpener stageOpener;
        /// <summary>
        /// Set only by ChangeStage and cleared only by Reset, so a hook that never calls
        /// ChangeStage leaves it false.
        /// </summary>
        private bool m_AlreadyEnteredStage;
        private GameObject m_MachineUnlockPopup;

        protected SmallStageUnlock()
        {
            
        }

        public abstract void addMachineUnlock(string[] machines);
        
        public virtual void Construct(Player player, Action<string, IStageUnlock> _onWillChangeStage)
        {
            this.player = player;
            onWillChangeStage = _onWillChangeStage;

            // The opener gets the subclass's download callbacks and openStage as its open action;
            // shouldOpenStageAfterDownload decides from the completion info whether that open
            // action runs.
            stageOpener = new StageOpener(
                onDownloadCompleted, 
                onStageDownloadStarted, 
                onDownloadProgressChange, 
                openStage, 
                shouldOpenStageAfterDownload);
        }
        
        protected abstract bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo);
        protected abstract void onStageDownloadStarted(string stageName);
        protected abstract void onDownloadProgressChange(string stageName, float progress);
        protected abstract void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo);

        protected void openStage(string stageName)
        {
            // Guards against entering a stage twice, for example when a download completes after
            // the stage was already entered.
            if (!m_AlreadyEnteredStage)
            {
                if (onWillChangeStage != null)
                {
                    onWillChangeStage(stageName, this);
                }
                else
                {
                    ChangeStage(stageName);
                }
            }
        }

        protected void startOpenStageRequest(string stageName)
        {
            // Needs Construct to have run first, since stageOpener is only created there.
            stageOpener.startOpenStageRequest(stageName, player);
        }

        void OnDestroy()
        {
            // stageOpener is null if Construct was never called, so unsubscribing is skipped.
            if (stageOpener != null)
            {
                stageOpener.Unsubscribe();
            }
        }

        public virtual void ChangeStage(string stageName)
        {
            // The transition and the music fade start before the opener opens the stage.
            AdManager.instance.startTransition();

            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            stageOpener.openStage(stageName);

            // Set after the open call, so later openStage callbacks are ignored until Reset.
            m_AlreadyEnteredStage = true;
        }
        
        public virtual void Reset()
        {
            m_AlreadyEnteredStage = false;
        }
    }
}
