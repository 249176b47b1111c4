/*
 * A popup that offers to play a newly unlocked machine. Construct stores the machine name, player
 * and close callback. Start resolves the button components, loads the sprite named machineName +
 * "_theme", wires the buttons and checkboxes, and can schedule an auto-close in auto-spin. Play
 * disables its button and passes to OnMachinePress, then the download callbacks are forwarded to
 * lobbyMachineButton and Reset re-enables the buttons. Start reads machineName, so Construct must
 * run first.
 */
using System;
using UnityEngine;
using TMPro;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class WonderlandMachineUnlockScreen : AbstarctStageUnlockScreen
    {
        public GameObject popup;
        public GameObject closeButton;
        public GameObject playNowButton;
        public Sprite playButtonDisabled;
        public Sprite playButtonEnabled;
        public tk2dSprite themeSprite;
        public GameObject downloadFailedPopupPrefab;
        public WonderlandSlotsMachineButton lobbyMachineButton;
        [SerializeField] private tk2dUIItem m_CheckedBox;
        [SerializeField] private tk2dUIItem m_UnCheckedBox;

        private Player player;
        private string machineName;
        private bool animationCompleted;
        private GoTween bonusAmountTween;
        private tk2dUIItem closeButtonTk2d;
        private tk2dUIItem playNowButtonTk2d;
        private SpriteRenderer closeButtonSprite;
        private SpriteRenderer playNowButtonSprite;
        /// <summary>
        /// This is cleared when close is pressed and set again by Reset.
        /// </summary>
        private bool m_canChangeStage = true;
        private bool m_IsChecked;
        [SerializeField] private bool ShouldAutoCloseOnAutoSpin;
        [SerializeField] private float AutoSpinCloseDelay = 8.0f;
        /// <summary>
        /// This is set by the checkboxes and the play button, and it cancels the auto-close.
        /// </summary>
        private bool m_HadInteraction;

        private void Start()
        {
            closeButtonTk2d = closeButton.GetComponent<tk2dUIItem>();
            closeButtonSprite = closeButton.GetComponent<SpriteRenderer>();

            playNowButtonTk2d = playNowButton.GetComponent<tk2dUIItem>();
            playNowButtonSprite = playNowButton.GetComponent<SpriteRenderer>();
            playNowButtonSprite.sprite = playButtonEnabled;

            this.playNowButtonTk2d.OnClick += onMachinePressed;

            //Loads theme picture
            int themeSpriteID = themeSprite.GetSpriteIdByName(machineName + "_theme");
            themeSprite.SetSprite(themeSpriteID);

            screen = GetComponent<Screen>();
            this.closeButtonTk2d.OnClick += onCloseScreenPressed;
            m_CheckedBox.OnClick += () =>
            {
                m_HadInteraction = true;
                changeCheckState(false);
            };

            m_UnCheckedBox.OnClick += () =>
            {
                m_HadInteraction = true;
                changeCheckState(true);
            };
            // m_IsChecked is still false at this point, so the unchecked box is what shows first.
            changeCheckState(m_IsChecked);
            // The delayed close fires only if no checkbox or play press happened during
            // AutoSpinCloseDelay.
            if (IsAutoSpin && ShouldAutoCloseOnAutoSpin)
            {
                StartCoroutine(Tools.waitRoutine(AutoSpinCloseDelay, () =>
                {
                    if (!m_HadInteraction)
                    {
                        onCloseScreenPressed();
                    }
                }));
            }
        }

        public override bool CanChangeStage
        {
            get { return m_canChangeStage; }
        }

        public void onCloseScreenPressed()
        {
            m_canChangeStage = false;
            CloseScreen();
        }

        // Second method called after onCloseScreenPressed
        public override void CloseScreen()
        {
            // Unlike the level-up screen, this reports the checkbox value on every close, changed
            // or not.
            if(onMinimizedValueChanged !=null)
            {
                onMinimizedValueChanged(m_IsChecked);
            }
            // onCloseCallback is called without a null check, so Construct must supply one.
            Action closeAction = () => { onCloseCallback(); };
            screen.Close(closeAction);
        }

        public override void Construct(string stageName, Player player, Action onCloseCallback)
        {
            this.machineName = stageName;
            this.lobbyMachineButton.machineName = machineName;
            this.player = player;
            this.onCloseCallback = onCloseCallback;
        }

        private void onMachinePressed()
        {
            m_HadInteraction = true;
            this.playNowButtonTk2d.enabled = false; // not to allow pressing second time
            playNowButtonSprite.sprite = playButtonDisabled;
            this.OnMachinePress(machineName, player);
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString)
        {
            // Results for other machines' downloads are ignored.
            if (stageName != machineName)
            {
                return;
            }

            // On failure the lobby button hears the result only after the popup is dismissed.
            if (downloadSucceeded == false)
            {
                ShowDownloadFailedPopup(() =>
                {
                    lobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
                });
            }
            else
            {
                if (onMinimizedValueChanged != null)
                {
                    onMinimizedValueChanged(m_IsChecked);
                }
                closeButtonTk2d.enabled = false;
                lobbyMachineButton.onStageDownloadCompleted(downloadSucceeded, downloadResultString);
            }
            // Runs on both outcomes straight away; on failure it does not wait for the popup to
            // close.
            Reset();
        }

        public override void onStageDownloadStarted(string machineName)
        {
            lobbyMachineButton.onStageDownloadStarted();
        }

        public override void setStageDownloadProgress(string stageName, float progress)
        {
            lobbyMachineButton.setStageDownloadProgress(progress);
        }

        public override void Reset()
        {
            m_canChangeStage = true;
            playNowButtonSprite.sprite = playButtonEnabled;
            playNowButtonTk2d.enabled = true;
            closeButtonTk2d.enabled = true;
        }

        private void ShowDownloadFailedPopup(System.Action onClose)
        {
            var popup = Instantiate(downloadFailedPopupPrefab) as GameObject;
            // The popup is parented to this screen and only its local z is changed, to -10.
            popup.transform.parent = this.transform;

            // Sets its position/layer
            var popupTransform = popup.transform.localPosition;
            popupTransform.z = -10;
            popup.transform.localPosition = popupTransform;

            // Call prefab show method
            IDownloadFailedPopup popupScreen = popup.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;

            popupScreen.Show(() =>
            {
                onClose();
            });
        }

        public override void disablePlayButton()
        {
            // This hides the play button outright rather than swapping it to the disabled sprite.
            playNowButton.SetActive(false);
        }

        private void changeCheckState(bool isChecked)
        {
            this.m_IsChecked = isChecked;
            this.m_CheckedBox.enabled = isChecked;
            this.m_CheckedBox.gameObject.SetActive(isChecked);
            this.m_UnCheckedBox.enabled = !isChecked;
            this.m_UnCheckedBox.gameObject.SetActive(!isChecked);
        }
    }
}
