/*
 * Shows a promotion for one machine (stage) and drives downloading and entering it. Construct must
 * run before Start: it stores the promo data that every analytics event reads, picks a random
 * machine and builds a StageOpener whose callbacks all ignore stages other than that machine. Play
 * starts the open request. Download callbacks swap the play button for a percentage readout, and a
 * failed download shows a popup that closes the screen. When the stage is ready, openStage either
 * asks an onWillChangeStage listener, which answers with ChangeStage or ChangeStageCanceled, or
 * calls ChangeStage itself, which opens the stage and destroys this screen.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(Screen))]
    public sealed class MachinePromoScreen : MonoBehaviour, IPromotionScreen
    {
        private Screen m_Screen;
        /// <summary>
        /// Stays "N/A" until Construct picks a machine; every callback compares the incoming stage
        /// name against it.
        /// </summary>
        private string m_MachineToOpen = "N/A";
        private StageOpener m_StageOpener;
        /// <summary>
        /// Close and OnDestroy set this false so that a download finishing after dismissal does not
        /// open the stage; local downloads still open it (see shouldOpenStageAfterDownload).
        /// </summary>
        private bool m_ShouldEnterStageAfterDownload = true;
        /// <summary>
        /// A fresh GUID per screen instance, sent with every event so the shown, clicked and open
        /// events of one display can be grouped.
        /// </summary>
        private string m_InstanceId = "N/A";

        [SerializeField]
        private SpriteRenderer m_PromoImageRenderer;

        [SerializeField]
        private GameObject m_DownloadFailedPopupPrefab;

        [SerializeField] 
        private tk2dUIItem m_PlayBtn;

        [SerializeField]
        private GameObject m_DownloadProgressContainer;
        [SerializeField]
        private GameObject m_DownloadTextObject;

        private ITextComponent m_DownloadText;

        /// <summary>
        /// Set in ChangeStage so openStage will not start a second stage change.
        /// </summary>
        private bool m_EnteredStage = false;
        public Action<string, MachinePromoScreen> onWillChangeStage;

        private Player m_Player;
        private MachinePromoData m_Data;

        private void Awake()
        {
            this.m_DownloadProgressContainer.SetActive(false);
            this.m_PlayBtn.gameObject.SetActive(true);
            this.m_PlayBtn.OnClick += this.onPlayClick;
            this.m_Screen = GetComponent<Screen>();
            this.m_DownloadText = m_DownloadTextObject.GetComponent<ITextComponent>();
            m_InstanceId = Guid.NewGuid().ToString();
        }

        private void Start(){
            // Relies on m_Data from Construct; Awake runs on instantiation, while Start comes
            // later, after Construct has been called.
            this.reportEvent(Reporter.MACHINE_PROMO_ACTION_SHOWN);
        }

        void reportEvent(string action) {
            var analytics = AnalyticsManager.sharedManager();
            analytics.reportEventWithStandardParameters(action, new Dictionary<string, string>() {
                { "saleid", m_Data.SaleId },
                { "placement", m_Data.Placement },
                { "type", m_Data.promotionType},
                { "stage_entered", m_MachineToOpen },
                { "instance_id", m_InstanceId },

            });
        }

        private void onPlayClick()
        {
            this.reportEvent(Reporter.MACHINE_PROMO_ACTION_CLICKED);
            // The outcome arrives through the callbacks handed to StageOpener in Construct.
            this.m_StageOpener.startOpenStageRequest(m_MachineToOpen, m_Player);
        }

        private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
        {
            if (m_MachineToOpen != downloadInfo.stageName)
            {
                return false;
            }

            // For the chosen machine, a local download always opens the stage; a remote one opens
            // it only while the screen has not been closed.
            return downloadInfo.localDownload || m_ShouldEnterStageAfterDownload;
        }

        /// <summary>
        /// Public so an onWillChangeStage listener can confirm the change; names other than the
        /// chosen machine are ignored.
        /// </summary>
        public void ChangeStage(string stageName)
        {
            if (stageName != m_MachineToOpen)
            {
                return;
            }
            this.reportEvent(Reporter.MACHINE_PROMO_ACTION_OPEN_STAGE);
            AdManager.instance.startTransition();
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            this.m_StageOpener.openStage(stageName);
            this.m_EnteredStage = true;
            // Destroying the object runs OnDestroy, which unsubscribes the stage opener.
            Destroy(gameObject);
        }


        private void openStage(string stageName)
        {
            if (stageName != this.m_MachineToOpen)
            {
                return;
            }

            if (!this.m_EnteredStage)
            {
                if (this.onWillChangeStage != null)
                {
                    // The listener gets this screen and decides the outcome by calling ChangeStage
                    // or ChangeStageCanceled.
                    this.onWillChangeStage(stageName, this);
                }
                else
                {
                    ChangeStage(stageName);
                }
            }
        }

        private void onStageDownloadStarted(string stageName)
        {
            if (stageName != this.m_MachineToOpen)
            {
                return;
            }

            this.m_DownloadProgressContainer.SetActive(true);
            // The play button stays hidden from here until ChangeStageCanceled shows it again.
            this.m_PlayBtn.gameObject.SetActive(false);
            this.m_DownloadText.text = "0%";
        }

        private void onDownloadProgressChange(string stageName, float progress)
        {
            if (stageName != this.m_MachineToOpen)
            {
                return;
            }

            // The fraction is truncated to a whole percent, e.g. 0.427 shows "42%".
            this.m_DownloadText.text = ((int)(progress * 100)).ToString() + "%";
        }

        private void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
        {
            if (stageName != this.m_MachineToOpen)
            {
                return;
            }
            if (!downloadSucceeded)
            {
                // The popup is parented to this screen with local z of -10 so it draws in front;
                // dismissing it closes the whole screen.
                GameObject popup = Instantiate(m_DownloadFailedPopupPrefab);
                popup.transform.parent = transform;
                Vector3 pos = popup.transform.localPosition;
                pos.z = -10;
                popup.transform.localPosition = pos;
                IDownloadFailedPopup downloadFailedPopup = (IDownloadFailedPopup)popup.GetComponent(typeof(IDownloadFailedPopup));
                downloadFailedPopup.Show(() => Close());
            }
        }

        public void ChangeStageCanceled()
        {
            m_PlayBtn.gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            this.m_StageOpener.Unsubscribe();
            this.m_ShouldEnterStageAfterDownload = false;
        }

        public void Construct(
            Texture2D backgroundImage,
            IPromotionData pd, 
            string placement,
            Player player)
        {
            this.m_Player = player;
            m_StageOpener = new StageOpener(
                this.onDownloadCompleted, 
                this.onStageDownloadStarted, 
                this.onDownloadProgressChange, 
                this.openStage,
                this.shouldOpenStageAfterDownload);
            // The "as" cast gives null for any other promotion data type, so pd must be
            // MachinePromoData or the next line throws.
            m_Data = pd as MachinePromoData;
            // Random.Range with ints excludes the upper bound, so any index of Machines can be
            // chosen; the array needs at least one entry.
            m_MachineToOpen = m_Data.Machines[UnityEngine.Random.Range(0, m_Data.Machines.Length)];
            m_PromoImageRenderer.sprite = Sprite.Create(
                backgroundImage,
                new Rect(0, 0, backgroundImage.width, backgroundImage.height),
                new Vector2(0.5f, 0.5f));
        }

        public void Close()
        {
            m_ShouldEnterStageAfterDownload = false;
            m_Screen.Close();
        }
    }
}
