/*
 * Runs one slot-machine stage as a Unity component: Awake and Start build the settings, the spin
 * service, the reel view and the GUI, then subscribe to their events. A spin press goes through
 * spin and performSpin, which charge the bet through the spin service and hand the result to the
 * view. The view reports results, wins, pause spots and spin end back as events. Each win handler
 * pauses the view, shows a screen from a coroutine, adds to currentWinAmount and calls Continue
 * when the screen closes. Shared flags (isDuringSpin, isStopSpinPressed, isAutoSpinOn,
 * giftedFreeSpins) and the pauseScreenLaunchers queue decide whether a press starts, stops or is
 * ignored. Update raises the jackpots over time, and OnDisable removes the handlers again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

namespace MelriRia
{
  /// <summary>
  /// Unity adds both components to the GameObject. Awake reads MachineSettings from this object
  /// once, to get the tag used to load the settings prefab, and then replaces it with the prefab's
  /// copy.
  /// </summary>
  [RequireComponent(typeof(MachineStageSettings))]
  [RequireComponent(typeof(MachineSettings))]
  public class Machine : AbstractStage
  {
    /// <summary>
    /// Alert text that openNoMoreCoins shows for coin machines when neither the dynamic offer nor
    /// the coin store can be displayed.
    /// </summary>
    public static readonly string NO_MORE_COINS_TEXT = "Oops... Not enough coins for this bet. Connect to the internet to shop in the coin store or wait for your FREE BONUS to recharge.";
    /// <summary>
    /// Shown in place of the coin text when the machine's currency is premium coins.
    /// </summary>
    public static readonly string NO_MORE_DIAMONDS_TEXT = "Oops... Not enough diamonds for this bet. Connect to the internet to shop in the store.";
    /// <summary>
    /// Base address that openFanPage extends with a device_id and app_id query string.
    /// </summary>
    private const string LANVIREL_URL_ADDRESS = "https://fanpage.example/getfanpage.php";

    private ISpinService spinService;
    private IMachineView machineView;
    private MachineSettings machineSettings;
    private MachineData machineData;
    /// <summary>
    /// Speed passed to machineView.show on every spin. Start sets it from the player's saved
    /// quick-spin choice, and the spin button and the speed toggle overwrite it.
    /// </summary>
    private SPIN_SPEED_SETTINGS e_spinSpeed;
    private LineSystem lineSystem;

    /// <summary>
    /// Number of paid lines while line control is on. The line handlers keep it between 1 and
    /// NUMBER_OF_LINES, and getLines returns it only when f_isLineControlEnabled is set.
    /// </summary>
    private int m_nActiveLines;
    private bool f_isLineControlEnabled;

    private Player player;
    private DebugMenu debugMenu;

    public MachineGUI machineGUI;
    public GameObject machineGUIPrefab;

    public GameObject Background;

    /// <summary>
    /// Index into the list of possible bets from MachineSettings. getBet turns it into an amount,
    /// and handleBetChange or betDownPressed store it on the player per currency.
    /// </summary>
    private int currentBetIndex;
    /// <summary>
    /// True from performSpin until spinEnded. While it is set, spin treats a press as a stop
    /// request, the back button won't exit, and new pause launchers wait for the view's pause spot.
    /// </summary>
    private bool isDuringSpin;
    /// <summary>
    /// Records that the current spin was already asked to stop, so a second press is ignored. It is
    /// cleared when a spin starts and when the view reports that stopping is available again.
    /// </summary>
    private bool isStopSpinPressed;
    /// <summary>
    /// Starts as ENABLE_STOP_SPIN and is restored from it at every spin end. A follow-up spin can
    /// turn it off through onNextSpinRequest.
    /// </summary>
    private bool isStopSpinEnabled;
    /// <summary>
    /// Win shown on the GUI for the current spin. performSpin sets it to 0, each win handler adds
    /// to it, and onGambleEnd replaces it with the gamble result.
    /// </summary>
    private long currentWinAmount;
    private bool isShowingBonus;
    /// <summary>
    /// Kept so closeBonusScreen can end the running bonus with its score.
    /// </summary>
    private BonusWin currentBonusWin;
    private bool isAutoSpinOn;
    /// <summary>
    /// Seconds gathered toward the next jackpot bar peek in Update.
    /// </summary>
    private float jackpotPeekCounter;
    /// <summary>
    /// Lowest bet amount allowed here. Start sets it from the player's level or from the settings,
    /// challenge data can override it, and level-ups can raise it.
    /// </summary>
    private int minimumBetForMachine;
    private bool ShouldAutoRaiseBet;
    /// <summary>
    /// Null when the machine has neither progressive nor quick-hit jackpots, so every use is
    /// null-checked.
    /// </summary>
    private IJackpotMachineComponent jackpotComponent;
    /// <summary>
    /// Captured when the coin store opens. It is the start point of the coin animation after a
    /// store bonus is collected.
    /// </summary>
    private Vector3 coinStoreCollectButtonPosition;
    /// <summary>
    /// Sticky-wild overlay objects keyed by (reel, row). A key that is present means that cell
    /// already has an overlay and is skipped.
    /// </summary>
    public Dictionary<Vector2, GameObject> StickyWildSymbols;

    /// <summary>
    /// Key for the flying-sack pause. The same key is passed to the matching Continue call.
    /// </summary>
    private readonly string FLYING_SACK_PAUSE_KEY = "FLYING_SACK_PAUSE_KEY";
    /// <summary>
    /// Key for the full five-of-a-kind screen's pause. The screen's onClose releases it.
    /// </summary>
    private readonly string FIVE_OK_A_KIND_PAUSE_KEY = "FIVE_OK_A_KIND_PAUSE_KEY";

    /// <summary>
    /// Time accumulators. Index 0 serves the plain jackpot, the bronze progressive tier and the
    /// quick-hit component. Indexes 1 and 2 serve the silver and gold tiers.
    /// </summary>
    private float[] jackpotTickCounter = new float[3];
    /// <summary>
    /// Screens waiting to be shown one at a time. The head stays in the queue until its close
    /// callback dequeues it, so onPauseSpot can tell whether it was already launched.
    /// </summary>
    private Queue<ScreenLauncher> pauseScreenLaunchers = new Queue<ScreenLauncher>();
    private MachineTableDimensions machineDimensions;

    private DynamicNoMoreCoins dynamicNoMoreCoins;
    private IExperienceGainAnimation gainAnimation;
    private ILineWinGainAnimation lineWinGainAnimation;
    /// <summary>
    /// Handle of the pending win-label reset, so performSpin can cancel it before starting a new
    /// one.
    /// </summary>
    private Coroutine _resetWinAmountCoroutine;

    /// <summary>
    /// Only one sliding offer exists at a time. onShowPromotion creates it only while this field is
    /// null.
    /// </summary>
    private SlidingOffer slidingOfferScreen;
    /// <summary>
    /// Set when an opened coin store has a collect component, so collect-state changes can be
    /// forwarded to it.
    /// </summary>
    private GameObject coinStoreCollectComponentObject;
    private SideExperienceDisplayersManager sideExperienceManager = new SideExperienceDisplayersManager();

    /// <summary>
    /// Guard so only one small X-of-a-kind popup shows at a time. A request that arrives while one
    /// is up is dropped, not queued.
    /// </summary>
    private bool m_IsDisplayingSmallPopUp = false;
    /// <summary>
    /// Spins paid by a gift. performSpin uses one without charging the balance, and spinEnded keeps
    /// spinning while any are left.
    /// </summary>
    private int giftedFreeSpins = 0;

    private InboxService inboxService;
    /// <summary>
    /// Set when a bonus starts, so onBonusEnded can report its length in seconds.
    /// </summary>
    private DateTime bonusStartTime = new DateTime();

    /// <summary>
    /// Allows one queued promotion screen at a time. The launcher's close handler clears it.
    /// </summary>
    private bool isDisplayingPromotion = false;

    public override void setPlayer(Player player)
    {
      this.player = player;
    }

    public override string getStageName()
    {
      return machineSettings.MACHINE_TAG;
    }

    /// <summary>
    /// Returns true only when the press was used to leave the stage. Nothing happens while the view
    /// is paused or a spin runs.
    /// </summary>
    public override bool OnBackButtonPress()
    {
      if (machineView.isPaused())
        return false;

      var moreGameButtonPosition = machineGUI.moreGamesButton.transform.position;

      Camera cam = tk2dCamera.Instance.ScreenCamera;

      // The ray starts at the more-games button's x and y at the screen manager's maximum z and
      // points along +z, so the first collider hit is whatever lies on top at that spot.
      Ray ray = new Ray(new Vector3(moreGameButtonPosition.x, moreGameButtonPosition.y, ScreenManager.sharedManager().MAX_Z_ORDER), Vector3.forward);

      RaycastHit hit;

      // Leaves only if the first thing hit is the button itself, meaning no overlay covers it, and
      // no spin is running.
      if ((Physics.Raycast(ray, out hit)) && hit.transform == machineGUI.moreGamesButton.transform && !isDuringSpin)
      {
        ExitStage();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Only challenge data is handled. Any other type, or null, leaves the stage unchanged.
    /// </summary>
    public void handleStageData(IStageData stageData)
    {
      if (stageData != null && stageData.getStageDataType() == eStageDataType.CHALLENGE)
      {
        // A challenge with a minimum bet overrides the machine's minimum, which then bounds the
        // bet buttons and the possible-bet list.
        if (((ChallengeConstructorData)stageData).hasMinimumBet)
          minimumBetForMachine = ((ChallengeConstructorData)stageData).minimumBet;

        // Closing the challenge displayer leaves the machine through ExitStage.
        ChallengeDisplayer displayer = (ChallengeDisplayer)ChallengeDisplayer.Create(player, machineSettings, (ChallengeConstructorData)stageData, machineSettings.MACHINE_TAG, this.gameObject, () =>
            {
              ExitStage();
            });

        // A player who has connected before gets a zero reward, so onFacebookConnectFB skips the
        // sound and the balance change. Otherwise the configured reward for this player is paid.
        if (player.didConnectToFB())
          displayer.OnFBConnect = () => { onFacebookConnectFB(0, 0); };
        else
          displayer.OnFBConnect = () => { onFacebookConnectFB(GameConfig.data.getFBConnectRewardForPlayer(player), 0); };

        // The displayer joins the side experiences, so it receives spin and win events through
        // sideExperienceManager.
        sideExperienceManager.addStageData(displayer);
      }
    }

    /// <summary>
    /// Sends each win from the view to its handler. Every branch except SIDE_EXPERIENCE pauses the
    /// view first and relies on its coroutine or screen to call Continue later. The flying sack
    /// uses its own pause key, so only its own Continue releases it.
    /// </summary>
    void onWin(IWin win, IMachineView view)
    {
      if (win.getWinType() == WIN_TYPE.SCATTER)
      {
        machineView.Pause();
        StartCoroutine(DisplayScatter(win));

      }
      else if (win.getWinType() == WIN_TYPE.BONUS)
      {
        machineView.Pause();
        currentBonusWin = (BonusWin)win;
        StartCoroutine(DisplayBonus(currentBonusWin));
      }
      else if (win.getWinType() == WIN_TYPE.JACKPOT)
      {
        machineView.Pause();
        JackpotWin jackpotWin = (JackpotWin)win;
        StartCoroutine(DisplayJackpotWin(jackpotWin));

        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
          { "win", jackpotWin.getWinAmount().ToString() },
          { "jackpot_type", jackpotWin.JackpotType.ToString() }
        };
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("JACKPOT", parameters);
      }
      else if (win.getWinType() == WIN_TYPE.MYSTERY_BOX)
      {
        machineView.Pause();
        MysteryBoxWin mysteryBoxWin = (MysteryBoxWin)win;
        StartCoroutine(DisplayMysteryBoxWin(mysteryBoxWin.getWinAmount()));

        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
          { "win", mysteryBoxWin.getWinAmount().ToString() }
        };
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("MYSTERY_BOX", parameters);
      }
      else if (win.getWinType() == WIN_TYPE.BIG_WIN)
      {
        machineView.Pause();
        BigWin bigWin = (BigWin)win;
        StartCoroutine(DisplayBigWin(bigWin));

        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
          { "win", bigWin.getWinAmount().ToString() }
        };
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("BIG_WIN", parameters);
      }
      else if (win.getWinType() == WIN_TYPE.LEVEL_UP)
      {
        machineView.Pause();
        StartCoroutine(DisplayLevelUp(win.getWinAmount()));

        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
          { "win", win.getWinAmount().ToString() }
        };
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("LEVEL_UP", parameters);
      }
      else if (win.getWinType() == WIN_TYPE.FLYING_SACK)
      {
        FlyingSackWin flyingSackWin = (FlyingSackWin)win;
        machineView.Pause(FLYING_SACK_PAUSE_KEY);
        StartCoroutine(DisplayFlyingSack(win.getWinAmount(), flyingSackWin.getSackWinType()));

        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
          { "win", win.getWinAmount().ToString() }
        };
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("FLYING_SACK", parameters);
      }
      else if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
      {
        // The manager calls back once for each side-experience displayer with that displayer and
        // the view to pause.
        sideExperienceManager.handleWin(view, (sideExperience, machineViewReference) =>
            {
              // Amounts a displayer reports while it animates are added to the win label at once.
              sideExperience.SetOnDisplayWinGain((winGain) =>
                  {
                    currentWinAmount += winGain;
                    machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
                  });

              // The view is paused only when this displayer has something to show for the win, and
              // the completion callback is what resumes it.
              if (sideExperience.hasSideExperienceToDisplay(win))
              {
                machineViewReference.Pause();
                // The stop-spin flag is passed along, so the display can react to a stopped spin.
                sideExperience.DisplaySideExperience(win,
                                                     isStopSpinPressed,
                                                     (winAmount) =>
                    {
                      currentWinAmount += winAmount;
                      machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
                      machineViewReference.Continue();
                    });

                // Free-spin changes made by a side experience refresh the counter and the
                // background through UpdateFreeSpinsState.
                sideExperience.SetOnFreeSpinsUpdate(() =>
                    {
                      UpdateFreeSpinsState();
                    });
              }
            });
      }
    }

    /// <summary>
    /// Returns null when there is no Background object or it has no IBackgroundChanger, so callers
    /// skip background changes.
    /// </summary>
    IBackgroundChanger getIBackgroundChanger()
    {
      if (Background != null)
      {
        return (IBackgroundChanger)Background.GetComponent(typeof(IBackgroundChanger));
      }
      return null;
    }

    /// <summary>
    /// With no win screen the amount is added and the view resumes at once. Otherwise the screen
    /// appears after 2 seconds. The amount goes on the win label right away, while Continue waits
    /// for the screen to close.
    /// </summary>
    IEnumerator DisplayJackpotWin(JackpotWin jackpot)
    {
      if (!jackpot.ShouldDisplayWinScreen)
      {
        currentWinAmount += jackpot.getWinAmount();
        machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
        machineView.Continue();
        yield break;
      }

      yield return new WaitForSeconds(2f);

      AbstractJackpotWinScreen jackpotWinScreen = AbstractJackpotWinScreen.Create(machineSettings.MACHINE_TAG, this.gameObject, jackpot.getWinAmount(), () =>
              {
                machineView.Continue();
              }, isAutoSpinOn);

      currentWinAmount += jackpot.getWinAmount();
      machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());

      if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
      {
        // Only the tier that was won is reset to its initial amount. The other tiers keep growing.
        foreach (ProgressiveJackpotParams jackpotParams in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
        {
          if (jackpot.JackpotType == jackpotParams.jackpotType)
          {
            switch (jackpotParams.jackpotType)
            {
            case eJackpotType.BRONZE:
              player.setBronzeProgressiveJackpot(machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
              machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.getBronzeJackpot(machineSettings.MACHINE_TAG));
              break;
            case eJackpotType.SILVER:
              player.setSilverProgressiveJackpot(machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
              machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.getSilverJackpot(machineSettings.MACHINE_TAG));
              break;
            case eJackpotType.GOLD:
              player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
              machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.getGoldJackpot(machineSettings.MACHINE_TAG));
              break;
            }
          }
        }
      }
      else
      {
        // A machine without progressive jackpots has a single jackpot, and the win puts it back to
        // its configured initial value.
        machineData.Jackpot = machineSettings.JACKPOT_CONFIGURATION.initialJackpot;
      }

      if (jackpotComponent != null)
      {
        // Quick-hit or progressive components reset their own amounts using the current bet.
        jackpotComponent.setJackpotsOnJackpotWin(jackpot, getBet());
      }

      AdManager.instance.showPromotion(AdManager.JACKPOT_WIN_PLACEMENT);

    }

    /// <summary>
    /// With scenes enabled the level-up scene is loaded additively and awaited before the screen is
    /// built. The level shown is getLevel()+1 because the player is raised only inside processLevel
    /// when the screen closes.
    /// </summary>
    IEnumerator DisplayLevelUp(long winAmount)
    {
      SoundManager.sharedManager().playLevelUpSound(machineSettings.MACHINE_TAG);

      if (machineSettings.data.useScenesInsteadOfScreens)
      {
        AsyncOperation levelUpLoadOperation = Application.LoadLevelAdditiveAsync("SceneLevelUp");
        yield return levelUpLoadOperation;
      }

      AbstarctLevelUpScreen.Create(machineSettings.data.useScenesInsteadOfScreens, (player.getLevel() + 1), winAmount, machineSettings.MACHINE_TAG, () =>
          {
            AdManager.instance.ShowInterstitial("Level Up", true);
            AdManager.instance.showPromotion("Level Up");
            processLevel();

            // The level-up reward goes to the real balance and is added to the displayed balance,
            // and only then does the view resume.
            player.addBalance(winAmount);
            machineGUI.addToDisplayedBalance(winAmount);
            machineView.Continue();

            SoundManager.sharedManager().playSpinSound(machineSettings.MACHINE_TAG, machineSettings.data.RandomSpinSounds);
          }, isAutoSpinOn, player.minimizeLevelUpScreen,
              (isMinimized) =>
                {
                  player.minimizeLevelUpScreen = isMinimized;
                }, this.gameObject);
      yield return null;
    }

    /// <summary>
    /// Yields once and then waits until showBigWin has loaded any scene and built the screen.
    /// </summary>
    IEnumerator DisplayBigWin(BigWin bigWin)
    {
      yield return new WaitForSeconds(0);

      yield return StartCoroutine(showBigWin(bigWin.getWinAmount(), bigWin.getBigWinType()));
    }

    /// <summary>
    /// The small variant doesn't pause the view. The full variant holds a keyed pause that the
    /// screen's onClose releases.
    /// </summary>
    IEnumerator DisplayFiveOfAKind()
    {
      if (machineSettings.data.useSmallFiveOfAKindScreen)
      {
        StartCoroutine(DisplaySmallXOfAKind(machineSettings.data.fiveOfAKindPrefabName));
        yield break;
      }

      machineView.Pause(FIVE_OK_A_KIND_PAUSE_KEY);
      // Yields once after pausing, then builds the screen.
      yield return new WaitForSeconds(0);

      GameObject fiveOfAKindPrefab = ResourceManager.sharedManager.LoadPrefab(machineSettings.data.fiveOfAKindPrefabName, machineSettings.MACHINE_TAG);
      GameObject fiveOfAKindObject = (GameObject)GameObject.Instantiate(fiveOfAKindPrefab);
      Screen screen = fiveOfAKindObject.GetComponent<Screen>();
      screen.onClose += (Screen s) =>
      {
        machineView.Continue(FIVE_OK_A_KIND_PAUSE_KEY);
      };
      // Parented under the machine so it is removed together with the stage.
      fiveOfAKindObject.transform.parent = this.gameObject.transform;
    }

    /// <summary>
    /// Only the small variant exists for six-of-a-kind. When it isn't configured, nothing is shown.
    /// </summary>
    IEnumerator DisplaySixOfAKind()
    {
      if (machineSettings.data.useSmallSixOfAKindScreen)
      {
        StartCoroutine(DisplaySmallXOfAKind(machineSettings.data.sixOfAKindPrefabName));
        yield break;
      }
    }

    /// <summary>
    /// Yields once and then shows the popup unless one is already on screen. The popup's onComplete
    /// clears the guard.
    /// </summary>
    IEnumerator DisplaySmallXOfAKind(string prefabName)
    {
      yield return new WaitForSeconds(0);
      if (!m_IsDisplayingSmallPopUp)
      {
        m_IsDisplayingSmallPopUp = true;

        GameObject fiveOfAKindPrefab = ResourceManager.sharedManager.LoadPrefab(prefabName, machineSettings.MACHINE_TAG);
        GameObject fiveOfAKindObject = (GameObject)GameObject.Instantiate(fiveOfAKindPrefab);
        AbstractXOfAKindScreen smallScreen = fiveOfAKindObject.GetComponent(typeof(AbstractXOfAKindScreen)) as AbstractXOfAKindScreen;
        smallScreen.onComplete += () =>
        {
          m_IsDisplayingSmallPopUp = false;
        };
        fiveOfAKindObject.transform.parent = this.gameObject.transform;
      }
    }

    /// <summary>
    /// Passed to the debug menu in Start. It ends a running bonus with the score the bonus win
    /// already carries, as if the bonus had finished.
    /// </summary>
    public void closeBonusScreen()
    {
      if (isShowingBonus)
      {
        SoundManager.sharedManager().crossInSpinSound();
        onBonusEnded(currentBonusWin.getBonusScore());
      }
    }

    /// <summary>
    /// Stops sliding offers, waits 2 seconds, then reuses a bonus found among the children or
    /// instantiates the "bonus" prefab. It runs the bonus with onBonusEnded as the completion
    /// callback.
    /// </summary>
    IEnumerator DisplayBonus(BonusWin bonusWin)
    {
      AdManager.instance.PauseShowingSlidingOffers();


      yield return new WaitForSeconds(2);
      // A bonus already among the children is reused, and bonusObject is looked up again from the
      // same search.
      IBonus bonus = (AbstractBonus)GetComponentInChildren(typeof(AbstractBonus));
      GameObject bonusObject = null;
      if (bonus != null)
      {
        bonusObject = GetComponentInChildren(typeof(AbstractBonus)).gameObject;
      }

      if (bonus == null)
      {
        GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("bonus", machineSettings.MACHINE_TAG);
        bonusObject = (GameObject)GameObject.Instantiate(bonusPrefab);
        bonus = bonusObject.GetComponent<AbstractBonus>();
      }

      // Instructions show only on the player's first bonus, and the flag is saved at once so later
      // bonuses skip them.
      bonus.ShouldShowInstructions = false;

      if (!player.hasSeenBonus())
      {
        bonus.ShouldShowInstructions = true;
        player.setHasSeenBonus(true);
      }

      isShowingBonus = true;
      // In debug builds the skip-bonus button is enabled and given the bonus screen.
      if (debugMenu != null)
      {
        debugMenu.SkipBonusButtonState(true);
        debugMenu.bonusScreen = bonusObject.GetComponent<Screen>();
        debugMenu.hideMenuState(false);
      }

      bonus.SetResourceRequestTag(machineSettings.MACHINE_TAG);
      bonus.SetBonusDenominator(machineSettings.LOWEST_BONUS_DENOMINATION);

      // The start time is taken just before SetupBonus and StartBonus, so the reported time covers
      // the bonus itself and not the 2-second delay.
      bonusStartTime = DateTime.Now;
      bonus.SetupBonus(bonusWin.getBonusResultData());
      bonus.StartBonus(bonusWin.getBonusScore(), onBonusEnded);
    }

    /// <summary>
    /// Turns sliding offers back on, asks the spin service to rebuild the spin result with the
    /// bonus score and gives it to the view. It reports the bonus, then shows the bonus win screen,
    /// whose close handler adds the win and resumes the view.
    /// </summary>
    void onBonusEnded(int bonusScore)
    {
      AdManager.instance.ContinueShowingSlidingOffers();

      isShowingBonus = false;
      if (debugMenu != null)
      {
        debugMenu.SkipBonusButtonState(false);
        debugMenu.hideMenuState(true);
      }

      ISpinResult spinResult = spinService.addBonusToSpinResult(bonusScore);
      machineView.changeSpinResult(spinResult);

      long bonusTimeInSeconds = 0;
      // Whole seconds since the bonus started, for example 90 for a bonus that ran one and a half
      // minutes.
      bonusTimeInSeconds = (long) DateTime.Now.Subtract(bonusStartTime).TotalSeconds;

      Dictionary<string, string> parameters = new Dictionary<string, string>() { 
          { "score", bonusScore.ToString() },
          { "time_in_seconds", bonusTimeInSeconds.ToString() },
          { "win_amount", spinResult.bonusResult.bonusWin.ToString() }
        };

      Dictionary<string, string> bonusReportParameters = spinResult.bonusResult.reportParameters;
      if (bonusReportParameters != null)
      {
        foreach (string key in bonusReportParameters.Keys)
        {
          // The standard keys (score, time_in_seconds, win_amount) are kept. Bonus keys with the
          // same name are ignored, so Add never meets a duplicate.
          if (!parameters.ContainsKey(key))
            parameters.Add(key, bonusReportParameters[key]);
        }
      }

      AnalyticsManager.sharedManager().reportEventWithStandardParameters("BONUS", parameters);

      showBonusWin(spinResult.bonusResult.bonusWin);
    }

    /// <summary>
    /// Waits one second before the sack appears. The view stays under the flying-sack pause key
    /// until onFlyingSackEnd or the error path in showFlyingSack releases it.
    /// </summary>
    IEnumerator DisplayFlyingSack(long winAmount, SackWinType winType)
    {
      yield return new WaitForSeconds(1);
      showFlyingSack(winAmount, winType);
    }

    IEnumerator DisplayScatter(IWin win)
    {
      // The delay comes from the scatter configuration, then the view switches to its scatter
      // look.
      yield return new WaitForSeconds(machineSettings.data.scatterConfiguration.showDelay);
      machineView.setScatterEffect(true);

      // Music changes only when the service's free-spin count minus this win's amount is zero. For
      // example, a count of 10 with a win of 10 switches to the scatter music, while a count of 15
      // with a win of 5 leaves the music as it is.
      if (machineSettings.HAS_SCATTER_SOUND && (spinService.getCurrentFreeSpins() - win.getWinAmount() == 0))
      {
        SoundManager.sharedManager().stopSpinSound(machineSettings.SpecialEffects.stopSpinSoundFadeDuration);
        SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("scatter_spin_sound", machineSettings.MACHINE_TAG));
      }

      // Started, not awaited. showWinScatter resumes the view itself.
      StartCoroutine(showWinScatter(win));
    }

    /// <summary>
    /// Waits 2 seconds, then shows the mystery box screen. The win is added and the view resumes
    /// only when the screen closes.
    /// </summary>
    IEnumerator DisplayMysteryBoxWin(long winAmount)
    {
      yield return new WaitForSeconds(2);

      MysteryBoxWinScreen.Construct(machineSettings.MACHINE_TAG, winAmount, this.gameObject, () => {
        machineView.Continue();
        currentWinAmount += winAmount;
        machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
      });
    }

    /// <summary>
    /// Composite results skip the X-of-a-kind checks. For other results, the first line win with 5
    /// (or 6) matching symbols that are neither bonus nor scatter starts one screen. The loop
    /// breaks, so a spin shows at most one screen of each size.
    /// </summary>
    void onSpinResultDisplay(ISpinResult spinResult)
    {
      if (spinResult.GetType() != typeof(CompositeSpinResult))
      {
        if (machineSettings.HAS_FIVE_OF_A_KIND_SCREEN)
        {
          foreach (WinningSymbolsCombination combination in spinResult.lineWinsList)
          {
            if (combination.winningSymbols.Count == 5 && combination.symbolType != OddsData.SYMBOLS.BONUS && combination.symbolType != OddsData.SYMBOLS.SCATTER)
            {
              StartCoroutine(DisplayFiveOfAKind());
              break;
            }
          }
        }

        if (machineSettings.HAS_SIX_OF_A_KIND_SCREEN)
        {
          foreach (WinningSymbolsCombination combination in spinResult.lineWinsList)
          {
            if (combination.winningSymbols.Count == 6 && combination.symbolType != OddsData.SYMBOLS.BONUS && combination.symbolType != OddsData.SYMBOLS.SCATTER)
            {
              StartCoroutine(DisplaySixOfAKind());
              break;
            }
          }
        }
      }

      if (lineWinGainAnimation != null && spinResult.lineWinAmount > 0)
      {
        // With an animation the win sound waits for the animation's cue, and each counted step is
        // added to the win label.
        lineWinGainAnimation.OnPlayLineWinSound = () =>
        {
          PlayLineWinSound(spinResult);
        };

        lineWinGainAnimation.ShowLineWinGain(spinResult.lineWinAmount, (win) =>
        {
          currentWinAmount += win;
          machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
        });
      }
      else
      {
        // Without an animation, or with no line win, the amount is added at once (possibly 0) and
        // PlayLineWinSound decides whether any sound plays.
        currentWinAmount += spinResult.lineWinAmount;
        machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
        PlayLineWinSound(spinResult);
      }
    }

    /// <summary>
    /// Plays nothing for a zero line win. Otherwise it picks the sound from the win divided by the
    /// current bet in integer division. For example, a 450 win at a bet of 20 gives 22; with
    /// thresholds 10 and 50 that chooses win_sound_2. Random win sounds, when enabled, override the
    /// thresholds.
    /// </summary>
    private void PlayLineWinSound(ISpinResult spinResult)
    {
      if (spinResult.lineWinAmount > 0)
      {
        long currentBet = getBet();
        long currentWin = spinResult.lineWinAmount / currentBet;
        string sound = string.Empty;
        if (machineSettings.data.useRandomWinSounds)
          sound = getRandomWinSound();
        else if (currentWin <= spinResult.lowPayoutThreshold)
          sound = "win_sound_1";
        else if (currentWin <= spinResult.highPayoutThreshold)
          sound = "win_sound_2";
        else
          sound = "win_sound_3";

        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(sound, machineSettings.MACHINE_TAG));
      }
    }

    /// <summary>
    /// Asks OnExitStage whether leaving is allowed. On yes, services are cleaned up before the
    /// promo screen switches stage. On no, the screen is told the change was cancelled.
    /// </summary>
    void onWillChangeStageFromMachinePromo(string stage, MachinePromoScreen promoScreen)
    {
      OnExitStage(shouldExitStage =>
          {
            if (shouldExitStage)
            {
              CleanupBeforeExit();
              promoScreen.ChangeStage(stage);
            }
            else
            {
              promoScreen.ChangeStageCanceled();
            }
          });
    }

    /// <summary>
    /// Same decision flow for the unlock screen. A refused exit resets the screen so it can be used
    /// again.
    /// </summary>
    void onWillChangeStageFromUnlock(string stageName, IStageUnlock stageUnlock)
    {
      OnExitStage(shouldExitStage =>
          {
            if (shouldExitStage)
            {
              CleanupBeforeExit();
              stageUnlock.ChangeStage(stageName);
            }
            else
            {
              stageUnlock.Reset();
            }
          });
    }

    /// <summary>
    /// Does nothing when no new machine was unlocked. The small or minimized popup lists every new
    /// machine in one queued screen and marks each one unlocked. The full-screen path handles only
    /// the first name in the list and skips it when it is this machine.
    /// </summary>
    void displayMachinesUnlocked()
    {
      List<string> newMachinesUnlocked = StageUnlock.getNewMachinesUnlockedForPlayer(player);
      if (newMachinesUnlocked.Count > 0)
      {
        if (machineSettings.data.useSmallUnlockPopup || player.minimizeStageUnlockScreen)
        {
          GameObject smallStageUnlockPrefab = ResourceManager.sharedManager.LoadPrefab("SmallStageUnlock", machineSettings.MACHINE_TAG);
          QueuedSmallStageUnlock smallStageUnlockScreen = (QueuedSmallStageUnlock)GameObject.Instantiate(smallStageUnlockPrefab).GetComponent(typeof(AbstractMinimizedScreen));
          smallStageUnlockScreen.transform.parent = this.transform;
          smallStageUnlockScreen.Construct(player, onWillChangeStageFromUnlock);

          smallStageUnlockScreen.addMachineUnlock(newMachinesUnlocked.ToArray());

          MinimizedScreenManager.SharedManager.PushScreen(smallStageUnlockScreen);

          // Each machine is marked unlocked in lobby data. Only machines with a required balance
          // above zero are also stored in player preferences.
          foreach (string machineName in newMachinesUnlocked)
          {
            LobbyPersistentData.instance.SetStageUnlocked(machineName);
            StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find((x) => x.stageName.Equals(machineName));
            if (requirements.requiredBalance > 0)
              StageUnlock.setStageUnlockedToPlayerPreferences(machineName);
          }
        }
        else
        {
          string machineName = newMachinesUnlocked[0];

          if (machineName != machineSettings.MACHINE_TAG)
          {
            LobbyPersistentData.instance.SetStageUnlocked(machineName);
            StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find((x) => x.stageName.Equals(machineName));
            if (requirements.requiredBalance > 0)
              StageUnlock.setStageUnlockedToPlayerPreferences(machineName);

            // The full unlock screen goes through the pause launcher queue, so it appears at the
            // next pause spot or at once when no spin is running.
            addPauseLauncher("StageUnlockScreen", (screen) =>
                {
                  StageUnlock stageUnlock = screen.GetComponent<StageUnlock>();
                  stageUnlock.onMinimizedValueChanged += (isMinimized) =>
                  {
                    player.minimizeStageUnlockScreen = isMinimized;
                  };
                  stageUnlock.Construct(machineName, player, () =>
                      {

                      }, isAutoSpinOn);

                  // During a challenge the play button is disabled, so the player can't leave the
                  // challenge for the unlocked machine.
                  if (stageData != null && stageData.getStageDataType() == eStageDataType.CHALLENGE)
                  {
                    stageUnlock.disablePlayButton();
                  }

                  stageUnlock.onWillChangeStage += onWillChangeStageFromUnlock;
                });
          }
        }
      }

    }

    /// <summary>
    /// Falls back to win_sound_1 when the list is empty. Otherwise it picks a uniformly random
    /// entry, since the int Range excludes the upper bound.
    /// </summary>
    string getRandomWinSound()
    {
      if (machineSettings.RANDOM_SOUNDS_LIST.Count == 0)
      {
        return "win_sound_1";
      }
      else
      {
        return machineSettings.RANDOM_SOUNDS_LIST[UnityEngine.Random.Range(0, machineSettings.RANDOM_SOUNDS_LIST.Count)];
      }
    }

    /// <summary>
    /// Picks a random spin track when any are configured, otherwise the default spin_sound, and
    /// makes it the background music.
    /// </summary>
    void changeBackgroundMusicToSpinSound()
    {
      if (machineSettings.data.RandomSpinSounds.Count > 0)
      {
        string spinSound = machineSettings.data.RandomSpinSounds[UnityEngine.Random.Range(0, machineSettings.data.RandomSpinSounds.Count)];
        SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound(spinSound, machineSettings.MACHINE_TAG));
      }
      else
      {
        SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("spin_sound", machineSettings.MACHINE_TAG));
      }

    }

    /// <summary>
    /// Does nothing unless the level component says the player should level up. Bets change only
    /// when no follow-up spin is pending and the new level unlocks a bet. Premium-coin machines are
    /// left out of both automatic bet changes, and both stop auto spin.
    /// </summary>
    void processLevel()
    {
      if (LevelComponent.shouldLevelUp(player))
      {
        player.levelUp();
        machineGUI.setScore(player.getScore(), player.getLevel());
        machineGUI.setLevel(player.getLevel());

        if (spinService.hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.NONE && LevelComponent.hasBetUnlock(player.getLevel()))
        {
          if (GameConfig.data.useVegasCasinoLevelCalculations)
          {
            if (machineSettings.CURRENCY_TYPE != CurrencyType.PREMIUM_COINS)
            {
              // The machine minimum follows the level, and the index only moves up: at index 3
              // with a new minimum index of 5 it becomes 5, while at index 7 it stays 7.
              minimumBetForMachine = LevelComponent.getMinimumBetByLevel(player.getLevel());
              int minimumBetIndex = LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);
              currentBetIndex = currentBetIndex < minimumBetIndex ? minimumBetIndex : currentBetIndex;
              player.setLastBetIndex(currentBetIndex);

              refreshGUIBetInfo();
              updateBetButtonsState();
              StopAutoSpin();
            }

          }
          else if (ShouldAutoRaiseBet)
          {
            if (machineSettings.CURRENCY_TYPE != CurrencyType.PREMIUM_COINS)
            {
              int minBetIndexForLevel = LevelComponent.getMinimumIndexbyAmount(LevelComponent.getMinimumBetByLevel(player.getLevel()));
              int maxBetIndexForLevel = LevelComponent.getMaxBetIndexForLevel(player.getLevel());
              // The bet jumps to the level's highest index only when that is above the level's
              // minimum index. Otherwise the index stays where it was.
              if (maxBetIndexForLevel > minBetIndexForLevel)
              {
                currentBetIndex = maxBetIndexForLevel;
                player.setLastBetIndex(currentBetIndex);
              }
              refreshGUIBetInfo();
              updateBetButtonsState();
              StopAutoSpin();
            }
          }
          else
          {
            // When neither rule applies, the bet is left alone and the GUI only points out the new
            // maximum bet.
            machineGUI.showNewMaxBet();
            updateBetButtonsState();
          }
        }
      }
    }

    /// <summary>
    /// Called when the reel animation ends. When stop-spin is on it resets the button label, and in
    /// all cases it refreshes the sticky-wild overlays.
    /// </summary>
    void spinAnimationEnded()
    {

      if (isStopSpinEnabled)
      {
        // The && binds tighter than ||. SPIN machines reset the label only when auto spin is off,
        // while CLASSIC and COMPOSITE always reset it.
        if (!isAutoSpinOn && machineSettings.MACHINE_TYPE == MachineType.SPIN ||
            machineSettings.MACHINE_TYPE == MachineType.CLASSIC || machineSettings.MACHINE_TYPE == MachineType.COMPOSITE)
        {
          machineGUI.spinButton.SetButtonText("SPIN");
        }
      }
      setStickyWildEffects();
    }



    /// <summary>
    /// Restores the background once the service's free spins reach zero or below. Gifted spins take
    /// over the counter while any remain. Otherwise the scatter look is turned off at exactly zero
    /// and the service's count is shown.
    /// </summary>
    void UpdateFreeSpinsState()
    {
      if (spinService.getCurrentFreeSpins() <= 0)
      {
        IBackgroundChanger backgroundChanger = (IBackgroundChanger)getIBackgroundChanger();
        if (backgroundChanger != null)
        {
          backgroundChanger.RestoreBackground();
        }
      }

      if (giftedFreeSpins > 0)
      {
        machineGUI.setFreeSpins(giftedFreeSpins, true);
      }
      else
      {
        if (spinService.getCurrentFreeSpins() == 0)
        {
          machineView.setScatterEffect(false);
        }
        machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
      }
    }

    /// <summary>
    /// Finishes a spin and may start the next one. The state has to be reset and isDuringSpin
    /// cleared before spin is called, or spin would treat the call as a stop request. The unlock
    /// popups and the music change run after that, only when no free spins remain.
    /// </summary>
    void spinEnded(IMachineView view)
    {
      isStopSpinEnabled = machineSettings.ENABLE_STOP_SPIN;

      UpdateFreeSpinsState();
      sideExperienceManager.handleSpinEnd();

      // Lets Unity free assets that are no longer referenced after each spin.
      Resources.UnloadUnusedAssets();

      // Re-enables the sliding offer that performSpin disabled.
      if (slidingOfferScreen != null)
      {
        slidingOfferScreen.Enable();
      }

      if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
      {
        machineGUI.shouldEnableQuickHitTooltips(true);
      }

      // Counts only gifted spins. Scatter free spins are continued by the view through
      // onNextSpinRequest, not here.
      bool isFreeSpin = giftedFreeSpins > 0;
      machineGUI.setBalance(player.getBalance());
      machineGUI.setPremiumBalance(player.getPremiumBalance());
      machineGUI.setButtonsToInSpinState(false, machineSettings.MACHINE_TYPE, machineSettings.ENABLE_STOP_SPIN);

      if (machineSettings.ENABLE_GAMBLE && spinService.LastWinAmount > 0)
      {
        machineGUI.EnableGambleButton();
      }
      else
      {
        machineGUI.DisableGambleButton();
      }

      if (machineSettings.data.hasStageUnlockPopup)
      {
        // The minimized-screen buttons disabled in spinStarted are turned back on only for the
        // small popup style.
        if (machineSettings.data.useSmallUnlockPopup || player.minimizeStageUnlockScreen)
        {
          MinimizedScreenManager.SharedManager.enableButtons();
        }
      }

      isDuringSpin = false;
      updateBetButtonsState();
      updateBetColor();

      // Twice the bet times the lines, for example 100 × 20 × 2 = 4000. When the balance can't
      // cover that and the spin isn't gifted, the low-balance promotion is shown.
      long endSpinBet = getBet() * getLines() * 2;
      if (!isFreeSpin && !player.canBet(endSpinBet))
      {
        AdManager.instance.showPromotion(AdManager.LAST_SPIN_BEFORE_NO_MORE_COINS_PLACMENT);
      }

      SoundManager.sharedManager().stopSpinSound(machineSettings.SpecialEffects.stopSpinSoundFadeDuration);

      // Gifted spins and auto spin chain into the next spin right away. performSpin stops auto
      // spin if the balance runs out.
      if (isFreeSpin || isAutoSpinOn)
      {
        spin();
      }


      // Unlock popups and the spin music wait until the service has no free spins left.
      if (spinService.getCurrentFreeSpins() == 0)
      {
        if (machineSettings.data.hasStageUnlockPopup)
        {
          displayMachinesUnlocked();
        }
        changeBackgroundMusicToSpinSound();
      }

    }

    /// <summary>
    /// Finds the font changer on either the label or the fallback label object and greys the bet
    /// and total-bet labels when the balance is below bet × lines. The feature tax is not included.
    /// A missing changer only logs a warning.
    /// </summary>
    private void updateBetColor()
    {
      ILabelFontChanger betLabel = null;
      if (machineGUI.betLabel == null)
      {
        if (machineGUI.betLabelObject != null)
        {
          betLabel = (ILabelFontChanger)machineGUI.betLabelObject.GetComponent(typeof(ILabelFontChanger));
        }
      }
      else
      {
        betLabel = (ILabelFontChanger)machineGUI.betLabel.GetComponent(typeof(ILabelFontChanger));
      }

      ILabelFontChanger totalBetLabel = null;
      if (machineGUI.totalBetLabel == null)
      {
        totalBetLabel = (ILabelFontChanger)machineGUI.totalBetLabelObject.GetComponent(typeof(ILabelFontChanger));
      }
      else
      {
        totalBetLabel = (ILabelFontChanger)machineGUI.totalBetLabel.GetComponent(typeof(ILabelFontChanger));
      }

      if (betLabel != null)
      {
        if (player.getBalance() < (getBet() * getLines()))
        {
          betLabel.ChangeColorToDisabledBet();
        }
        else
        {
          betLabel.RevertColorToEnabledBet();
        }
      }
      else
      {
        LogManager.sharedManager.LogWarnning("Bet label has no labelFontChanger component");
      }

      if (totalBetLabel != null)
      {
        if (player.getBalance() < (getBet() * getLines()))
        {
          totalBetLabel.ChangeColorToDisabledBet();
        }
        else
        {
          totalBetLabel.RevertColorToEnabledBet();
        }
      }
      else
      {
        LogManager.sharedManager.LogWarnning("Total bet label has no labelFontChanger component");
      }

    }

    /// <summary>
    /// Raised by the view when stopping becomes possible again, so the next press can stop the
    /// reels.
    /// </summary>
    void onStopSpinAvailableToPerform()
    {
      isStopSpinPressed = false;
    }

    /// <summary>
    /// Runs when the view starts showing a result. The score is read now, and the label update
    /// waits for the star animation, whose fill is the spin's score over the score needed for the
    /// level (50 / 1000 = 0.05). Minimized-screen buttons stay off until spinEnded.
    /// </summary>
    void spinStarted(ISpinResult spinResult)
    {
      setStickyWildEffects();
      player.increaseEventCounter();

      if (gainAnimation != null)
      {
        float gainStarFillAmount = (float)spinResult.score / LevelComponent.getLevelUpNeededScore(player.getLevel());
        long currentScore = player.getScore();

        gainAnimation.ShowExperienceGainAnimation(gainStarFillAmount,
                                                  () =>
        {
          machineGUI.setScore(currentScore, player.getLevel());
        });
      }
      else
      {
        machineGUI.setScore(player.getScore(), player.getLevel());
      }

      MinimizedScreenManager.SharedManager.disableButtons();
    }

    /// <summary>
    /// Refreshes level, balances and score after a server sync. It is skipped when the GUI doesn't
    /// exist yet.
    /// </summary>
    void OnSyncFromServer()
    {
      if (machineGUI != null)
      {
        machineGUI.setLevel(player.getLevel());
        machineGUI.setBalance(player.getBalance());
        machineGUI.setPremiumBalance(player.getPremiumBalance());
        machineGUI.setScore(player.getScore(), player.getLevel());
      }
    }

    /// <summary>
    /// An assigned machineGUI is kept. Otherwise one is built from machineGUIPrefab or, failing
    /// that, from the "Menu" prefab when the settings ask for it. The settings prefab instance then
    /// replaces machineSettings, so every later read uses the loaded prefab.
    /// </summary>
    void Awake()
    {
      machineSettings = GetComponent<MachineSettings>();

      if (machineGUI == null)
      {
        if (machineGUIPrefab != null)
        {
          machineGUI = ((GameObject)GameObject.Instantiate(machineGUIPrefab)).GetComponent<MachineGUI>();
          machineGUI.transform.parent = this.transform;
        }
        else if (machineSettings.data.useMenuPrefab)
        {
          GameObject menuPrefab = ResourceManager.sharedManager.LoadPrefab("Menu", machineSettings.MACHINE_TAG);
          GameObject menu = (GameObject)GameObject.Instantiate(menuPrefab);
          machineGUI = menu.GetComponent<MachineGUI>();
          machineGUI.transform.parent = this.transform;

          // The menu prefab anchors to a camera, which is given the main camera here.
          AnchoredCameraSetter cameraSetter = menu.GetComponent<AnchoredCameraSetter>();
          cameraSetter.SetCamera(Camera.main);
        }
      }

      GameObject machineSettingsPrefab = ResourceManager.sharedManager.LoadPrefab("machineSettingsPrefab", machineSettings.MACHINE_TAG);
      machineSettingsPrefab = (GameObject)GameObject.Instantiate(machineSettingsPrefab);
      machineSettings = machineSettingsPrefab.GetComponent<MachineSettings>();
      machineSettingsPrefab.transform.parent = this.transform;

      if (machineSettings.data.shouldDisableQuickSpin)
      {
        machineGUI.disableQuickSpin();
      }
    }

    /// <summary>
    /// Sets up the whole stage in order: minimum bet and sounds, machine data and jackpot, spin
    /// service, view, bet index, event wiring, GUI values, the initial symbols, side experiences,
    /// jackpot screens, promotions, inbox and a possible gift spin. Later steps read values set by
    /// earlier ones, for example getBet needs minimumBetForMachine and currentBetIndex.
    /// </summary>
    void Start()
    {
      player.loadQuickHitData(machineSettings.MACHINE_TAG);
      // With level-based rules the minimum comes from the player's level, otherwise from the
      // machine settings. Challenge data can still override it later in handleStageData.
      if (GameConfig.data.useVegasCasinoLevelCalculations)
        minimumBetForMachine = LevelComponent.getMinimumBetByLevel(player.getLevel());
      else
        minimumBetForMachine = machineSettings.MINIMUM_BET;


      LogManager.sharedManager.Log("Machine Start");

      // Preloads either a random configured spin sound or the default one for this machine.
      if (machineSettings.data.RandomSpinSounds.Count > 0)
      {
        string spinSound = machineSettings.data.RandomSpinSounds[UnityEngine.Random.Range(0, machineSettings.data.RandomSpinSounds.Count)];
        SoundManager.sharedManager().LoadSpinSound(machineSettings.MACHINE_TAG, spinSound);
      }
      else
      {
        SoundManager.sharedManager().LoadSpinSound(machineSettings.MACHINE_TAG, "spin_sound");
      }

      //loads machine data and sets jackpot initial value
      machineData = new MachineData(machineSettings.MACHINE_TAG);
      // Sets the jackpot only on first use of this machine. A player jackpot larger than the
      // configured initial value is kept, otherwise the initial value is used.
      if (!machineData.hasJackpotBeenSet() && machineSettings.JACKPOT_CONFIGURATION.hasJackpot)
      {
        if (player.hasJackpotSet() && machineSettings.JACKPOT_CONFIGURATION.initialJackpot < player.Jackpot)
          machineData.Jackpot = player.Jackpot;
        else
          machineData.Jackpot = machineSettings.JACKPOT_CONFIGURATION.initialJackpot;
      }

      #region load spinService
      // The services read the stage data (a race or a challenge) when they are built.
      machineSettings.data.instanceStageData.stageData = stageData;
      // The machine type picks the service class, and debug builds get debug variants, which the
      // debug menu later casts to IDebugSpinService.
      if (machineSettings.MACHINE_TYPE == MachineType.CASCADE)
      {
        spinService = Debug.isDebugBuild ? new DebugCascadingSpinService(machineSettings, machineData) : new CascadingSpinService(machineSettings, machineData);
      }
      else if (machineSettings.MACHINE_TYPE == MachineType.COMPOSITE)
      {
        spinService = Debug.isDebugBuild ? new DebugCompositeSpinService(machineSettings, machineData) : new CompositeSpinService(machineSettings, machineData);
      }
      else
      {
        spinService = Debug.isDebugBuild ? new DebugSpinService(machineSettings, machineData) : new SpinService(machineSettings, machineData);
      }
      #endregion

      #region load machineView
      machineDimensions = machineSettings.MACHINE_TABLE_DIMENSIONS;
      // Composite machines use a composite view. All others use a single view built with index 0.
      if (machineSettings.data.machineType == MachineType.COMPOSITE)
      {
        machineView = CompositeMachineView.Create(machineSettings, transform);
      }
      else
      {
        machineView = MachineView.Create(machineSettings, transform, 0);
      }
      #endregion
      // Set before any spin, so the first spin's score already uses it.
      if (machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
      {
        spinService.lineNumberScoreFactor = 25;
      }

      if (machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
      {
        spinService.premiumCoinScoreFactor = AppSettingsManager.Instance.LevelUpPremiumCoinFactor;
      }

      lineSystem = new LineSystem();
      spinService.setPlayer(player);
      // The coin index is read first and replaced by the premium index on premium machines. Only
      // coin machines are clamped below.
      currentBetIndex = player.getLastBetIndex();
      if (machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
      {
        currentBetIndex = player.getLastPremiumBetIndex();
      }

      // Clamps a restored coin index into the allowed range. A saved index of 1 with a minimum
      // index of 3 becomes 3. A saved index of 12 with a level maximum of 8 becomes 8, but only
      // when 8 is above the minimum index; otherwise the upper clamp is skipped.
      if (machineSettings.CURRENCY_TYPE == CurrencyType.COINS)
      {
        int minimumIndexForMachineWithMinimumBet = LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);
        if (currentBetIndex <= minimumIndexForMachineWithMinimumBet)
        {
          currentBetIndex = minimumIndexForMachineWithMinimumBet;
        }

        int levelBasedMaxBetIndex = LevelComponent.getMaxBetIndexForLevel(player.getLevel());
        if (currentBetIndex > levelBasedMaxBetIndex && levelBasedMaxBetIndex > minimumIndexForMachineWithMinimumBet)
        {
          currentBetIndex = levelBasedMaxBetIndex;
        }
      }

      isStopSpinEnabled = machineSettings.ENABLE_STOP_SPIN;
      // View events drive the spin cycle. OnDisable removes these same handlers.
      machineView.onDisplayResult += onSpinResultDisplay;
      machineView.onWin += onWin;
      machineView.onSpinEnd += spinEnded;
      machineView.onSpinStart += spinStarted;
      machineView.onNextSpinRequest += onNextSpinRequest;
      machineView.onStopSpinAvailable += onStopSpinAvailableToPerform;
      machineView.onSpinAnimationEnd += spinAnimationEnded;
      machineView.onPauseSpot += onPauseSpot;

      // When quick spin is allowed, the saved choice sets both the toggle and e_spinSpeed. When it
      // isn't, e_spinSpeed keeps its default value.
      if (!machineSettings.data.shouldDisableQuickSpin)
      {
        SPIN_SPEED_SETTINGS speed = player.quickSpinSelected ? SPIN_SPEED_SETTINGS.QUICK : SPIN_SPEED_SETTINGS.DEFAULT;
        machineGUI.setInitialSpinSpeed(speed);
        e_spinSpeed = speed;
      }

      machineGUI.setMachineSettings(machineSettings);

      // GUI button events.
      machineGUI.onBetDownPressed += betDownPressed;
      machineGUI.onBetUpPressed += betUpPressed;
      machineGUI.onLinesUpPressed += linesUpPressed;
      machineGUI.onLinesDownPressed += linesDownPressed;
      machineGUI.onLinesPressed += linesPressed;
      machineGUI.onMaxBetPressed += maxBetPressed;
      machineGUI.onSpinPressed += spinPressed;
      machineGUI.onSpinSpeedChanged += onSpinspeedChanged;
      machineGUI.onCollectPressed += collectPressed;
      machineGUI.onMoreGamesPressed += moreGamesPressed;
      machineGUI.onOpenStorePressed += pressCoinStore;
      machineGUI.onOpenPremiumStorePressed += OnOpenPremiumStore;
      machineGUI.OnFacebookConnectPressed += onFacebookConnectToggleClick;
      machineGUI.onSettingsPressed += openSettings;
      machineGUI.onFanPagePressed += openFanPage;
      machineGUI.onContactUsPressed += openContactUs;
      machineGUI.onPayTableButtonPressed += openPayTable;
      machineGUI.onGambleButtonPressed += openGambleScreen;
      machineGUI.onAutoSpin += onAutoSpin;
      machineGUI.onAutoSpinStopped += StopAutoSpin;
      machineGUI.onMoreCoinsPressed += openFreeCoinsPromotionScreen;

      if (Debug.isDebugBuild)
      {
        // The cast works because debug builds created a debug spin service above.
        debugMenu = DebugMenu.Create((IDebugSpinService)spinService, player, closeBonusScreen, machineSettings, machineGUI);
      }

      // Progressive jackpots win over quick hit when both are configured.
      if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
      {
        jackpotComponent = new ProgressiveJackpotMachineComponent();
      }
      else if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
      {
        jackpotComponent = new QuickHitJackpotMachineComponent(player, machineSettings);
      }
      else
      {
        jackpotComponent = null;
      }

      if (jackpotComponent != null)
      {
        jackpotComponent.jackpotMachineGUIObjet = machineGUI.getJackpotGUI();
        jackpotComponent.setJackpotGUI();
      }

      // Progressive amounts are seeded only the first time this player plays this machine. After
      // that the player's stored values are kept.
      if (!player.hasProgressiveJackpotBeenSet(machineSettings) &&
          machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
      {
        setProgressiveJackpots();
      }

      if (jackpotComponent != null)
      {
        // Runs after the bet index has been restored and clamped, so the amounts match the
        // starting bet.
        jackpotComponent.setJackpots(getBet());
      }
      machineGUI.setBalanceImmediate(player.getBalance());
      machineGUI.setPremiumBalanceImmediate(player.getPremiumBalance());
      machineGUI.setScore(player.getScore(), player.getLevel());
      machineGUI.setLevel(player.getLevel());

      f_isLineControlEnabled = machineSettings.ENABLE_LINE_CONTROL;
      m_nActiveLines = (int)machineSettings.NUMBER_OF_LINES;

      if (GameConfig.data.HAS_LOBBY)
      {
        machineGUI.setMoreGamesButtonText("BACK");
      }

      // Lines are refreshed before bets because the total bet shown depends on the line count.
      refreshGUILineInfo();
      updateLineButtonsState();
      refreshGUIBetInfo();
      updateBetButtonsState();

      // Builds a first result set for the reel grid and shows it before any spin. Exactly one of
      // the two sets is filled, and the side experiences read it below for their initial state.
      ResultSet emptyResultSet = null;
      CompositeResultSet emptyCompositeResultSet = null;
      if (machineSettings.data.machineType == MachineType.COMPOSITE)
      {
        CompositeSpinService compositeSpinService = spinService as CompositeSpinService;
        emptyCompositeResultSet = compositeSpinService.getResultSet(machineSettings);

        compositeSpinService.addInitialSideExperienceData(emptyCompositeResultSet);

        machineView.handleInitialCompositeData(emptyCompositeResultSet);
        machineView.showCompositeSymbols(emptyCompositeResultSet);
        // Changes of the active sub-machines in the composite service are passed straight to the
        // view.
        compositeSpinService.onActiveMachinesChange += machineView.onActiveMachinesChange;
      }
      else
      {
        MachineTableDimensions tableDimentions = machineSettings.MACHINE_TABLE_DIMENSIONS;
        emptyResultSet = spinService.getResultSet(tableDimentions.numOfColumns, tableDimentions.numOfRows);
        spinService.addInitialSideExperienceData(emptyResultSet);

        machineView.handleInitialData(emptyResultSet);
        machineView.showSymbols(emptyResultSet.actualSymbolsArray);
      }

      StickyWildSymbols = new Dictionary<Vector2, GameObject>();
      ShouldAutoRaiseBet = machineSettings.SHOULD_AUTO_RAISE_BET;

      ResourceManager.sharedManager.onLanguageChange += onLanguageChange;

      // Without a lobby the machine shows the collect bonus itself, so it follows collect-state
      // changes.
      if (!GameConfig.data.HAS_LOBBY)
      {
        AppEnvironment.instance.onCollectChange += collectChange;
      }

      AppEnvironment.instance.onCoinStoreCollectChange += onCoinStoreCollectChange;
      // Classic machines don't listen for network interstitials.
      if (machineSettings.MACHINE_TYPE != MachineType.CLASSIC)
      {
        AdManager.instance.onShowNetworkInterstital += onShowInterstital;
      }
      AdManager.instance.onShowPromotion += onShowPromotion;
      AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;
      AppEnvironment.instance.onSpecialGift += onSpecialGift;
      AppEnvironment.instance.onSyncedFromServer += OnSyncFromServer;

      LoadingManager.sharedManager().setResourceRequestTag(this.machineSettings.MACHINE_TAG);
      SetupUnirate();

      // Polled at load so the offer can be ready when the player runs out of coins.
      // OnApplicationPause polls again on resume if it isn't ready.
      dynamicNoMoreCoins = new DynamicNoMoreCoins();
      dynamicNoMoreCoins.pollServer(player);

      // These animations are optional. When they are null, spinStarted and onSpinResultDisplay
      // update the labels directly.
      if (machineSettings.SpecialEffects.hasExperienceGainAnimation)
      {
        gainAnimation = new StarsExperienceGainAnimation(machineGUI.getSpinButtonPosition(),
                                                         machineGUI.getLevelStarTransform(),
                                                         machineSettings.MACHINE_TAG);
      }

      if (machineSettings.SpecialEffects.showLineWinAmount)
      {
        lineWinGainAnimation = new LineWinGainAnimator(machineGUI.getWinTextPosition(), machineSettings.MACHINE_TAG);
      }

#region sideExperienceInitialization

      // The bet, index and flags are copied into the pack at this moment and aren't refreshed
      // later through it.
      SideExperienceDisplayersManager.sideExperienceDisplayersDataPack dataPack = new SideExperienceDisplayersManager.sideExperienceDisplayersDataPack();
      dataPack.machine = this;
      dataPack.background = Background;
      dataPack.bet = getBet();
      dataPack.currentBetIndex = currentBetIndex;
      dataPack.isPlayerPerformAnySpin = isPlayerPerformAnySpin();
      dataPack.isStopSpinEnabled = isStopSpinEnabled;
      dataPack.machineGUI = machineGUI;
      dataPack.onDisplayerAddScreenToLauncher = onDisplayerAddScreenToLauncher;
      dataPack.player = player;
      dataPack.stageData = stageData;

      sideExperienceManager.initialize(machineView, machineSettings, dataPack);
      // Runs after the manager is set up, because handleStageData adds the challenge displayer to
      // it.
      handleStageData(machineSettings.data.instanceStageData.stageData);

      if (emptyResultSet != null)
      {
        sideExperienceManager.displayInitialState(emptyResultSet);
      }

      if (emptyCompositeResultSet != null)
      {
        sideExperienceManager.displayInitialState(emptyCompositeResultSet);
      }

#endregion

      // Shown unless the player chose not to see the preview. The bronze tier's minimum bet (0 if
      // there is no bronze tier) decides between the preview screen and the locked screen,
      // compared with the highest bet allowed at the player's level.
      if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots && !player.showMachinePreviewScreen)
      {
        int minimumBet = 0;
        foreach (ProgressiveJackpotParams jackpotData in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
        {
          if (jackpotData.jackpotType == eJackpotType.BRONZE)
          {
            minimumBet = jackpotData.minimumBet;
            break;
          }
        }

        int maxBetIndexForLevel = LevelComponent.getMaxBetForLevel(player.getLevel());
        if (minimumBet <= maxBetIndexForLevel)
        {
          GameObject progressiveJackpotsScreenPrefab = ResourceManager.sharedManager.LoadPrefab("ProgressiveJackpotsScreen", machineSettings.MACHINE_TAG);
          GameObject progressiveJackpotsGameObject = (GameObject)GameObject.Instantiate(progressiveJackpotsScreenPrefab);
          ProgressiveJackpotScreen jackpotScreen = progressiveJackpotsGameObject.GetComponent<ProgressiveJackpotScreen>();
          progressiveJackpotsGameObject.transform.parent = this.transform;

          Symbol jackpotSymbol = machineView.getReelSystem().InstantiateSymbol(machineSettings.MACHINE_TAG);
          // The jackpot symbol index and sprites are given to the symbol shown on the preview
          // screen.
          jackpotSymbol.setSymbol(11, machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.JACKPOT), machineSettings.HEIGHT_CONFIGURATION);
          jackpotScreen.init(machineSettings, machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots, player, jackpotSymbol, (bet) =>
          {
            // A bet picked on the preview screen becomes the lowest index whose amount covers it.
            // It is applied only if that index is within the maximum allowed, for example index 6
            // when the maximum index is 8.
            int index = LevelComponent.getMinimumIndexbyAmount(bet);
            if (index <= getMaximalBetIndex())
            {
              currentBetIndex = index;
              handleBetChange();
            }

          });
        }
        else
        {
          GameObject progressiveJackpotsLockedScreenPrefab = ResourceManager.sharedManager.LoadPrefab("ProgressiveJackpotsLockedScreen", machineSettings.MACHINE_TAG);
          GameObject progressiveJackpotsLockedGameObject = (GameObject)GameObject.Instantiate(progressiveJackpotsLockedScreenPrefab);
          ProgressiveJackpotsLockScreen lockedScreen = progressiveJackpotsLockedGameObject.GetComponent<ProgressiveJackpotsLockScreen>();
          lockedScreen.SetLevelToUnlock(LevelComponent.getLevelNeededForBet(minimumBet));
        }
      }

      // Ends the loading transition and offers the two machine-entry promotion placements.
      AdManager.instance.endTransition();
      AdManager.instance.showPromotion(AdManager.ENTER_MACHINE_SLIDER_PLACEMENT);
      AdManager.instance.showPromotion(AdManager.ENTER_MACHINE_PLACEMENT);
      LogManager.sharedManager.Log("Finished Machine Load");

      #region showPremiumPopup
      // The premium-coin notice is queued once, and the flag is set right away.
      if (machineSettings.data.currencyType.Equals(CurrencyType.PREMIUM_COINS) && !player.seenPremiumCoinsMachineIndication)
      {
        addPauseLauncher("premiumindicationprefab", (screen) =>
                {
                });

        player.seenPremiumCoinsMachineIndication = true;
      }

      #endregion

      // With an inbox service the machine polls it, follows its events and shows the message count
      // on the GUI.
      if (GameConfig.data.HAS_INBOX_SERVICE)
      {
        inboxService = InboxService.instance;
        inboxService.PollInbox(() =>
                {

                });

        inboxService.onBalanceAdd += InboxService_onBalanceAdd;
        inboxService.onMessageCountChange += InboxService_onMessageCountChange;
        inboxService.OnOpenStore += InboxService_OnOpenStore;
        inboxService.onSendGift += InboxService_OnSendGift;
        inboxService.onFreeSpinsGiftAdd += InboxService_onFreeSpinsGiftAdd;

        machineGUI.onInboxPressed += () =>
        {
          OpenInbox(InboxServiceUser.INBOX_OPEN_CONTEXT.SETTINGS);
        };

        machineGUI.SetInboxCount(inboxService.messageCount);
      }

      // A gifted-spin stage sets the free-spin count and the bet from the gift, then starts the
      // first spin in a coroutine.
      if (stageData != null && stageData.getStageDataType() == eStageDataType.USER_GIFT)
      {
        giftedFreeSpins = ((UserGift)stageData).freeSpins;
        currentBetIndex = LevelComponent.getMinimumIndexbyAmount(((UserGift)stageData).bet);
        refreshGUIBetInfo();

        StartCoroutine(performFirstGiftSpin());
      }

    }

    /// <summary>
    /// Waits one frame so Start finishes before the first gifted spin. That spin uses one gifted
    /// spin, and spinEnded chains the rest.
    /// </summary>
    IEnumerator performFirstGiftSpin()
    {
      yield return null;

      machineGUI.addedFreeSpinsAnimation(giftedFreeSpins, true);
      machineGUI.setFreeSpins(giftedFreeSpins, true);
      spin();
    }

    /// <summary>
    /// Sends the gift and shows a confirmation screen for the sent type on success or an alert on
    /// failure. The third callback does nothing.
    /// </summary>
    private void InboxService_OnSendGift(List<string> recipientsIds, FBGiftsService.GIFT_TYPE giftType)
    {
      FBGiftsService.instance.SendGift(recipientsIds,
                                       giftType,
                                       (type) =>
      {
        GameObject giftSentSuccessfullyPrefab = ResourceManager.sharedManager.LoadPrefab("FBGiftSentSuccessFullyScreen", machineSettings.MACHINE_TAG);
        GameObject giftSentSuccessfullyGameObject = (GameObject)GameObject.Instantiate(giftSentSuccessfullyPrefab);
        FBGiftSentSuccessFullyScreen giftSentSuccessfullyScreen = giftSentSuccessfullyGameObject.GetComponent<FBGiftSentSuccessFullyScreen>();
        giftSentSuccessfullyScreen.Setup(type);
      },
                                       () =>
      {
        DialogManager.sharedManager().displayAlert("Gift Service Error", "Could not complete your action, please check your internet connection", "OK", string.Empty);
      },
                                       () =>
      {

      },
                                       null);
    }

    /// <summary>
    /// Gifted free spins are played from the first stage. The machine exits with the gift as
    /// pending data for that stage, and a refused exit leaves the gift unused here.
    /// </summary>
    private void InboxService_onFreeSpinsGiftAdd(int numberOfFreeSpins, int bet, List<string> stages)
    {
      UserGift data = new UserGift();
      data.freeSpins = numberOfFreeSpins;
      data.bet = bet;
      data.stages = new List<string>(stages);

      OnExitStage(shouldExitStage =>
          {
            if (shouldExitStage)
            {
              AppEnvironment.instance.setPendingStageData(GameConfig.data.FIRST_STAGE, data);
              ExitStage();
            }
          });
    }

    private void InboxService_OnOpenStore()
    {
      tryOpenCoinStore(StoreCurrencyType.COINS);
    }

    private void InboxService_onMessageCountChange(int inboxCount)
    {
      machineGUI.SetInboxCount(inboxCount);
    }

    /// <summary>
    /// False only while both score and level still equal their initial values.
    /// </summary>
    private bool isPlayerPerformAnySpin()
    {
      return !(player.getScore() == GameData.INITIAL_SCORE && player.getLevel() == GameData.INITIAL_LEVEL);
    }

    /// <summary>
    /// SetParent with false keeps the inbox prefab's local layout under the machine. The inbox
    /// opens with the context it was asked for.
    /// </summary>
    private void OpenInbox(InboxServiceUser.INBOX_OPEN_CONTEXT context)
    {
      GameObject inboxPrefab = ResourceManager.sharedManager.LoadPrefab("Inbox", machineSettings.MACHINE_TAG);
      GameObject inboxGameObject = (GameObject)GameObject.Instantiate(inboxPrefab);
      inboxGameObject.transform.SetParent(this.transform, false);
      InboxServiceUser inboxService = inboxGameObject.GetComponent<InboxServiceUser>();
      inboxService.Setup(this.inboxService, context);
    }

    /// <summary>
    /// Coins fly from the given point to the balance label while the balance is added and shown at
    /// once.
    /// </summary>
    void InboxService_onBalanceAdd(int balanceAddition, Vector3 startPosition)
    {
      Tools.ShootCoinsAt(startPosition, machineGUI.getBalanceLabelPosition(), 2, 20, this);
      player.addBalance(balanceAddition);
      machineGUI.setBalance(player.getBalance());
    }

    void onDisplayerAddScreenToLauncher(GameObject prefab, Action<Screen> action)
    {
      addPauseLauncherWithPrefab(prefab, action);
    }

    /// <summary>
    /// Sliding pack offers are built straight away and only when none exists. Every other type goes
    /// through the pause launcher queue, one promotion at a time. A failed texture load closes
    /// either screen.
    /// </summary>
    void onShowPromotion(IPromotionData data, string placement)
    {
      if (data.promotionType.Equals("slider_pack_promotion"))
      {
        if (slidingOfferScreen == null)
        {
          GameObject prefab = ResourceManager.sharedManager.LoadPrefab(data.prefabName, machineSettings.MACHINE_TAG);
          GameObject g = (GameObject)GameObject.Instantiate(prefab);
          slidingOfferScreen = g.GetComponent<SlidingOffer>();
          slidingOfferScreen.transform.parent = this.transform;
          data.loadPromotionTexture((texture) =>
          {
            slidingOfferScreen.Construct(texture, data, placement, player);
          }, () =>
          {
            slidingOfferScreen.Close();
          });

          slidingOfferScreen.onPurchase = (pack, reciept, saleId) =>
          {
            onPurchasePromotionScreen(pack, reciept, placement, slidingOfferScreen);
            CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SLIDING_OFFER_SOURCE, placement, saleId);
          };

          // An offer that arrives during a spin starts disabled, and spinEnded enables it.
          if (isDuringSpin)
          {
            slidingOfferScreen.Disable();
          }
        }
        return;
      }

      if (isDisplayingPromotion)
      {
        LogManager.instance.LogWarnning("Machine: Will not add promotion to screen laucnher, already displaying one");
        return;
      }

      isDisplayingPromotion = true;

      // The flag is set before queueing and cleared when the launcher closes, so a second
      // promotion that arrives meanwhile is dropped with a warning.
      ScreenLauncher launcher = addPauseLauncher(data.prefabName, (screen) =>
      {

        IPromotionScreen promotionScreen = screen.gameObject.GetComponent(typeof(IPromotionScreen)) as IPromotionScreen;
        data.loadPromotionTexture((texture) =>
        {
          LogManager.sharedManager.Log("Showing: " + data.promotionName);
          AnalyticsManager.sharedManager().reportEvent("Shown " + data.promotionName);
          promotionScreen.Construct(texture, data, placement, player);
        }, () =>
        {
          promotionScreen.Close();
        });

        // Each promotion type gets its own callback. The cast matches the screen class for that
        // type string.
        if (data.promotionType.Equals("single_pack_promotion"))
        {
          (promotionScreen as SinglePackScreen).onPurchase = (pack, reciept, saleId) =>
          {
            onPurchasePromotionScreen(pack, reciept, placement, promotionScreen);
            CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE, placement, saleId);
          };
        }
        else if (data.promotionType.Equals("url_promotion"))
        {
          (promotionScreen as URLPromotionScreen).onPress = (url) =>
          {
            Tools.openUrl(url);
          };
        }
        else if (data.promotionType.Equals("fb_connection_promotion"))
        {
          (promotionScreen as FacebookPromotionScreen).onFacebookConnectDone = (coins, premiumCoins) =>
          {
            onFacebookConnectFBPromotionScreen(coins, premiumCoins, "promotion");
          };
        }
        else if (data.promotionType.Equals("email_promotion"))
        {
          (promotionScreen as EmailPromotionScreen).onSubmittedEmail = onEmailPromotionScreen;
        }
        else if (data.promotionType.Equals("machine_promotion"))
        {
          (promotionScreen as MachinePromoScreen).onWillChangeStage = onWillChangeStageFromMachinePromo;
        }
        else if (data.promotionType.Equals("video_promotion"))
        {
          (promotionScreen as VideoPromoScreen).onClick = onVideoPromoAction;
        }
        else if (data.promotionType.Equals("inbox_promotion"))
        {
          (promotionScreen as InboxPromotionScreen).onInboxClicked = () =>
          {
            OpenInbox(InboxServiceUser.INBOX_OPEN_CONTEXT.PROMOTION);
          };
        }
      });

      launcher.onScreenLauncherClose += () =>
      {
        isDisplayingPromotion = false;
      };
    }

    /// <summary>
    /// Plays a rewarded video. On completion it pays the session's coin and gem rewards and plays
    /// coin or gem animations for the rewards named on the screen. Closing without a reward only
    /// closes the screen.
    /// </summary>
    void onVideoPromoAction(VideoPromoScreen screen, long coinsReward, int gemsReward)
    {
      AdManager.VideoAdRequest request = new AdManager.VideoAdRequest(coinsReward, gemsReward, (session) =>
              {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
                player.addBalance(session.coinReward);
                player.addPremiumBalance(session.gemReward);
                machineGUI.setBalance(player.getBalance());
                machineGUI.setPremiumBalance(player.getPremiumBalance());

                if (coinsReward > 0)
                  machineGUI.shootCoinsAnimationFromPosition(screen.transform.position);

                if (gemsReward > 0)
                  machineGUI.shootPremiumCoinsAnimationFromPosition(screen.transform.position);

                screen.Close();
              },
              (session) =>
                {
                  screen.Close();
                });

      AdManager.instance.showVideoAd(request);
    }

    /// <summary>
    /// Adds the coins even when zero and adds premium coins only when positive. It reports the
    /// reward with the given placement.
    /// </summary>
    void onFacebookConnectFBPromotionScreen(long coins, long premiumCoins, string placement = "machine")
    {
      SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
      player.addBalance(coins);
      machineGUI.addToDisplayedBalance(coins);
      if (premiumCoins > 0)
      {
        player.addPremiumBalance(premiumCoins);
        machineGUI.addToDisplayedPremiumBalance(premiumCoins);
      }

      Dictionary<string, string> parameters = new Dictionary<string, string>()
      {
        { "coin_reward", coins.ToString() },
        { "premium_coins_reward", premiumCoins.ToString() },
        { "placement", placement }
      };

      AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", parameters);
    }

    /// <summary>
    /// Syncs preferences first, then plays the collect sound and pays only the positive rewards. It
    /// always reports the login and fetches profile details, even with zero rewards.
    /// </summary>
    private void onFacebookConnectFB(long coins, long premiumCoins)
    {
      AppEnvironment.instance.syncPlayerPrefs();

      if (coins > 0 || premiumCoins > 0)
      {
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
      }

      if (coins > 0)
      {
        player.addBalance(coins);
        machineGUI.setBalance(player.getBalance());
      }

      if (premiumCoins > 0)
      {
        player.addPremiumBalance(premiumCoins);
        machineGUI.addToDisplayedPremiumBalance(premiumCoins);
      }

      FacebookManager.instance.reportFBLogin(player, "machine");
      FacebookManager.instance.getFacebookDetails(player, null, null, null);

      Dictionary<string, string> parameters = new Dictionary<string, string>()
      {
        { "coin_reward", coins.ToString() },
        { "premium_coins_reward", premiumCoins.ToString() }
      };

      AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", parameters);
    }

    /// <summary>
    /// Logs out if logged in, otherwise starts a login asking for email and friends permissions.
    /// Both login callbacks are empty.
    /// </summary>
    private void onFacebookConnectToggleClick()
    {
      if (FacebookManager.instance.isLoggedIn())
      {
        FacebookManager.instance.logout();
      }
      else
      {
        List<string> neededPermissions = new List<string>();
        neededPermissions.Add("email");
        neededPermissions.Add("user_friends");
        FacebookManager.instance.login(player, neededPermissions, () =>
        {

        }, (result) =>
        {
        }, true);
      }
    }

    /// <summary>
    /// Pays the pack's coins and any diamonds. Only a sliding offer animates, with coins taking
    /// priority over diamonds for the animation, starting one unit in front of the offer.
    /// </summary>
    void onPurchasePromotionScreen(CoinPackData pack, string reciept, string placement, IPromotionScreen sourceScreen)
    {
      SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
      player.addBalance(pack.totalCoins);
      machineGUI.addToDisplayedBalance(pack.totalCoins);

      long premiumCoins = pack.totalDiamonds;
      if (premiumCoins > 0)
      {
        player.addPremiumBalance(premiumCoins);
        machineGUI.addToDisplayedPremiumBalance(premiumCoins);
      }

      if (sourceScreen.GetType() == typeof(SlidingOffer))
      {
        Vector3 from = (sourceScreen as SlidingOffer).transform.position + new Vector3(0, 0, -1);

        if (pack.totalCoins > 0 && sourceScreen != null)
        {
          Vector3 targetPosition = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, from.z);
          Tools.ShootCoinsAt(from, targetPosition, 1f, 7, this);
        }
        else if (premiumCoins > 0 && sourceScreen != null)
        {
          Vector3 targetPosition = new Vector3(machineGUI.getPremiumBalanceLabelPosition().x, machineGUI.getPremiumBalanceLabelPosition().y, from.z);
          Tools.ShootPremiumCoinsAt(from, targetPosition, 1.0f, 7, this);
        }
      }
    }

    void onEmailPromotionScreen(long coins, long premiumCoins)
    {
      SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
      player.addBalance(coins);
      machineGUI.setBalance(player.getBalance());

      if (premiumCoins > 0)
      {
        player.addPremiumBalance(premiumCoins);
        machineGUI.addToDisplayedPremiumBalance(premiumCoins);
      }
    }

    /// <summary>
    /// The interstitial screen goes through the pause queue and reports itself as shown when it is
    /// launched.
    /// </summary>
    void onShowInterstital(Texture2D texture, InterstitialData ad)
    {
      addPauseLauncher("InterstitialScreen", (screen) =>
        {
          InterstitialScreen interstitial = screen.GetComponentInParent<InterstitialScreen>();
          interstitial.loadInterstitial(texture, ad, player);
          InterstitialManager.sharedManager().reportInterstitialShown(player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
        });
    }

    /// <summary>
    /// Queues the sale promo only while the coin store is closed. Buying opens the coin store, and
    /// closing the store also closes the promo.
    /// </summary>
    void onSalePromoDisplay(Texture2D texture)
    {

      LogManager.sharedManager.Log("on Sale Promo Display Machine");
      if (!CoinStoreManager.instance.isCoinStoreOpen)
      {
        addPauseLauncher("SalePromoScreen", (screen) =>
          {
            AnalyticsManager.sharedManager().reportEvent("Opened Sale Promo");
            SalePromoScreen salePromo = screen.GetComponentInParent<SalePromoScreen>();
            salePromo.loadImage(texture);
            salePromo.onSalePromoBuy = (salePromoScreen) =>
            {
              if (CoinStoreManager.instance.isCoinStoreOpen)
              {
                LogManager.sharedManager.LogError("Trying to open coin store from promo: coin store already open");
                return;
              }

              AnalyticsManager.sharedManager().reportEvent("Opened Coin Store from Sale Promo");
              tryOpenCoinStore(StoreCurrencyType.COINS, (coinStore) =>
                  {
                    coinStore.onCoinStoreClosed += () =>
                    {
                      salePromo.onClose();
                    };
                  });
            };

            salePromo.onSalePromoClosed = () =>
            {

            };
          });
      }
    }

    /// <summary>
    /// The same rewards and report apply both when the gift texture loads, after the player
    /// confirms on the screen, and when it fails, immediately without a screen.
    /// </summary>
    void onSpecialGift(SpecialGift specialGift)
    {
      GameObject specialGiftScreen = ResourceManager.sharedManager.LoadPrefab("SpecialGiftScreen");
      specialGift.loadPromotionTexture(() =>
          {
            GameObject giftScreen = (GameObject)GameObject.Instantiate(specialGiftScreen);
            SpecialGiftScreen specialGiftScreenComponent = giftScreen.GetComponent<SpecialGiftScreen>();
            specialGiftScreenComponent.Show(specialGift, () =>
                {
                  player.addBalance(specialGift.Coins);
                  player.addLevel(specialGift.Levels);
                  player.addPremiumBalance(specialGift.PremiumCoins);
                  machineGUI.setLevel(player.getLevel());
                  machineGUI.setBalance(player.getBalance());
                  machineGUI.setPremiumBalance(player.getPremiumBalance());

                  Dictionary<string, string> parameters = new Dictionary<string, string>()
                  {
                    {"gift_coins", specialGift.Coins.ToString() },
                    {"gift_premium", specialGift.PremiumCoins.ToString() }
                  };
                  AnalyticsManager.sharedManager().reportEventWithStandardParameters("ADMIN_GIFT", parameters);
                });
          }, () =>
          {
            player.addBalance(specialGift.Coins);
            player.addLevel(specialGift.Levels);
            player.addPremiumBalance(specialGift.PremiumCoins);
            machineGUI.setLevel(player.getLevel());
            machineGUI.setBalance(player.getBalance());
            machineGUI.setPremiumBalance(player.getPremiumBalance());

            Dictionary<string, string> parameters = new Dictionary<string, string>()
                  {
                    {"gift_coins", specialGift.Coins.ToString() },
                    {"gift_premium", specialGift.PremiumCoins.ToString() }
                  };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("ADMIN_GIFT", parameters);
          });
    }

    /// <summary>
    /// Pays a free-coins video reward straight to the balance.
    /// </summary>
    public void onFreeCoinsVideoPromotionSeen(int reward)
    {
      SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
      player.addBalance(reward);
      machineGUI.setBalance(player.getBalance());
    }

    #region ScreenLauncherMethods
    /// <summary>
    /// Queues a screen. It launches at once only when no spin is running and it is the only entry.
    /// Otherwise it waits for the view's next pause spot or for the previous screen to close.
    /// Callers get the launcher back so they can attach a close handler.
    /// </summary>
    private ScreenLauncher addPauseLauncher(string prefabName, Action<Screen> launchAction)
    {

      ScreenLauncher launcher = new ScreenLauncher(prefabName, machineSettings.MACHINE_TAG, launchAction);
      pauseScreenLaunchers.Enqueue(launcher);

      if (!isDuringSpin)
      {
        if (pauseScreenLaunchers.Count == 1)
        {
          onPauseSpot();
        }
      }

      return launcher;
    }

    /// <summary>
    /// Same queueing rule for a screen built from a prefab object instead of a prefab name.
    /// </summary>
    private void addPauseLauncherWithPrefab(GameObject prefab, Action<Screen> launchAction)
    {
      ScreenLauncher launcher = new ScreenLauncher(prefab, launchAction);
      pauseScreenLaunchers.Enqueue(launcher);

      if (!isDuringSpin)
      {
        if (pauseScreenLaunchers.Count == 1)
        {
          onPauseSpot();
        }
      }
    }

    /// <summary>
    /// View pause spots go straight to the queue check.
    /// </summary>
    void onPauseSpot(ePauseSpotPosition position, IMachineView view)
    {
      onPauseSpot();
    }

    /// <summary>
    /// Launches the queue head if it hasn't been launched yet and pauses the view while it shows.
    /// Its close dequeues it and checks again, so two queued screens show one after the other. Once
    /// the queue is empty, a paused view is resumed.
    /// </summary>
    void onPauseSpot()
    {
      if (0 < pauseScreenLaunchers.Count)
      {
        ScreenLauncher topLauncher = pauseScreenLaunchers.Peek();
        if (!topLauncher.wasLaunched)
        {
          machineView.Pause();
          topLauncher.Launch(() =>
          {
            pauseScreenLaunchers.Dequeue();

            onPauseSpot();
          });
        }
      }
      else
      {
        if (machineView.isPaused())
        {
          machineView.Continue();
        }
      }
    }
    #endregion

    /// <summary>
    /// A press during a spin stops all reels instead. On premium machines the first auto spin asks
    /// for confirmation, and onPremiumSpinDecisionAutoSpin turns auto spin on if accepted.
    /// </summary>
    void onAutoSpin()
    {
      if (!isDuringSpin)
      {
        if (shouldPromptPremiumCoinSpin())
        {
          promptSpinPremiumCoinsFirstTime(true);
        }
        else
        {
          AnalyticsManager.sharedManager().reportEventWithStandardParameters("AUTO_SPIN");
          isAutoSpinOn = true;
          sideExperienceManager.handleAutoSpin(isAutoSpinOn);
          machineView.setIsAutoSpinOn(true);
          SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("auto_spin_sound", machineSettings.MACHINE_TAG));
          machineGUI.showAutoSpin();
          spin();
        }
      }
      else
      {
        StopSpin(eReel.All);
      }
    }

    /// <summary>
    /// Rebuilds the rating prompt texts in the new language.
    /// </summary>
    void onLanguageChange(object sender, System.EventArgs e)
    {
      setupUnirateMessages();
    }

    /// <summary>
    /// Sets every configured tier to its initial amount on the player and shows it. Unknown tiers
    /// are skipped.
    /// </summary>
    void setProgressiveJackpots()
    {
      foreach (ProgressiveJackpotParams jackpotParams in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
      {
        switch (jackpotParams.jackpotType)
        {
        case eJackpotType.BRONZE:
          player.setBronzeProgressiveJackpot(machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
          machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.getBronzeJackpot(machineSettings.MACHINE_TAG));
          break;
        case eJackpotType.SILVER:
          player.setSilverProgressiveJackpot(machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
          machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.getSilverJackpot(machineSettings.MACHINE_TAG));
          break;
        case eJackpotType.GOLD:
          player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
          machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType, player.getGoldJackpot(machineSettings.MACHINE_TAG));
          break;
        default:
          break;
        }
      }
    }


    /// <summary>
    /// Localized rating prompt texts. The rate button, title and message get the app name put into
    /// their {0} placeholders.
    /// </summary>
    void setupUnirateMessages()
    {
      UniRate.Instance.cancelButtonLabel = LocalizationManager.sharedManager.GetTextValue("No, Thanks");
      UniRate.Instance.remindButtonLabel = LocalizationManager.sharedManager.GetTextValue("Remind me later");
      UniRate.Instance.rateButtonLabel = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
      UniRate.Instance.messageTitle = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
      UniRate.Instance.message = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate Message"), GameConfig.data.APP_NAME);
    }

    void SetupUnirate()
    {
      UniRate.Instance.OnPromptedForRating += ShowRateWindow;
      setupUnirateMessages();
    }

    /// <summary>
    /// The rating prompt is shown through the pause queue, so it never covers a running spin.
    /// </summary>
    void ShowRateWindow()
    {
      addPauseLauncher("RateWindow", (screen) =>
        {
          AnalyticsManager.sharedManager().reportEvent("rate was prompted");
        });
    }

    void collectChange(string newCollectString, bool canCollect)
    {
      machineGUI.setCollectState(canCollect, newCollectString);
    }

    void onCoinStoreCollectChange(string newCollectString, bool canCollect)
    {
      machineGUI.setCoinStoreCollectState(canCollect, newCollectString, player.hasTakenCoinStoreBonus);

      if (coinStoreCollectComponentObject != null)
      {
        CoinStoreCollectComponent component = coinStoreCollectComponentObject.GetComponent<CoinStoreCollectComponent>();
        if (component != null)
        {
          component.onStateChange(canCollect);
        }
      }
    }

    /// <summary>
    /// Does nothing when collecting isn't possible. Otherwise it collects, counts the balance label
    /// up over 2 seconds, plays coins from the button and refreshes the bet colours.
    /// </summary>
    void collectPressed()
    {
      if (AppEnvironment.instance.canCollect())
      {
        AppEnvironment.instance.Collect();
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
        machineGUI.setBalance(player.getBalance(), 2f);
        Tools.ShootCoinsAt(machineGUI.collectButton.transform.position, machineGUI.getBalanceLabelPosition(), 2, 20, this);
        updateBetColor();
      }
    }

    /// <summary>
    /// Safe to call again. It acts only while auto spin is on.
    /// </summary>
    void StopAutoSpin()
    {

      if (isAutoSpinOn)
      {
        isAutoSpinOn = false;
        sideExperienceManager.handleAutoSpin(isAutoSpinOn);
        machineView.setIsAutoSpinOn(false);
        machineGUI.disableAutoSpin();
      }
    }

    /// <summary>
    /// Bet up is enabled below the level's maximum index, and bet down above the machine's minimum
    /// index. At the level maximum, bet up shows as locked when the machine has higher bets that
    /// the level doesn't allow yet, for example level max 8 against machine max 12.
    /// </summary>
    void updateBetButtonsState()
    {
      int levelMaxBetIndex = getMaximalBetIndex();
      bool isBetUpEnabled = currentBetIndex < levelMaxBetIndex;
      bool isBetDownEnabled = currentBetIndex > LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);

      bool isBetUpLocked = false;
      if (isBetUpEnabled == false)
      {
        isBetUpLocked = currentBetIndex != machineSettings.getMaxBetIndex();
      }

      setBetUpState(isBetUpEnabled, isBetUpLocked);
      setBetDownState(isBetDownEnabled);
      setMaxBetState(true);

      setMaxBetToggle(levelMaxBetIndex, currentBetIndex);
    }

    void updateLineButtonsState()
    {
      refreshGUIBetInfo();

      bool isLineUpEnabled = m_nActiveLines < (int)machineSettings.NUMBER_OF_LINES;
      bool isLineDownEnabled = m_nActiveLines > 1;

      setLineUpState(isLineUpEnabled);
      setLineDownState(isLineDownEnabled);
    }


    void setLineUpState(bool state) { machineGUI.setLineUpButtonState(state); }

    void setLineDownState(bool state) { machineGUI.setLineDownButtonState(state); }

    /// <summary>
    /// Premium bets depend on the premium balance, coin bets on the level and the machine minimum.
    /// An empty list gives -1.
    /// </summary>
    int getMaximalBetIndex()
    {
      if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
      {
        return machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count - 1;
      }

      return machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count - 1;
    }

    void setBetUpState(bool state, bool isLocked) { machineGUI.setBetUpButtonState(state, isLocked); }

    void setBetDownState(bool state) { machineGUI.setBetDownButtonState(state); }

    void setMaxBetState(bool state) { machineGUI.setMaxBetButtonState(state); }

    void setMaxBetToggle(int maxBetForPlayerIndex, int currentBetIndex) { machineGUI.updateMaxBetToggle(maxBetForPlayerIndex, currentBetIndex); }

    /// <summary>
    /// lowerBet only stops at index 0. The lower limit from minimumBetForMachine is applied through
    /// the bet-down button state set here. The index is stored per currency, then the bet sound and
    /// report follow.
    /// </summary>
    void betDownPressed()
    {
      lowerBet();
      refreshGUIBetInfo();
      updateBetButtonsState();
      if (machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
      {
        player.setLastPremiumBetIndex(currentBetIndex);
      }
      else
      {
        player.setLastBetIndex(currentBetIndex);
      }

      if (machineSettings.HAS_BET_SOUND)
      {
        playBetSound();
      }

      Dictionary<string, string> parameters = new Dictionary<string, string>() { { "bet", getBet().ToString() } };
      AnalyticsManager.sharedManager().reportEvent("Lowered Bet", parameters);

      sideExperienceManager.handleBetDownPressed();
    }

    /// <summary>
    /// Each tier is shown as active when the current bet reaches its minimum bet.
    /// </summary>
    void refreshProgressiveJackpots()
    {
      long bet = getBet();
      foreach (ProgressiveJackpotParams jackpotParams in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
      {
        machineGUI.setProgressiveJackpotStatus(jackpotParams.jackpotType, bet >= jackpotParams.minimumBet);
      }
    }

    /// <summary>
    /// Steps through the bet sounds from the machine's minimum index. For example, index 7 with
    /// minimum index 2 and three sounds gives (7 − 2) % 3 = 2.
    /// </summary>
    void playBetSound()
    {
      if (machineSettings.data.BetSoundsList.Count > 0)
      {
        int minimumBetIndex = LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);
        int soundIndex = (currentBetIndex - minimumBetIndex) % machineSettings.data.BetSoundsList.Count;
        string soundName = machineSettings.data.BetSoundsList[soundIndex];

        SoundManager.sharedManager().playEffect(soundName, machineSettings.MACHINE_TAG);
      }
    }

    /// <summary>
    /// Steps the line count up and wraps from the maximum back to 1, for example 20 → 1 on a
    /// 20-line machine. It stops the win display and shows the active lines.
    /// </summary>
    void linesPressed()
    {
      if (machineSettings.ENABLE_LINE_CONTROL)
      {
        m_nActiveLines++;

        if (m_nActiveLines > (int)machineSettings.NUMBER_OF_LINES)
        {
          m_nActiveLines = 1;
        }

        refreshGUIBetInfo();
        refreshGUILineInfo();
        updateLineButtonsState();
        machineView.StopWinCoroutine();
        machineView.ShowAllActiveLines(m_nActiveLines);
      }
    }

    /// <summary>
    /// Same as linesPressed but stays at the maximum instead of wrapping.
    /// </summary>
    void linesUpPressed()
    {
      if (machineSettings.ENABLE_LINE_CONTROL)
      {
        m_nActiveLines++;

        if (m_nActiveLines > (int)machineSettings.NUMBER_OF_LINES)
        {
          m_nActiveLines = (int)machineSettings.NUMBER_OF_LINES;
        }

        refreshGUIBetInfo();
        refreshGUILineInfo();
        updateLineButtonsState();
        machineView.StopWinCoroutine();
        machineView.ShowAllActiveLines(m_nActiveLines);
      }
    }

    /// <summary>
    /// Steps down and never goes below one line.
    /// </summary>
    void linesDownPressed()
    {
      if (machineSettings.ENABLE_LINE_CONTROL)
      {
        m_nActiveLines--;

        if (m_nActiveLines < 1)
        {
          m_nActiveLines = 1;
        }

        refreshGUIBetInfo();
        refreshGUILineInfo();
        updateLineButtonsState();
        machineView.StopWinCoroutine();
        machineView.ShowAllActiveLines(m_nActiveLines);
      }
    }

    void refreshGUILineInfo()
    {
      machineGUI.setLines(m_nActiveLines);
    }

    /// <summary>
    /// Shows the bet and the total bet with tax, flagged when at the allowed maximum. The
    /// eligibility banner appears only for a plain, peeking jackpot with a threshold above 1. It
    /// then refreshes tier states, the jackpot component and the label colours.
    /// </summary>
    void refreshGUIBetInfo()
    {
      machineGUI.setBet(getBet());
      long totalBetWithTax = getTotalBetWithFeatureTax();
      machineGUI.setTotalBet(totalBetWithTax, getMaximalBetIndex() <= currentBetIndex);
      if (machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY > 1 &&
          !machineSettings.data.jackpotConfiguration.hasProgressiveJackpots &&
          machineSettings.data.jackpotConfiguration.hasJackpot &&
          machineSettings.JACKPOT_CONFIGURATION.shouldPeekJackpot)
      {
        machineGUI.showJackpotEligibiltyBanner(5, getBet() >= machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY);
      }

      if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
      {
        refreshProgressiveJackpots();
      }

      if (jackpotComponent != null)
      {
        jackpotComponent.refreshJackpots(getBet());
      }
      updateBetColor();
    }

    /// <summary>
    /// The spin service adds the feature tax to the current bet.
    /// </summary>
    long getTotalBetWithFeatureTax()
    {
      return spinService.getTotalBetWithFeatureTax(getBet());
    }

    /// <summary>
    /// raiseBet stops at the allowed maximum, and handleBetChange refreshes the GUI, stores the
    /// index and reports.
    /// </summary>
    void betUpPressed()
    {
      raiseBet();

      handleBetChange(true);
      sideExperienceManager.handleBetUpPressed();
      if (machineSettings.HAS_BET_SOUND)
      {
        playBetSound();
      }
    }

    /// <summary>
    /// The previous bet is reported before the raise.
    /// </summary>
    void maxBetPressed()
    {
      Dictionary<string, string> parameters = new Dictionary<string, string>()
      {
        {"previousBet", getBet().ToString() }
      };

      AnalyticsManager.sharedManager().reportEventWithStandardParameters("MAX_BET_PRESSED", parameters);
      raiseBetToMaximum();

      handleBetChange(true);
      sideExperienceManager.handleMaxBetPressed();
    }

    /// <summary>
    /// Refreshes the bet GUI and buttons, stores the index for the machine's currency and reports
    /// the bet. The max-bet notice shows only for presses by the player, not for bets chosen on the
    /// jackpot preview.
    /// </summary>
    void handleBetChange(bool byUserSelection = false)
    {
      refreshGUIBetInfo();
      updateBetButtonsState();

      if (byUserSelection && getMaximalBetIndex() <= currentBetIndex)
      {
        machineGUI.showMaxBetSelected();
      }

      if (machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
      {
        player.setLastPremiumBetIndex(currentBetIndex);
      }
      else
      {
        player.setLastBetIndex(currentBetIndex);
      }

      Dictionary<string, string> parameters = new Dictionary<string, string>() { { "bet", getBet().ToString() } };
      AnalyticsManager.sharedManager().reportEvent("Raised Bet", parameters);
    }

    void infoPressed()
    {
      GameObject open = ResourceManager.sharedManager.LoadPrefab("InfoScreen", machineSettings.MACHINE_TAG);
      GameObject.Instantiate(open);
      AnalyticsManager.sharedManager().reportEvent("Info Pressed");
    }

    /// <summary>
    /// With a lobby the press leaves the stage after the progress check. Without one, a more-games
    /// screen is queued once its data arrives.
    /// </summary>
    void moreGamesPressed()
    {
      if (GameConfig.data.HAS_LOBBY)
      {
        OnExitStage(shouldExitStage =>
                {
                  if (shouldExitStage)
                  {
                    ExitStage();
                  }
                });
      }
      else
      {
        AdManager.instance.showMoreGames((background, textures) =>
          {
            addPauseLauncher("MoreGamesScreen", (screen) =>
              {
                MoreGamesScreen moreGames = screen.GetComponentInParent<MoreGamesScreen>();
                List<MoreGamesTileData> tilesList = AdManager.instance.getMoreGamesTilesList();
                moreGames.loadMoreGames(tilesList, textures, background);
              });
          });
      }
    }

    /// <summary>
    /// Asks before leaving only when a side experience would lose progress, and passes the player's
    /// choice to the callback. Otherwise the callback gets true at once.
    /// </summary>
    void OnExitStage(Action<bool> ExitStageDecision)
    {
      bool shouldPromptProgressLoss = false;
      shouldPromptProgressLoss = sideExperienceManager.shouldPromptProgressLoss();
      if (shouldPromptProgressLoss)
      {
        Dialog exitMachineDialog = DialogManager.sharedManager().displayDialog("Progress Loss", "YOU WILL LOSE ALL YOUR POSTCARD PIECES IF YOU EXIT THE MACHINE", "EXIT", "CANCEL", machineSettings.MACHINE_TAG, true);

        exitMachineDialog.onButton1Press = () =>
          {
            ExitStageDecision(true);
          };
        exitMachineDialog.onButton2Press = () =>
          {
            ExitStageDecision(false);
          };
      }
      else
      {
        ExitStageDecision(true);
      }
    }

    /// <summary>
    /// Lets side experiences and the spin service close their state before any stage change.
    /// </summary>
    void CleanupBeforeExit()
    {
      sideExperienceManager.handleMachineExit();
      spinService.onMachineExit();
    }

    /// <summary>
    /// With a stage loader the player returns to the previous stage if it is a lobby, otherwise to
    /// the first stage. Without one the first stage replaces this one. Exit data from the side
    /// experiences is attached to the stage being loaded.
    /// </summary>
    void ExitStage()
    {
      AdManager.instance.startTransition();
      AdManager.instance.showPromotion(AdManager.EXIT_MACHINE_PLACEMENT);

      CleanupBeforeExit();

      string toStageName;
      IStageData data = null;

      data = sideExperienceManager.handleExitStageData();

      if (GameConfig.data.HAS_STAGE_LOADER)
      {
        toStageName = AppEnvironment.instance.PreviousStageName;
        if (GameConfig.data.getStageConfiguration(toStageName).assetBundleType != AssetBundleType.Lobby)
        {
          toStageName = GameConfig.data.FIRST_STAGE;
        }

        if (data != null)
        {
          AppEnvironment.instance.setPendingStageData(toStageName, data);

        }

        LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, toStageName, StageOpenTriggerType.OpenedFromAnotherStage);
      }
      else
      {
        if (data != null)
        {
          AppEnvironment.instance.setPendingStageData(GameConfig.data.FIRST_STAGE, data);
        }
        AppEnvironment.instance.ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OpenedFromAnotherStage);
      }
    }

    /// <summary>
    /// Collects the coin store bonus when allowed, with the same balance count-up and coin
    /// animation as collectPressed, starting at the store's collect button.
    /// </summary>
    void onCoinstoreCollectPress()
    {
      if (AppEnvironment.instance.canCollectCoinStoreBonus())
      {
        AppEnvironment.instance.CollectCoinStoreBonus();
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));
        machineGUI.setBalance(player.getBalance(), 2f);
        Vector3 target = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, coinStoreCollectButtonPosition.z);
        Tools.ShootCoinsAt(coinStoreCollectButtonPosition, target, 2f, 20, this);
        updateBetColor();
      }
    }

    /// <summary>
    /// Fetches the store asynchronously and does nothing if it comes back null. It wires the
    /// collect component and purchase handling, and onGotCoinStore runs last so callers can add
    /// handlers after the setup.
    /// </summary>
    void tryOpenCoinStore(StoreCurrencyType currencyType, Action<ICoinStoreScreen> onGotCoinStore = null)
    {
      CoinStoreManager.instance.getCoinStore(machineSettings.MACHINE_TAG, this.gameObject, currencyType, (coinStore) =>
              {
                if (coinStore != null)
                {
                  CoinStoreCollectComponent c = coinStore.getCoinstoreScreenObject().GetComponent<CoinStoreCollectComponent>();
                  if (c != null)
                  {
                    coinStoreCollectComponentObject = c.gameObject;
                    c.setCollectState(AppEnvironment.instance.canCollectCoinStoreBonus(), player.hasTakenCoinStoreBonus);
                    c.setCollectAmount(AppEnvironment.instance.getCollectCoinStoreAmount());
                    c.onCollect += onCoinstoreCollectPress;
                    coinStoreCollectButtonPosition = c.collectButton.transform.position;
                  }

                  AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN");
                  coinStore.onStorePurchase = (pack, reciept) =>
                          {
                            if (0 < pack.totalCoins)
                            {
                              // Coins start one unit lower in z than the purchased item, and the
                              // target keeps that z so the flight stays in one plane.
                              Vector3 from = coinStore.PurchasedItemPosition - new Vector3(0, 0, +1);
                              Vector3 to = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, from.z);

                              // The balance is added before any animation. With a success screen,
                              // the label refresh and the coins wait until that screen closes.
                              player.addBalance(pack.totalCoins);

                              if (GameConfig.data.HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN)
                              {

                                // Create custom "PurchaseSucccessfulScreen" object
                                GameObject purchaseSuccessfulScreenPrefab = ResourceManager.sharedManager.LoadPrefab("PurchaseSuccessfulScreen", machineSettings.MACHINE_TAG);
                                GameObject purchaseSuccessfulScreenObject = (GameObject)GameObject.Instantiate(purchaseSuccessfulScreenPrefab);
                                purchaseSuccessfulScreenObject.transform.parent = this.transform;

                                AbstractPurchaseSuccessfulScreen purchaseSuccessfulScreen = (AbstractPurchaseSuccessfulScreen)purchaseSuccessfulScreenObject.GetComponent(typeof(AbstractPurchaseSuccessfulScreen));

                                purchaseSuccessfulScreen.InitScreen(pack.totalCoins, () =>
                                            {
                                              Tools.ShootCoinsAt(from, to, 1f, 7, this);
                                              machineGUI.setBalance(player.getBalance());
                                            });
                              }
                              else
                              {
                                Tools.ShootCoinsAt(from, to, 1f, 7, this);
                                machineGUI.setBalance(player.getBalance());
                              }
                            }

                            // Diamonds are added and animated independently of coins, so a pack
                            // with both runs both branches.
                            if (0 < pack.totalDiamonds)
                            {
                              Vector3 from = coinStore.PurchasedItemPosition - new Vector3(0, 0, +1);

                              Vector3 to = new Vector3(machineGUI.getPremiumBalanceLabelPosition().x, machineGUI.getPremiumBalanceLabelPosition().y, from.z);

                              Tools.ShootPremiumCoinsAt(from, to, 1f, 7, this);
                              player.addPremiumBalance(pack.totalDiamonds);
                              machineGUI.setPremiumBalance(player.getPremiumBalance());
                            }

                            CoinStoreManager.ReportPurchase(player, pack, reciept, coinStore.type.ToString(), "COIN_STORE", CoinStoreManager.instance.coinStoreSaleId);
                          };

                  coinStore.onCoinStoreClosed += () =>
                          {
                          };

                  if (onGotCoinStore != null)
                  {
                    onGotCoinStore(coinStore);
                  }
                }
              });
    }

    void pressCoinStore()
    {
      tryOpenCoinStore(StoreCurrencyType.COINS);
    }

    void OnOpenPremiumStore()
    {
      tryOpenCoinStore(StoreCurrencyType.PREMIUM_COINS);
    }

    /// <summary>
    /// The interstitial and the NoMoreCoins promotion placement are requested first. Then it offers
    /// the dynamic coin offer when ready (coin machines only), or else the coin store for the
    /// machine's currency, or else a plain alert.
    /// </summary>
    void openNoMoreCoins()
    {
      AdManager.instance.ShowInterstitial("NoMoreCoins", true);
      AdManager.instance.showPromotion("NoMoreCoins");

      if (dynamicNoMoreCoins.isReadyToDisplay && machineSettings.CURRENCY_TYPE == CurrencyType.COINS)
      {
        List<CoinPackData> coinPacks = dynamicNoMoreCoins.getCoinPacks();
        DynamicNoMoreCoinsScreen noMoreCoinsScreen = DynamicNoMoreCoinsScreen.Create(coinPacks, this.transform, machineSettings.MACHINE_TAG);

        // The screen is built at once and filled once its texture arrives. A failed load closes
        // it.
        dynamicNoMoreCoins.loadDynamicNoMoreCoinsTexture((texture, saleId, showCoinsAmount) =>
              {
                noMoreCoinsScreen.Construct(texture, saleId, showCoinsAmount);
              },
              () =>
              {
                noMoreCoinsScreen.Close();
              });

        noMoreCoinsScreen.onOpenCoinStore = () =>
              {
                tryOpenCoinStore(StoreCurrencyType.COINS);
              };

        noMoreCoinsScreen.onPurchase = (pack, reciept, saleId) =>
              {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG));

                if (0 < pack.totalCoins)
                {
                  Vector3 from = noMoreCoinsScreen.getPurchasedItemPoistion(pack.coinPackTag) - new Vector3(0, 0, +1);
                  Vector3 to = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, from.z);
                  Tools.ShootCoinsAt(from, to, 1f, 7, this);
                  player.addBalance(pack.totalCoins);
                  machineGUI.setBalance(player.getBalance());
                }

                if (0 < pack.totalDiamonds)
                {
                  Vector3 from = noMoreCoinsScreen.getPurchasedItemPoistion(pack.coinPackTag) - new Vector3(0, 0, +1);
                  Vector3 to = new Vector3(machineGUI.getPremiumBalanceLabelPosition().x, machineGUI.getPremiumBalanceLabelPosition().y, from.z);
                  Tools.ShootPremiumCoinsAt(from, to, 1f, 7, this);
                  player.addPremiumBalance(pack.totalDiamonds);
                  machineGUI.setPremiumBalance(player.getPremiumBalance());
                }

                CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.DYNAMIC_NO_MORE_COINS_SOURCE, "NoMoreCoins", saleId);
              };
      }
      else if (CoinStoreManager.instance.canStoreBeDsiplayed)
      {
        if (machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
        {
          tryOpenCoinStore(StoreCurrencyType.PREMIUM_COINS);
        }
        else
        {
          tryOpenCoinStore(StoreCurrencyType.COINS);
        }
      }
      else
      {
        string stringToDisplay = NO_MORE_COINS_TEXT;
        if (machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
        {
          stringToDisplay = NO_MORE_DIAMONDS_TEXT;
        }

        DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, stringToDisplay, "OK", machineSettings.MACHINE_TAG);
      }
    }

    /// <summary>
    /// A scatter during free spins counts as a retrigger when the service's count minus this win is
    /// above zero. With a fixed retrigger amount the win is swapped for that amount, otherwise the
    /// win amount is kept. A first trigger shows the scatter screen, applies its free-spin changes,
    /// switches the background and resumes the view.
    /// </summary>
    IEnumerator showWinScatter(IWin win)
    {
      int freeSpins = 0;
      if (machineSettings.data.scatterConfiguration.hasRetrigger && (spinService.getCurrentFreeSpins() - win.getWinAmount()) > 0)
      {
        if (machineSettings.data.scatterConfiguration.freeSpinsRetrigger > 0)
        {
          spinService.decreaseFreeSpinsFromSpinResult((int)((ScatterWin)win).getWinAmount());
          machineGUI.addedFreeSpinsAnimation(machineSettings.data.scatterConfiguration.freeSpinsRetrigger);
          ISpinResult spinResult = spinService.addFreeSpinsToSpinResult(machineSettings.data.scatterConfiguration.freeSpinsRetrigger);
          machineView.changeSpinResult(spinResult);
          freeSpins = machineSettings.data.scatterConfiguration.freeSpinsRetrigger;
        }
        else
        {
          machineGUI.addedFreeSpinsAnimation((int)win.getWinAmount());
          freeSpins = (int)win.getWinAmount();
        }

        // For half a second the counter shows one more than the service's count, then the real
        // count, unless the next spin is a side-experience follow-up.
        machineGUI.setFreeSpins(spinService.getCurrentFreeSpins() + 1);

        Dictionary<string, string> parameters = new Dictionary<string, string>() { { "free_spins", freeSpins.ToString() } };
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("SCATTER", parameters);
        yield return new WaitForSeconds(0.5f);
        if (spinService.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN)
        {
          machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
        }
        machineView.Continue();
      }
      else
      {
        // With scenes enabled the scatter scene is loaded additively and awaited before the screen
        // is built.
        if (machineSettings.data.useScenesInsteadOfScreens)
        {
          AsyncOperation scatterWinOperation = Application.LoadLevelAdditiveAsync(machineSettings.data.scatterConfiguration.scatterSceneName);
          yield return scatterWinOperation;
        }

        ScatterWinScreenFactory.Create(machineSettings, win, this.gameObject,
            () =>
            {
              spinService.decreaseFreeSpinsFromSpinResult(((ScatterWin)win).DecreaseFreeSpins);
              ISpinResult spinResult = spinService.addFreeSpinsToSpinResult(((ScatterWin)win).AdditionalFreeSpins);
              machineView.changeSpinResult(spinResult);

              // Reports the net free spins, for example a win of 10 with 2 removed reports 8.
              freeSpins = (int)((ScatterWin)win).getWinAmount() - ((ScatterWin)win).DecreaseFreeSpins;

              Dictionary<string, string> parameters = new Dictionary<string, string>() { { "free_spins", freeSpins.ToString() } };
              AnalyticsManager.sharedManager().reportEventWithStandardParameters("SCATTER", parameters);
              machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());

              IBackgroundChanger backgroundChanger = (IBackgroundChanger)getIBackgroundChanger();
              if (backgroundChanger != null)
              {
                backgroundChanger.ChangeBackground();
              }

              machineView.Continue();
            },
            isAutoSpinOn);
      }
    }

    /// <summary>
    /// Runs only on SPIN machines with sticky wilds. While the service keeps wilds, every wild cell
    /// without an overlay gets one and all overlays replay their spin effect. Once it stops keeping
    /// them, every overlay is destroyed and the map is cleared.
    /// </summary>
    private void setStickyWildEffects()
    {
      bool hasPlayedSoundAlready = false;
      if (machineSettings.MACHINE_TYPE == MachineType.SPIN)
      {
        if (machineSettings.ENABLE_STICKY_WILDS && StickyWildSymbols != null)
        {
          SpinService spinServiceReference = spinService as SpinService;
          List<Reel> reelsList = machineView.getReelSystem().reelsList;
          List<string> stickyWildAnimations = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
          if (spinServiceReference.stickWilds)
          {
            for (int i = 0; i < reelsList.Count; i++)
            {
              for (int j = 0; j < reelsList[i].symbolList.Count; j++)
              {
                if (StickyWildSymbols.ContainsKey(new Vector2(i, j)))
                {
                  continue;
                }

                if (reelsList[i].symbolList[j].symbolIndex == 10)
                {
                  // The clip is loaded only for the first new overlay in a pass. Later overlays in
                  // the same pass get a null clip.
                  UnityEngine.AudioClip stickyWildAudioClip = null;
                  if (!hasPlayedSoundAlready)
                  {
                    stickyWildAudioClip = ResourceManager.sharedManager.LoadSound("sticky_wild_sound", machineSettings.MACHINE_TAG);
                    hasPlayedSoundAlready = true;
                  }

                  Symbol stickyWild = machineView.getReelSystem().InstantiateSymbol(machineSettings.MACHINE_TAG);
                  GameObject stickyWildObject = stickyWild.gameObject;
                  // Placed over the reel symbol, one unit lower in z.
                  stickyWildObject.transform.position = reelsList[i].symbolList[j].transform.position + new Vector3(0, 0, -1);
                  stickyWild.setSymbol(10, stickyWildAnimations, machineSettings.HEIGHT_CONFIGURATION);
                  SymbolAnimator.StickyWildSpinEffect(stickyWildObject);
                  SymbolAnimator.AddStickyWildLightEffect(stickyWildObject, machineSettings.MACHINE_TAG);
                  // Recording the cell stops later passes from adding a second overlay there.
                  StickyWildSymbols.Add(new Vector2(i, j), stickyWildObject);
                  SoundManager.sharedManager().playEffectFromClip(stickyWildAudioClip);
                }
              }
            }

            foreach (var wild in StickyWildSymbols.Values)
            {
              SymbolAnimator.StickyWildSpinEffect(wild);
            }
          }
          else
          {
            foreach (var wild in StickyWildSymbols.Values)
            {
              machineView.getReelSystem().DestroySymbol(wild);
            }

            StickyWildSymbols.Clear();
          }
        }
      }
    }

    /// <summary>
    /// Small sacks use the flying-sack screen and big ones the diamond-sack screen. Any other type,
    /// or a missing prefab, logs an error and releases the keyed pause so the spin can finish.
    /// </summary>
    private void showFlyingSack(long winAmount, SackWinType sackType)
    {
      GameObject sackPrefab = null;
      if (sackType == SackWinType.SMALL)
      {
        sackPrefab = ResourceManager.sharedManager.LoadPrefab("flyingSackScreen", machineSettings.MACHINE_TAG);
      }
      else if (sackType == SackWinType.BIG)
      {
        sackPrefab = ResourceManager.sharedManager.LoadPrefab("diamondSackScreen", machineSettings.MACHINE_TAG);
      }

      if (sackPrefab == null)
      {
        LogManager.sharedManager.LogError("Could not show flying sack");
        machineView.Continue(FLYING_SACK_PAUSE_KEY);
        return;
      }

      GameObject flyingSackScreen = (GameObject)Instantiate(sackPrefab);
      IFlyingSackScreen sackComponent = (IFlyingSackScreen)flyingSackScreen.GetComponent(typeof(IFlyingSackScreen));
      sackComponent.setOnClosedAction(onFlyingSackEnd);
      // The screen is told the win and the bet times lines.
      sackComponent.setInitialCoinAmount(winAmount, getBet() * getLines());
      sackComponent.informAboutCoinTargetPosition(machineGUI.getWinTextPosition());
      sackComponent.StartMoving();
    }

    /// <summary>
    /// The spin service records whether the sack was caught and returns an updated result for the
    /// view. The sack amount is added to the win before the keyed pause is released.
    /// </summary>
    private void onFlyingSackEnd(long flyingSackWinAmount, bool didCatch)
    {
      ISpinResult spinResult = spinService.addFlyingSackToSpinResult(didCatch, flyingSackWinAmount);
      machineView.changeSpinResult(spinResult);
      currentWinAmount += flyingSackWinAmount;
      machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
      machineView.Continue(FLYING_SACK_PAUSE_KEY);
    }

    /// <summary>
    /// The bonus win is added to the label and the view resumes only when the player closes the
    /// bonus screen.
    /// </summary>
    void showBonusWin(long i_BonusWin)
    {
      var bonusScreen = WinBonusScreen.Create(machineSettings.MACHINE_TAG, this.gameObject);
      bonusScreen.BonusWin = i_BonusWin; bonusScreen.onClosePressed += delegate()
      {
        currentWinAmount += i_BonusWin;
        machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
        machineView.Continue();
      };
    }

    /// <summary>
    /// The matching scene is loaded additively first when scenes are used. An unlisted type leaves
    /// the operation null, which yields one frame. The screen's close resumes the view and logs a
    /// rating event, and each tier requests its own promotion placement.
    /// </summary>
    IEnumerator showBigWin(long i_WinAmount, BIG_WIN_TYPE bigWinType)
    {
      if (machineSettings.data.useScenesInsteadOfScreens)
      {
        AsyncOperation winOperation = null;
        switch (bigWinType)
        {
        case BIG_WIN_TYPE.BIG_WIN:
          winOperation = Application.LoadLevelAdditiveAsync("SceneWinBig");
          break;
        case BIG_WIN_TYPE.MEGA_WIN:
          winOperation = Application.LoadLevelAdditiveAsync("SceneWinMega");
          break;
        case BIG_WIN_TYPE.ULTRA_WIN:
          winOperation = Application.LoadLevelAdditiveAsync("SceneWinUltra");
          break;
        }
        yield return winOperation;
      }

      IBigWinScreen winBigScreen = BigWinScreenFactory.Create(machineSettings, bigWinType, i_WinAmount, this.gameObject, getTotalBetWithFeatureTax(), isAutoSpinOn);
      winBigScreen.Show(() =>
                        {
                          machineView.Continue();
                          UniRate.Instance.LogEvent(true);
                        });

      switch (bigWinType)
      {
      case BIG_WIN_TYPE.BIG_WIN:
        AdManager.instance.showPromotion(AdManager.BIG_WIN_PLACEMENT);
        break;
      case BIG_WIN_TYPE.MEGA_WIN:
        AdManager.instance.showPromotion(AdManager.MEGA_WIN_PLACEMENT);
        break;
      case BIG_WIN_TYPE.ULTRA_WIN:
        AdManager.instance.showPromotion(AdManager.ULTRA_WIN_PLACEMENT);
        break;
      }
    }

    void openSettings()
    {
      ISettingsScreen settings = SettingsScreen.Create(machineSettings.MACHINE_TAG, player.getDeviceId(), this.gameObject, player, true);
      settings.onMoreCoins += openFreeCoinsPromotionScreen;
      AnalyticsManager.sharedManager().reportEvent("Opened Settings");
      AnalyticsManager.sharedManager().reportEventWithStandardParameters("SETTINGS_OPENED");
    }

    /// <summary>
    /// Builds the address as base?device_id=&lt;device id&gt;&amp;app_id=&lt;app id&gt; and opens
    /// it.
    /// </summary>
    void openFanPage()
    {
      string tempStr = LANVIREL_URL_ADDRESS;
      tempStr += "?";
      tempStr = tempStr + "device_id=" + player.getDeviceId();
      tempStr += "&";
      tempStr = tempStr + "app_id=" + GameConfig.data.APP_ID;
      Tools.openUrl(tempStr);
    }

    void openContactUs()
    {
      GameObject contactUsPrefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", machineSettings.MACHINE_TAG);
      GameObject contactUs = (GameObject)Instantiate(contactUsPrefab);
      ContactUsScreen contactUsComponent = contactUs.GetComponent<ContactUsScreen>();
      contactUsComponent.resourceTag = machineSettings.MACHINE_TAG;
      contactUsComponent.setSupportFormData(player);

      AnalyticsManager.sharedManager().reportEvent("Opened Contact Us");
    }

    /// <summary>
    /// Opens the free-coins screen with the level's collect amount, the connect reward and a video
    /// reward of zero.
    /// </summary>
    void openFreeCoinsPromotionScreen()
    {
      int collectAmount = AppEnvironment.instance.getCollectAmountForLevel(player.getLevel());
      int fbRewardAmount = GameConfig.data.getFBConnectRewardForPlayer(player);
      int videoRewardAmount = 0;

      MoreCoinsScreen moreCoinsScreen = MoreCoinsScreen.Create(machineSettings.MACHINE_TAG,
                                                               player,
                                                               collectAmount,
                                                               fbRewardAmount,
                                                               videoRewardAmount,
                                                               onFreeCoinsVideoPromotionSeen,
                                                               (coins, premiumCoins) =>
      {
        onFacebookConnectFBPromotionScreen(coins, premiumCoins, "Free Coins Promotion");
      });

      AnalyticsManager.sharedManager().reportEvent("Opened Free Coins Promotion Screen");
    }

    /// <summary>
    /// The paytable uses the sprite collection of the first symbol on the first reel and the
    /// service's pay values. The report fires even when the screen has no IInfoScreen.
    /// </summary>
    void openPayTable()
    {
      GameObject open = ResourceManager.sharedManager.LoadPrefab("InfoScreen", machineSettings.MACHINE_TAG);
      GameObject go = (GameObject)GameObject.Instantiate(open);
      IInfoScreen slot = (IInfoScreen)go.GetComponent(typeof(IInfoScreen));
      if (slot != null)
      {
        slot.setSymbolSprites(machineView.getReelSystem().reelsList[0].symbolList[0].sprite.Collection);
        slot.setPayValues(spinService.getPayTable);
      }
      AnalyticsManager.sharedManager().reportEvent("Info Pressed");
    }

    /// <summary>
    /// Pauses the view and stops the win display before queueing the gamble screen, which plays for
    /// the last win with the machine's fixed payout.
    /// </summary>
    void openGambleScreen()
    {
      machineView.Pause();
      machineView.StopWinCoroutine();

      addPauseLauncher("GambleScreen", (screen) =>
      {
        GameObject gambleScreen = screen.gameObject;
        IGambleScreen gambler = (IGambleScreen)gambleScreen.GetComponent(typeof(IGambleScreen));
        if (gambler != null)
        {
          gambler.Show(spinService.LastWinAmount, machineSettings.CONSTANT_GAMBLE_PAYOUT);
          gambler.onGamble += gamble;
          gambler.onScreenClose += onGambleEnd;
        }
        AnalyticsManager.sharedManager().reportEvent("GAMBLE_PRESSED", Reporter.makeStandardReport(player));
      });
    }

    IGambleResult gamble(float odds, long bet)
    {
      return spinService.gamble(odds, bet);
    }

    /// <summary>
    /// Resumes a paused view. A result with a zero bet means nothing was gambled, so the win is
    /// left as it is. Otherwise the win is replaced by the result and the balance is refreshed.
    /// </summary>
    void onGambleEnd(IGambleResult result)
    {
      if (machineView.isPaused())
      {
        machineView.Continue();
      }

      if (result.bet != 0)
      {
        currentWinAmount = result.winAmount;
        machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
        machineGUI.setBalance(player.getBalance());
      }
    }

    /// <summary>
    /// The pressed speed is kept for this and later spins. On premium machines the first spin asks
    /// for confirmation, and onPremiumSpinDecision spins if accepted.
    /// </summary>
    void spinPressed(SPIN_SPEED_SETTINGS speed)
    {
      e_spinSpeed = speed;

      if (shouldPromptPremiumCoinSpin())
      {
        promptSpinPremiumCoinsFirstTime();
      }
      else
      {
        spin();
      }
    }

    /// <summary>
    /// The speed choice is saved on the player so Start can restore it, and it applies from the
    /// next spin.
    /// </summary>
    void onSpinspeedChanged(SPIN_SPEED_SETTINGS newSpeed)
    {
      player.quickSpinSelected = newSpeed == SPIN_SPEED_SETTINGS.QUICK;

      Dictionary<string, string> parameters = new Dictionary<string, string>()
      {
        {"spinSpeedSettings",newSpeed.ToString() }
      };

      AnalyticsManager.sharedManager().reportEventWithStandardParameters("SPIN_SPEED_CHANGED", parameters);
      e_spinSpeed = newSpeed;
    }

    /// <summary>
    /// Jumps to the last possible bet for the currency. With an empty list the index becomes -1,
    /// which getBet answers with 1.
    /// </summary>
    void raiseBetToMaximum()
    {
      if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
      {
        currentBetIndex = machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count - 1;
      }
      else
      {
        currentBetIndex = machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count - 1;
      }
    }

    /// <summary>
    /// Steps up one index only while below the last possible bet.
    /// </summary>
    public void raiseBet()
    {
      if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
      {
        if (currentBetIndex < machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count - 1)
        {
          currentBetIndex++;
        }
      }
      else
      {
        if (currentBetIndex < machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count - 1)
        {
          currentBetIndex++;
        }
      }
    }

    public void lowerBet()
    {
      if (currentBetIndex > 0)
      {
        currentBetIndex--;
      }
    }

    /// <summary>
    /// The bet list is rebuilt on each call because it depends on the current level or premium
    /// balance. An index outside the list returns 1.
    /// </summary>
    public long getBet()
    {
      if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
      {
        if (currentBetIndex >= 0 && currentBetIndex < (machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count))
        {
          long premiumCoinsBet = machineSettings.GetPossiblePremiumBets(player.getPremiumBalance())[currentBetIndex];
          return premiumCoinsBet;
        }
      }
      else
      {
        if (currentBetIndex >= 0 && currentBetIndex < (machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count))
        {
          long bet = machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine)[currentBetIndex];
          return bet;
        }
      }
      return 1;
    }

    /// <summary>
    /// All configured lines are paid unless line control is enabled.
    /// </summary>
    public int getLines()
    {
      if (f_isLineControlEnabled)
      {
        return m_nActiveLines;
      }

      return (int)machineSettings.NUMBER_OF_LINES;
    }

    private bool isReelsStartedMoving()
    {
      return machineView.IsSpinAnimationInProgress();
    }

    /// <summary>
    /// Ignored unless the reels are moving. Otherwise it disables the spin button, marks the stop
    /// and stops every column or the one given reel.
    /// </summary>
    private void StopSpin(eReel reel)
    {
      if (!isReelsStartedMoving())
      {
        return;
      }

      LogManager.sharedManager.Log("Spin stopped");
      machineGUI.DisableSpinButton();
      isStopSpinPressed = true;

      if (reel == eReel.All)
      {
        for (int i = 0; i < machineDimensions.numOfColumns; i++)
        {
          machineView.StopReelMovement(i);
        }
      }
      else
      {
        machineView.StopReelMovement((int)reel);
      }
    }

    /// <summary>
    /// True while the view is showing line results.
    /// </summary>
    bool IsOKToSpin()
    {
      return machineView.IsDisplayingLineResults();
    }

    /// <summary>
    /// Decides what a press does. With stop-spin, a spin that was already told to stop ignores
    /// further presses, a press during auto spin only ends auto spin, a press during a manual spin
    /// stops the reels, and otherwise a new spin starts. Without stop-spin, a press during a manual
    /// spin is ignored and one during auto spin only ends it.
    /// </summary>
    void spin()
    {
      machineGUI.DisableGambleButton();

      if (isStopSpinEnabled)
      {
        if (isDuringSpin && isStopSpinPressed && !IsOKToSpin())
        {
          return;
        }

        if (isDuringSpin && !isStopSpinPressed && isAutoSpinOn)
        {
          isStopSpinPressed = true;
          StopAutoSpin();

          if (isStopSpinEnabled && machineView.IsSpinAnimationInProgress())
          {
            machineGUI.DisableSpinButton();
          }
        }
        else if (isStopSpinEnabled && isDuringSpin && !isStopSpinPressed && !isAutoSpinOn)
        {
          if (machineSettings.MACHINE_TYPE != MachineType.CASCADE)
          {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("MANUAL_STOP_SPIN");
          }
          StopSpin(eReel.All);
        }
        else if (!isDuringSpin)
        {
          performSpin();
        }
      }
      else
      {
        if (IsOKToSpin())
        { }

        if (isDuringSpin && !isAutoSpinOn)
        {
          return;
        }

        if (isDuringSpin && isAutoSpinOn)
        {
          isStopSpinPressed = true;
          StopAutoSpin();
        }
        else
        {
          performSpin();
        }
      }
    }

    /// <summary>
    /// Charges and starts one spin, or opens the no-more-coins flow when the bet can't be paid. A
    /// gifted spin is used up before the balance check and is never charged.
    /// </summary>
    private void performSpin()
    {
      machineGUI.onPerformSpin();
      setStickyWildEffects();

      if (machineSettings.HAS_SPIN_START_SOUND)
      {
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("spin_start_sound", machineSettings.MACHINE_TAG));
      }

      long betAmount = getBet();
      bool canBet = false;
      bool isGiftedSpin = false;

      if (giftedFreeSpins > 0)
      {
        isGiftedSpin = true;
        giftedFreeSpins--;
      }

      // Total bet is bet × lines plus bet × lines × tax, for example 100 × 20 + 100 × 20 × 0.1 =
      // 2200. Premium machines check only the bet amount against the premium balance.
      long totalBet = (long)((betAmount * getLines()) + (betAmount * getLines() * machineSettings.FEATURE_TAX_PERCENTAGE));
      if (!isGiftedSpin)
      {
        if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
        {
          canBet = player.canPremiumBet(betAmount);
        }
        else if (machineSettings.data.currencyType == CurrencyType.COINS)
        {
          canBet = player.canBet(totalBet);
        }

      }
      if (canBet || isGiftedSpin)
      {
        isStopSpinPressed = false;
        if (isStopSpinEnabled && !isAutoSpinOn)
        {
          if (machineSettings.MACHINE_TYPE == MachineType.SPIN ||
              machineSettings.MACHINE_TYPE == MachineType.CLASSIC ||
              machineSettings.MACHINE_TYPE == MachineType.COMPOSITE)
          {
            machineGUI.spinButton.SetButtonText("STOP");
          }
        }

        if (!isGiftedSpin)
        {
          // The label shows the deducted balance at once. The service removes the bet from the
          // real balance when removeTotalBetFromBalance is set.
          if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
            machineGUI.setPremiumBalance(player.getPremiumBalance() - betAmount);
          else
            machineGUI.setBalance(player.getBalance() - totalBet);
        }

        SpinOptions spinOptions = new SpinOptions();
        spinOptions.removeTotalBetFromBalance = !isGiftedSpin;

        ISpinResult spinResult = spinService.spin(betAmount, getLines(), spinOptions);

        if (jackpotComponent != null)
        {
          jackpotComponent.updateOnSpin(betAmount);
        }

        currentWinAmount = 0;

        if (lineWinGainAnimation != null)
        {
          lineWinGainAnimation.Reset();
        }

        // A reset still pending from the last spin is cancelled and done at once, so only one
        // reset coroutine runs.
        if (_resetWinAmountCoroutine != null)
        {
          StopCoroutine(_resetWinAmountCoroutine);
          machineGUI.resetWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
        }

        _resetWinAmountCoroutine = StartCoroutine(ResetWinAmountCoroutine());

        if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
        {
          machineGUI.shouldEnableQuickHitTooltips(false);
        }

        // The GUI switches to its in-spin state and isDuringSpin is set before the view starts, so
        // presses during the animation count as stop requests.
        machineGUI.setButtonsToInSpinState(true, machineSettings.MACHINE_TYPE, machineSettings.ENABLE_STOP_SPIN);
        isDuringSpin = true;
        if (isAutoSpinOn)
        {
          machineView.show(spinResult, DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY, e_spinSpeed);
        }
        else
        {
          machineView.show(spinResult, e_spinSpeed);
        }
        SoundManager.sharedManager().playSpinSound(machineSettings.MACHINE_TAG, machineSettings.data.RandomSpinSounds);
        AnalyticsManager.sharedManager().reportEvent("Spin Pressed");

        sideExperienceManager.handleSpinStart(spinResult);

        if (slidingOfferScreen != null)
        {
          slidingOfferScreen.Disable();
        }
      }
      else
      {
        // Auto spin is stopped so it won't keep asking for a bet that can't be paid.
        if (isAutoSpinOn)
        {
          StopAutoSpin();
        }

        LogManager.sharedManager.Log("player cannot bet this amount");
        openNoMoreCoins();
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("NO_MORE_COINS");
      }
    }

    /// <summary>
    /// One second after a spin starts, the label is reset to the win collected so far, which may
    /// already be above zero.
    /// </summary>
    IEnumerator ResetWinAmountCoroutine()
    {
      yield return new WaitForSeconds(1f);
      machineGUI.resetWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
      _resetWinAmountCoroutine = null;
    }

    /// <summary>
    /// Returns null when the service has no follow-up spin. Otherwise the side experiences may
    /// force the default speed or turn off stop-spin, and the service spins again with the current
    /// bet and lines.
    /// </summary>
    ISpinResult onNextSpinRequest(MachineView view)
    {
      ISpinResult followUpSpinResult = null;
      int currentLines = getLines();
      long currentWager = getBet();

      if (spinService.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.NONE)
      {
        if (spinService.isFollowUpSpinScatter())
        {
          machineGUI.setFreeSpins(spinService.getCurrentFreeSpins());
        }
        sideExperienceManager.handleNextSpinRequest(followUpSpinResult,
                                                    () =>
            {
              machineView.overrideSpinSpeedThisSpin(SPIN_SPEED_SETTINGS.DEFAULT);
            },
                                                    () =>
            {
              isStopSpinEnabled = false;
              machineGUI.DisableSpinButton();
            });

        followUpSpinResult = spinService.spin(currentWager, currentLines);
      }

      return followUpSpinResult;
    }

    /// <summary>
    /// The flag is set while returning true, so the prompt appears once even if the player
    /// declines.
    /// </summary>
    private bool shouldPromptPremiumCoinSpin()
    {
      if (machineSettings.data.currencyType.Equals(CurrencyType.PREMIUM_COINS) && !player.seenPremiumCoinsSpinIndication)
      {
        player.seenPremiumCoinsSpinIndication = true;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Shows the premium spin notice and routes the answer to the auto-spin or the single-spin
    /// handler.
    /// </summary>
    private void promptSpinPremiumCoinsFirstTime(bool isAutoSpin = false)
    {
      GameObject premiumspinprefab = GameObject.Instantiate(ResourceManager.sharedManager.LoadPrefab("premiumspinprefab",
          machineSettings.MACHINE_TAG)) as GameObject;
      var premiumScreen = premiumspinprefab.GetComponent<PremiumCoinSpinIndicationScript>();
      if (isAutoSpin)
      {
        premiumScreen.onPremiumSpinApprovalClick += onPremiumSpinDecisionAutoSpin;
      }
      else
      {
        premiumScreen.onPremiumSpinApprovalClick += onPremiumSpinDecision;
      }
    }

    private void onPremiumSpinDecision(bool spinDecision)
    {
      if (spinDecision)
      {
        spin();
      }
    }

    /// <summary>
    /// Same steps as the auto-spin branch of onAutoSpin, run after the player accepts.
    /// </summary>
    private void onPremiumSpinDecisionAutoSpin(bool spinDecision)
    {
      if (spinDecision)
      {
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("AUTO_SPIN");
        isAutoSpinOn = true;
        sideExperienceManager.handleAutoSpin(isAutoSpinOn);
        machineView.setIsAutoSpinOn(true);
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("auto_spin_sound", machineSettings.MACHINE_TAG));
        machineGUI.showAutoSpin();
        spin();
      }
    }

    /// <summary>
    /// Runs every frame. The plain jackpot and the peek subtract the interval instead of resetting,
    /// so leftover time carries over: with a 2 s interval a counter of 2.3 becomes 0.3. It also
    /// toggles the spin button during manual stop-spin, raises progressive tiers or ticks the
    /// quick-hit component.
    /// </summary>
    void Update()
    {
      if (GameConfig.data != null)
      {
        if (machineSettings.JACKPOT_CONFIGURATION.hasJackpot)
        {
          jackpotTickCounter[0] += Time.deltaTime;
          if (jackpotTickCounter[0] > machineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds)
          {
            jackpotTickCounter[0] -= machineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
            machineData.Jackpot += machineSettings.JACKPOT_CONFIGURATION.jackpotRisePerTick;
            machineGUI.setJackpot(machineData.Jackpot);
          }

          if (machineSettings.JACKPOT_CONFIGURATION.shouldPeekJackpot)
          {
            jackpotPeekCounter += Time.deltaTime;
            if (jackpotPeekCounter > machineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds)
            {
              jackpotPeekCounter -= machineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds;
              machineGUI.popOutJackpotBar(10);
            }
          }
        }
      }
      // During a manual spin with stop-spin, the button is disabled once the reels have stopped
      // and a special result is still to show, and enabled while the reels move, until a stop is
      // pressed.
      if (isStopSpinEnabled && isDuringSpin && !isAutoSpinOn)
      {
        if (!isStopSpinPressed && !machineView.IsSpinAnimationInProgress() && machineView.hasSpecialResultToDisplay())
        {
          machineGUI.DisableSpinButton();
        }
        else if (!isStopSpinPressed && machineView.IsSpinAnimationInProgress())
        {
          machineGUI.EnableSpinButton();
        }
      }

      // Tiers rise at different speeds. With a 10 s interval, bronze gains its rise every 10 s,
      // silver half its rise every 5 s and gold a quarter every 2.5 s.
      if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
      {
        jackpotTickCounter[0] += Time.deltaTime;
        jackpotTickCounter[1] += Time.deltaTime;
        jackpotTickCounter[2] += Time.deltaTime;
        // The bet multiplier only scales the displayed amounts. The stored player values stay
        // unscaled.
        long mutiplier = machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.hasBetMultiplier ? ProgressiveJackpot.GetJackpotMultiplierByBet(getBet(), machineSettings.data.jackpotConfiguration.progressiveJackpotConfig) : 1;
        foreach (ProgressiveJackpotParams jackpotData in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
        {
          switch (jackpotData.jackpotType)
          {
          case eJackpotType.BRONZE:
            if (jackpotTickCounter[0] > machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds)
            {
              player.setBronzeProgressiveJackpot(machineSettings.MACHINE_TAG, player.getBronzeJackpot(machineSettings.MACHINE_TAG) + jackpotData.jackpotRisePerTick);
              machineGUI.setProgressiveJackpotAmount(jackpotData.jackpotType, player.getBronzeJackpot(machineSettings.MACHINE_TAG) * mutiplier);
              jackpotTickCounter[0] -= machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds;
            }
            break;
          case eJackpotType.SILVER:
            if (jackpotTickCounter[1] > machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 2f)
            {
              player.setSilverProgressiveJackpot(machineSettings.MACHINE_TAG, player.getSilverJackpot(machineSettings.MACHINE_TAG) + (jackpotData.jackpotRisePerTick / 2));
              machineGUI.setProgressiveJackpotAmount(jackpotData.jackpotType, player.getSilverJackpot(machineSettings.MACHINE_TAG) * mutiplier);
              jackpotTickCounter[1] -= machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 2f;
            }
            break;
          case eJackpotType.GOLD:
            if (jackpotTickCounter[2] > machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 4f)
            {
              player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG, player.getGoldJackpot(machineSettings.MACHINE_TAG) + (jackpotData.jackpotRisePerTick / 4));
              machineGUI.setProgressiveJackpotAmount(jackpotData.jackpotType, player.getGoldJackpot(machineSettings.MACHINE_TAG) * mutiplier);
              jackpotTickCounter[2] -= machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 4f;
            }
            break;
          default:
            break;
          }
        }
      }
      else if (jackpotComponent != null)
      {
        jackpotTickCounter[0] += Time.deltaTime;
        // The component decides when an interval has passed. The counter then drops by the
        // quick-hit interval, keeping the leftover time.
        bool shouldReset = jackpotComponent.updateOnTick(jackpotTickCounter[0]);
        if (shouldReset)
        {
          jackpotTickCounter[0] -= machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.jackpotRiseIntervalSeconds;
        }
      }
    }

    /// <summary>
    /// Tells the spin service about pause and resume. On resume the dynamic offer is polled again
    /// if it isn't ready.
    /// </summary>
    void OnApplicationPause(bool isApplicationPaused)
    {
      if (spinService != null)
      {
        spinService.onApplicationPause(isApplicationPaused);
      }

      if (!isApplicationPaused)
      {
        if (dynamicNoMoreCoins != null)
        {
          if (!dynamicNoMoreCoins.isReadyToDisplay)
          {
            dynamicNoMoreCoins.pollServer(player);
          }
        }
        else
        {
          LogManager.sharedManager.LogError("Tried to poll null dynamic no more coins!");
        }
      }

    }


    /// <summary>
    /// Removes the handlers added in Start, so long-lived singletons stop calling into a disabled
    /// machine. The ad manager and rating prompt are touched only if they still exist.
    /// </summary>
    void OnDisable()
    {

      AppEnvironment.instance.onCollectChange -= collectChange;
      AppEnvironment.instance.onCoinStoreCollectChange -= onCoinStoreCollectChange;
      if (!AdManager.wasDestroyed)
      {
        AdManager.instance.onShowNetworkInterstital -= onShowInterstital;
        AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
        AdManager.instance.onShowPromotion -= onShowPromotion;
      }
      AppEnvironment.instance.onSpecialGift -= onSpecialGift;
      AppEnvironment.instance.onSyncedFromServer -= OnSyncFromServer;

      if (!UniRate.wasDestroyed)
      {
        UniRate.Instance.OnPromptedForRating -= ShowRateWindow;
      }
      ResourceManager.sharedManager.onLanguageChange -= onLanguageChange;
      machineView.onDisplayResult -= onSpinResultDisplay;
      machineView.onWin -= onWin;
      machineView.onSpinEnd -= spinEnded;
      machineView.onSpinStart -= spinStarted;
      machineView.onNextSpinRequest -= onNextSpinRequest;
      machineView.onStopSpinAvailable -= onStopSpinAvailableToPerform;
      machineView.onSpinAnimationEnd -= spinAnimationEnded;
      machineView.onPauseSpot -= onPauseSpot;
      machineGUI.onBetDownPressed -= betDownPressed;
      machineGUI.onBetUpPressed -= betUpPressed;
      machineGUI.onMaxBetPressed -= maxBetPressed;
      machineGUI.onSpinPressed -= spinPressed;
      machineGUI.onSpinSpeedChanged -= onSpinspeedChanged;
      machineGUI.onCollectPressed -= collectPressed;
      machineGUI.onMoreGamesPressed -= moreGamesPressed;
      machineGUI.onOpenStorePressed -= pressCoinStore;
      machineGUI.onSettingsPressed -= openSettings;
      machineGUI.onAutoSpin -= onAutoSpin;
      machineGUI.onAutoSpinStopped -= StopAutoSpin;
      machineGUI.onMoreCoinsPressed -= openFreeCoinsPromotionScreen;

      if (GameConfig.data.HAS_INBOX_SERVICE)
      {
        inboxService.onBalanceAdd -= InboxService_onBalanceAdd;
        inboxService.onMessageCountChange -= InboxService_onMessageCountChange;
        inboxService.OnOpenStore -= InboxService_OnOpenStore;
        inboxService.onSendGift -= InboxService_OnSendGift;
        inboxService.onFreeSpinsGiftAdd -= InboxService_onFreeSpinsGiftAdd;
      }

      MinimizedScreenManager.SharedManager.OnMachineDisable();
    }
  }
}
