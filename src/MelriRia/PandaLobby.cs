/*
 * Extends the base Lobby component on the same GameObject with the panda lobby's video-ad offer,
 * inbox, Facebook connect button and ticking progressive jackpots. Create must supply the player
 * and settings before the handlers that use m_Player, m_LobbySettings or inboxService run. Start
 * hides the video offer, seeds jackpots, asks AdManager whether to offer a video and subscribes to
 * Facebook login events. OnEnable and OnDisable re-add and remove the Facebook subscriptions as
 * the object is toggled, while OnDestroy removes the inbox ones. Each FixedUpdate raises the gold
 * jackpot of every progressive machine in quarter steps and pushes the value to its button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Lobby))]
    public class PandaLobby : MonoBehaviour, ILobbyExtension
    {
        [SerializeField]
        private PandaSlotsLobbyGUI m_GUI;
        private MelriRia.Lobby m_BaseLobby;
        private MelriRia.Player m_Player;
        private LobbyStageSettings m_LobbySettings;
        private InboxService inboxService;

        void Awake()
        {
            m_BaseLobby = this.GetComponent<Lobby>();
            // Assigned in Awake so the GUI can report page loads from the start; each page load
            // seeds any jackpots not seeded yet.
            m_GUI.onPageLoad = OnPageLoad;
        }

        /// <summary>
        /// Set while an offer is pending and cleared in the request's second callback;
        /// onVideoAdReady checks it so a late cache callback does not show an offer that was
        /// already withdrawn.
        /// </summary>
        private bool m_ShouldShowVideo;
        /// <summary>
        /// Lets OnEnable skip the Facebook subscriptions before Start has made them; without it the
        /// first enable plus Start would subscribe each handler twice.
        /// </summary>
        private bool m_Started;

        void Start()
        {
            m_GUI.hideVideoPromotion();
            // If Create has not run yet, m_Player is null and no machine is seeded; OnPageLoad and
            // setProgressiveJackpotForMachineButton seed later.
            setInitialProgressiveJackpots(m_GUI.getMachineSettingsForProgressiveJackpotMachines());

            AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
            FacebookManager.instance.OnLogOut += onFBLogOut;
            FacebookManager.instance.OnLogIn += onFBLogIn;
            m_Started = true;
        }

        private void OnPageLoad()
        {
            setInitialProgressiveJackpots(m_GUI.getMachineSettingsForProgressiveJackpotMachines());
        }

        void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
        {
            if (show)
            {
                m_ShouldShowVideo = true;
                // The first delegate credits the coin reward, animates coins from the video button
                // and refreshes the balance; the second hides the offer and asks AdManager again,
                // so the cycle repeats after each video.
                AdManager.VideoAdRequest request = new AdManager.VideoAdRequest(reward_coins, 0, delegate (AdManager.VideoAdRequest _request)
                {
                    m_Player.addBalance(_request.coinReward);
                    m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
                    m_GUI.setBalance(m_Player.getBalance());
                }, (_request) =>
                {
                    m_ShouldShowVideo = false;
                    m_GUI.hideVideoPromotion();

                    AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);

                });

                // The offer becomes visible only once the ad is cached, through onVideoAdReady.
                AdManager.instance.cacheVideoAd(() =>
                {
                    onVideoAdReady();
                });

                // Plain assignment replaces any earlier click handler, so only the latest request
                // is used.
                m_GUI.OnVideoAdBtnClicked =
                    () =>
                    {
                        // The created screen is not kept; the request carries the reward and end
                        // callbacks.
                        var pandaVideoPromotionScreen = PandaVideoPromotionScreen.Create(request, m_LobbySettings.lobbyTag);

                    };
            }
        }

        void onVideoAdReady()
        {

            if (m_ShouldShowVideo)
            {
                m_GUI.showVideoPromotion();
            }

        }
        [SerializeField]
        private PandaNewsStand m_NewsStand;

        public void Create(MelriRia.Player player, LobbyStageSettings settings)
        {
            m_Player = player;
            m_LobbySettings = settings;
            m_NewsStand.Create(player);
            // OnEnable later removes and re-adds this handler, so it stays attached once.
            m_GUI.OnFacebookPress += requestFacebookLogin;
            m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);

            inboxService = InboxService.instance;
            // The poll's completion does nothing; the count shown below is the service's current
            // value, and later changes arrive through onMessageCountChange.
            inboxService.PollInbox(delegate () { });

            inboxService.onMessageCountChange += InboxService_onMessageCountChange;
            inboxService.onBalanceAdd += InboxService_onBalanceAdd;
            inboxService.OnOpenStore += InboxService_OnOpenStore;


            m_GUI.onInboxClick += gui_onInboxClick;
            m_GUI.setInboxMessagesCount(inboxService.messageCount);
        }

        public void OnInboxClicked()
        {
            gui_onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT.PROMOTION);
        }

        public void gui_onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT openContext)
        {
            // Each call instantiates a new inbox from the "Inbox" prefab under this lobby, keeping
            // the prefab's local transform because SetParent gets false.
            GameObject inboxPrefab = ResourceManager.sharedManager.LoadPrefab("Inbox");
            GameObject newInboxGameobject = GameObject.Instantiate(inboxPrefab) as GameObject;
            newInboxGameobject.transform.SetParent(transform, false);
            InboxServiceUser inboxObj = newInboxGameobject.GetComponent<InboxServiceUser>();
            inboxObj.Setup(inboxService, openContext);
        }

        private void InboxService_OnOpenStore()
        {
            m_GUI.OnOpenStore();
        }

        private void InboxService_onBalanceAdd(int balanceAddition, Vector3 position)
        {
            m_GUI.shootCoinsAnimationFromPosition(position);
            // The amount is added to the player before the balance is read back for display.
            m_Player.addBalance(balanceAddition);
            m_GUI.setBalance(m_Player.getBalance());
        }

        private void InboxService_onMessageCountChange(int newMessageCount)
        {
            m_GUI.setInboxMessagesCount(newMessageCount);
        }

        void onFBLogOut()
        {
            m_GUI.UpdateFacebookConnectState(false, m_Player);
        }

        void onFBLogIn()
        {
            m_GUI.UpdateFacebookConnectState(true, m_Player);
            // Each new login polls the inbox again with an empty completion.
            inboxService.PollInbox(delegate () { });
        }

        void requestFacebookLogin()
        {
            // The reward stays 0 for players who connected before, so onFacebookConnectDone
            // receives 0 for them.
            long reward = 0;
            if (!m_Player.didConnectToFB())
            {
                reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
            }
            FacebookManager.instance.login(m_Player, delegate
            {
                m_BaseLobby.onFacebookConnectDone(reward);
                m_GUI.UpdateFacebookConnectState(true, m_Player);
            }, delegate (Facebook.Unity.IResult result)
            {
                // A failed login restores the disconnected look.
                m_GUI.UpdateFacebookConnectState(false, m_Player);
            }, true);
        }

        void OnEnable()
        {
            // Skipped before Start, which makes the first subscription, and when the
            // FacebookManager has already been destroyed.
            if (m_Started && !FacebookManager.wasDestroyed)
            {
                FacebookManager.instance.OnLogOut += onFBLogOut;
                FacebookManager.instance.OnLogIn += onFBLogIn;
            }
            if (m_Player != null)
            {
                m_GUI.OnFacebookPress -= requestFacebookLogin;
                m_GUI.OnFacebookPress += requestFacebookLogin;
            }
        }

        void OnDisable()
        {
            if (!FacebookManager.wasDestroyed)
            {
                FacebookManager.instance.OnLogOut -= onFBLogOut;
                FacebookManager.instance.OnLogIn -= onFBLogIn;
            }

            // The inbox events stay subscribed while disabled; only OnDestroy removes them.
            m_GUI.OnFacebookPress -= requestFacebookLogin;

        }


        void FixedUpdate()
        {
            // Runs on every physics step; each button accumulates elapsed time in its own
            // progJackpotTickCounter.
            List<PandaSlotsLobbyMachineButton> jackpotMachines = m_GUI.getMachineSettingsForProgressiveJackpotMachines();


            foreach (var item in jackpotMachines)
            {
                item.progJackpotTickCounter += Time.deltaTime;

                // The rise interval and the per-tick rise are both divided by 4, so the jackpot
                // climbs in quarter steps four times as often; an interval of 8 s and a rise of
                // 100 gives +25 every 2 s, and integer division drops remainders, so a rise of 10
                // gives 2.
                int maxLevel = 4;

                MachineSettings settings = item.getMachineSettings();
                if (settings != null)
                {

                    float jackpotIntervalToRise = settings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.jackpotRiseIntervalSeconds;
                    jackpotIntervalToRise /= maxLevel;
                    if (item.progJackpotTickCounter > jackpotIntervalToRise)
                    {
                        long multiplier = 1;
                        // With a bet multiplier, the shown amount is scaled by the multiplier for
                        // the maximum bet at level int.MaxValue; the stored jackpot itself is not
                        // scaled.
                        if (settings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.hasBetMultiplier)
                            multiplier = ProgressiveJackpot.GetJackpotMultiplierByBet(LevelComponent.getMaxBetForLevel(int.MaxValue), settings.JACKPOT_CONFIGURATION.progressiveJackpotConfig);
                        // Subtracting instead of zeroing keeps leftover time; with an if rather
                        // than a loop, at most one step is applied per FixedUpdate even when
                        // several intervals have passed.
                        item.progJackpotTickCounter -= jackpotIntervalToRise;
                        foreach (var progressiveJackpot in settings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.progressiveJackpots)
                        {
                            switch (progressiveJackpot.jackpotType)
                            {
                                case eJackpotType.GOLD:
                                    int jackpotRisePerSecond = progressiveJackpot.jackpotRisePerTick;
                                    jackpotRisePerSecond = jackpotRisePerSecond / maxLevel;
                                    m_Player.setGoldProgressiveJackpot(settings.MACHINE_TAG, (m_Player.getGoldJackpot(settings.MACHINE_TAG) + jackpotRisePerSecond));
                                    item.onGoldenJackpotChanged(m_Player.getGoldJackpot(settings.MACHINE_TAG) * multiplier);
                                    // Only GOLD jackpots rise; every other type is skipped.
                                    continue;
                                default:
                                    continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Names of machines already seeded, so the player's initial jackpots are set at most once
        /// per machine in this lobby.
        /// </summary>
        private List<string> initializedJackpots = new List<string>();
        private void setInitialProgressiveJackpots(List<PandaSlotsLobbyMachineButton> buttonList)
        {

            foreach (PandaSlotsLobbyMachineButton item in buttonList)
            {
                MachineSettings settings = item.getMachineSettings();
                // Nothing is recorded while m_Player is null, so machines seen before Create are
                // seeded on a later call.
                if (m_Player != null && !initializedJackpots.Contains(item.machineName))
                {
                    m_Player.setInitialProgressiveJackpots(settings);
                    initializedJackpots.Add(item.machineName);
                }
            }

        }
        /// <summary>
        /// Shows the current golden jackpot amount on a progressive jackpot machine button.
        /// </summary>
        /// <param name="button"></param>
        public void setProgressiveJackpotForMachineButton(PandaSlotsLobbyMachineButton button)
        {
            // Seeds this button's machine first when needed, so the read below uses a seeded
            // jackpot.
            if (!initializedJackpots.Contains(button.machineName))
            {

                setInitialProgressiveJackpots(new List<PandaSlotsLobbyMachineButton>() { button });
            }

            MachineSettings settings = button.getMachineSettings();
            long multiplier = 1;
            if (settings.JACKPOT_CONFIGURATION.progressiveJackpotConfig.hasBetMultiplier)
                multiplier = ProgressiveJackpot.GetJackpotMultiplierByBet(LevelComponent.getMaxBetForLevel(int.MaxValue), settings.JACKPOT_CONFIGURATION.progressiveJackpotConfig);
            button.onGoldenJackpotChanged(m_Player.getGoldJackpot(settings.MACHINE_TAG) * multiplier);
            
        }

        void OnDestroy()
        {
            // Relies on Create having set inboxService.
            inboxService.onMessageCountChange -= InboxService_onMessageCountChange;
            inboxService.onBalanceAdd -= InboxService_onBalanceAdd;
            inboxService.OnOpenStore -= InboxService_OnOpenStore;
        }
    }
}
