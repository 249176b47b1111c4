/*
 * A settings panel that binds tk2d buttons and sliders to the notification opt-in, Facebook login,
 * music and effects volume, and the support and what's-new popups. Construct supplies the player,
 * resource tag and what's-new flag, and must run before Start, because Start reads the player to
 * draw both toggles and then wires every click handler. Start copies the current sound
 * coefficients into the sliders before it sets wasSoundCalibrated, and from then on Update writes
 * the slider values back each frame. Both the close button and the back button go through onClose,
 * and OnDestroy stores the final volumes on the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent (typeof(Screen))]
    public class ControlableSettingsScreen : MonoBehaviour, ISettingsScreen, IBackButtonListener
    {
        /// <summary>
        /// Defaults to true and is overwritten by Construct. Start reads it to decide whether the
        /// what's-new button is wired and whether it is shown at all.
        /// </summary>
        private bool hasWhatsNewScreen = true;

        /// <summary>
        /// These values are passed to OneSignalHelper.setNotificationState when the notification
        /// toggle flips.
        /// </summary>
        private const string ENABLED = "enabled";
        private const string DISABLED = "disabled";

        public tk2dUIItem supportButton;
        public tk2dUIItem closeButton;
        public tk2dUIItem whatsNewButton;
        public tk2dUIItem toggleNotificationButton;
        public tk2dUIItem toggleFacebookButton;

        public tk2dTextMesh versionLabelInvisibleButton;

        public GameObject versionTextObject;
        public GameObject FBButtonObject;
        public Action OnClose;

        public GameObject facebookLabel;
        public GameObject notificationLabel;
        public GameObject versionLabel;

        public tk2dUIScrollbar musicSlider;
        public tk2dUIScrollbar effectsSlider;

        public GameObject FBConnectObject;
        public GameObject FBLogOutObject;

        public GameObject notificationOnObject;
        public GameObject notificationOffObject;

        private ITextComponent toggleNotificationButtonText;
        private ITextComponent toggleFacebookButtonText;

        private Screen screen;
        private string resourceRequestTag;
        private string device_id;
        private IPlayer player;
        /// <summary>
        /// Counts taps on the invisible version-label button. The check is for equality, so the FPS
        /// counter is spawned once, on the tenth tap; taps 11, 12 and later do nothing.
        /// </summary>
        private int _numOfClicksOnVersionLabel = 0;

        private OneSignalHelper oneSignal;

        public void onBackButtonPress()
        {
            onClose();
        }

        #region ISettingsScreen implementation
        /// <summary>
        /// The getter always returns null and the setter discards its value, so this screen exposes
        /// no more-coins action.
        /// </summary>
        public Action onMoreCoins
        {
            get { return null; }
            set { }
        }
        #endregion

        /// <summary>
        /// Start casts and queries the player stored here, so this must be called after
        /// instantiation and before the component's first frame.
        /// </summary>
        public void Construct(string resourceRequestTag, string device_id, IPlayer player, bool hasWhatsNewScreen = true)
        {
            this.device_id = device_id;
            this.resourceRequestTag = resourceRequestTag;
            this.player = player;
            this.hasWhatsNewScreen = hasWhatsNewScreen;
        }

        void Start()
        {
            toggleNotificationButtonText = (ITextComponent)toggleNotificationButton.gameObject.GetComponentInChildren(typeof(ITextComponent));
            toggleFacebookButtonText = (ITextComponent)toggleFacebookButton.gameObject.GetComponentInChildren(typeof(ITextComponent));

            // The toggle visuals are set from the stored state before any handler is attached, so
            // the first click flips from the state the user actually sees.
            setCorrectNotificationToggle(((Player)player).getNotificationState());
            setCorrectFacebookToggle(FacebookManager.instance.isLoggedIn());

            // The helper is found by scene object name; OnNotificationClick uses it on every
            // toggle.
            oneSignal = GameObject.Find("OneSignalHelper").GetComponent<OneSignalHelper>();

            screen = GetComponent<Screen>();
            supportButton.OnClick += OpenSupport;

            if (hasWhatsNewScreen && whatsNewButton != null)
            {
                whatsNewButton.OnClick += OpenWhatsNewScreen;
            }
            
            var fbItem = FBButtonObject.GetComponent<tk2dUIItem>();

            closeButton.OnClick += onClose;
            toggleNotificationButton.OnClick += OnNotificationClick;
            toggleFacebookButton.OnClick += onFacebookClick;

            // The order matters: the sliders first take SoundManager's current values, and only
            // then does the flag let Update push slider values back. Without this step, Update
            // would overwrite the saved volume with the sliders' default positions.
            calibrateSound();
            wasSoundCalibrated = true;

            versionTextObject.GetComponent<TMPro.TextMeshPro>().text = GameConfig.data.APP_VERSION;

            if(whatsNewButton != null)
                whatsNewButton.gameObject.SetActive(hasWhatsNewScreen);

            // The tap-to-reveal handler is attached only when no FPSCounter already exists in the
            // scene.
            if(FindObjectOfType<FPSCounter>() == null)
            {
                versionLabelInvisibleButton.Commit();
                var button = versionLabelInvisibleButton.gameObject.AddComponent<tk2dUIItem>();
                button.OnClick += () =>
                {
                    _numOfClicksOnVersionLabel++;
                    if (_numOfClicksOnVersionLabel == 10)
                    {
                        var fpsPrefab = ResourceManager.sharedManager.LoadPrefab("FPSCounter");
                        Instantiate(fpsPrefab);
                    }
                };
            }
        }

        /// <summary>
        /// Once calibration has run, the slider positions are copied into SoundManager every frame,
        /// so volume changes take effect while the user drags.
        /// </summary>
        void Update()
        {
            if(wasSoundCalibrated)
            {
                updateVolumeFromSliders();
            }
        }

        private void OpenSupport()
        {
            var contactUsPrefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", this.resourceRequestTag);
            GameObject popupObj = Instantiate(contactUsPrefab) as GameObject;
            ContactUsScreen popup = popupObj.GetComponent<ContactUsScreen>();
            popup.resourceTag = this.resourceRequestTag;
            popup.setSupportFormData(player);
            AnalyticsManager.sharedManager().reportEvent("Opened Contact Us");
        }

        private void OpenWhatsNewScreen()
        {
            var whatsNewPrefab = ResourceManager.sharedManager.LoadPrefab("WhatsNewScreen", this.resourceRequestTag);
            if (whatsNewPrefab != null)
            {
                GameObject popupObj = Instantiate(whatsNewPrefab) as GameObject;
            }
        }

        /// <summary>
        /// Shared by the close button and the back button. It closes the Screen first and then
        /// invokes the OnClose callback, if one is set.
        /// </summary>
        public void onClose()
        {
            screen.Close();

            if (OnClose != null)
                OnClose();
        }
        /// <summary>
        /// Reads the old state, stores its negation, and then branches on the old value. For
        /// example, if the old state is true, the player is set to false, OneSignal gets
        /// "disabled", the scheduled collect and coin-store notifications are cancelled, and the
        /// toggle is redrawn as off. The enabling branch schedules coin-store notifications only
        /// when the game config has that component.
        /// </summary>
        private void OnNotificationClick()
        {
            bool state = ((Player)player).getNotificationState();

            ((Player)player).setNotificationState(!state);
            if (state == true)
            {
                oneSignal.setNotificationState(DISABLED);
                NotificationManager.CancelRegularCollectNotifications((Player)player);
                NotificationManager.CancelCoinStoreCollectNotifications();
                AppEnvironment.instance.removeForgotToTakeCollectBonusNotification();
            }
            else
            {
                oneSignal.setNotificationState(ENABLED);
                AppEnvironment.instance.setAllCollectionNotifications();
                AppEnvironment.instance.setForgotToTakeCollectBonusNotification();

                if(GameConfig.data.HAS_COIN_STORE_COLLECT_COMPONENT)
                    AppEnvironment.instance.setCoinStoreCollectNotifications();
            }

            setCorrectNotificationToggle(!state);
        }

        /// <summary>
        /// When the player is logged in, this logs out and immediately shows the connect state.
        /// Otherwise it requests the email and user_friends permissions. Success is handled by
        /// onFacebookConnectSuccess, and any failure puts the toggle back into the connect state.
        /// </summary>
        private void onFacebookClick()
        {
            if (FacebookManager.instance.isLoggedIn())
            {
                FacebookManager.instance.logout();
                setCorrectFacebookToggle(false);
            }
            else
            {
                var permissions = new List<string>();
                permissions.Add("email");
                permissions.Add("user_friends");

                FacebookManager.instance.login((IFacebookData)player, permissions, () => {
                    onFacebookConnectSuccess();
                }, (result) => {
                    setCorrectFacebookToggle(false);
                });
            }
        }

        /// <summary>
        /// A true toggle means notifications are on: the on-object is shown, the off-object is
        /// hidden and the sprite becomes "notification-on". The two objects are optional and
        /// null-checked, but the button is expected to have a child tk2dSprite.
        /// </summary>
        private void setCorrectNotificationToggle(bool toggle)
        {
            if(notificationOffObject != null)
                notificationOffObject.SetActive(!toggle);

            if(notificationOnObject != null)
                notificationOnObject.SetActive(toggle);

            var sprite = toggleNotificationButton.GetComponentInChildren<tk2dSprite>();
            if (toggle == false)
            {
                sprite.spriteId = sprite.GetSpriteIdByName("notification-off");
            }
            else
            {
                sprite.spriteId = sprite.GetSpriteIdByName("notification-on");
            }
        }

        /// <summary>
        /// A true toggle means the player is logged in: the log-out object is shown, the connect
        /// object is hidden and the sprite becomes "facebook-log-out".
        /// </summary>
        private void setCorrectFacebookToggle(bool toggle)
        {
            if(FBConnectObject != null)
                FBConnectObject.SetActive(!toggle);

            if(FBLogOutObject != null)
                FBLogOutObject.SetActive(toggle);

            var sprite = toggleFacebookButton.GetComponentInChildren<tk2dSprite>();
            if (toggle)
            {
                sprite.spriteId = sprite.GetSpriteIdByName("facebook-log-out");
            }
            else
            {
                sprite.spriteId = sprite.GetSpriteIdByName("facebook-connect");
            }
        }

        /// <summary>
        /// Runs after a successful login. It redraws the toggle, syncs the player prefs, reports
        /// the login with the placement "settings", and then requests the Facebook details with all
        /// three callbacks left null.
        /// </summary>
        private void onFacebookConnectSuccess()
        {
            setCorrectFacebookToggle(true);
            AppEnvironment.instance.syncPlayerPrefs();

            FacebookManager.instance.reportFBLogin(player, "settings");

            FacebookManager.instance.getFacebookDetails(player, null, null, null);
        }

        private void updateVolumeFromSliders()
        {
            SoundManager.sharedManager().musicValueCoefficient = musicSlider.Value;
            SoundManager.sharedManager().effectsValueCoefficient = effectsSlider.Value;
        }

        /// <summary>
        /// Stays false until Start has copied SoundManager's values into the sliders, and it gates
        /// the per-frame write-back in Update.
        /// </summary>
        private bool wasSoundCalibrated = false;
        private void calibrateSound()
        {
            musicSlider.Value = SoundManager.sharedManager().musicValueCoefficient;
            effectsSlider.Value = SoundManager.sharedManager().effectsValueCoefficient;
        }
        #region ISettingsScreen implementation

        /// <summary>
        /// This property is write-only; each assignment replaces the OnClose callback that onClose
        /// invokes.
        /// </summary>
        public Action OnCloseAction
        {
            set {
                OnClose = value;
            }
        }
        #endregion

        /// <summary>
        /// Update has kept SoundManager matched to the sliders, so the coefficients read here are
        /// the last slider positions, and they are saved onto the player.
        /// </summary>
        private void OnDestroy()
		{
			player.soundEffectVolume = SoundManager.sharedManager().effectsValueCoefficient;
			player.musicVolume = SoundManager.sharedManager().musicValueCoefficient;
		}
    }
}
