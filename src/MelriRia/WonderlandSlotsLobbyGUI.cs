/*
 * Implements the lobby screen's view: balance and level displays, the slot-machine buttons,
 * download indicators, coin-shooting animations and the video promotion button. Awake groups the
 * machine buttons by machineName, because several buttons can stand for one stage. Start restores
 * the scroll offset from a shared persistent object and connects clicks to forwarders that raise
 * the base class's events. The stage methods look buttons up by stage name and ignore unknown
 * names, while stageDownloadInfoDict tracks a download from onStageDownloadStarted until
 * onStageDownloadCompleted. OnDestroy stores the scroll offset back and detaches the click
 * handlers.
 */
using System;
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine;

namespace MelriRia
{
  public class WonderlandSlotsLobbyGUI : AbstractLobbyGUI
  {
    public tk2dUIItem coinsStoreButton;
    public tk2dUIItem premiumCoinsStoreButton;
    
    public GameObject balanceTextObject;
    private ITextComponent balanceText;
    private MelriRia.GUI.GUIBalanceComponent guiBalanceComponent;

    public GameObject premiumBalanceTextObject;
    private ITextComponent premiumBalanceText;
    private MelriRia.GUI.GUIBalanceComponent guiPremiumBalanceComponent;

    public tk2dUIProgressBar levelProgress;

    public GameObject levelLabelObject;
    private ITextComponent levelLabel;

    private ITextComponent levelProgressLabel;
    private MelriRia.GUI.GUILevelComponent guiLevelComponent;

    public WonderlandSlotsCollectButton collectButton;

    public tk2dUIItem settingsButton;
    public tk2dUIItem moreGamesButton;
    public GameObject m_LobbyMachineButtonsHost;

    [SerializeField]
    private GameObject m_LobbyMachineButtonsRow1Host;
    [SerializeField]
    private GameObject m_LobbyMachineButtonsRow2Host;
    private WonderlandSlotsMachineButton[] machineButtons;
    /// <summary>
    /// Maps each stage name to every button showing that stage. Buttons with an empty name are left
    /// out and disabled in Awake.
    /// </summary>
    private Dictionary<string, List<WonderlandSlotsMachineButton>> machineButtonsDictionary = new Dictionary<string, List<WonderlandSlotsMachineButton>>();
  
    public WonderlandFBGuiComponent m_FacecookConnectComponent;

    public GameObject downloadIndicationPrefab;
    /// <summary>
    /// Holds an entry only while a stage downloads: it is added in onStageDownloadStarted and
    /// removed in onStageDownloadCompleted. setStageLockState reads it to skip indicators during a
    /// download.
    /// </summary>
    private Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();


    [SerializeField]
    private string m_FreeCoinsEnabledSpriteName = "free-coins_btn";

    [SerializeField]
    private string m_FreeCoinsDisabledSpriteName = "free-coins_btn_dis";

    [SerializeField]
    private tk2dUIItem m_VideoPromotionBtn;

    [SerializeField]
    private tk2dSprite m_VideoPromotionSprite;

    [SerializeField]
    private GameObject m_MachineButtonsContainer;

    /// <summary>
    /// WonderlandSlotsLobby assigns this when a video is offered. A click with nothing assigned is
    /// ignored.
    /// </summary>
    public System.Action OnVideoAdBtnClicked;

    /// <summary>
    /// Keeps the machine list's scroll offset for the next lobby instance. Start finds it by
    /// GameObject name.
    /// </summary>
    private CleopatraSlotsLobbyPersistentData m_PersistentData;

    void Awake()
    {
      balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
      levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
      premiumBalanceText = (ITextComponent)premiumBalanceTextObject.GetComponent(typeof(ITextComponent));

      guiBalanceComponent = MelriRia.GUI.GUIBalanceComponent.Create(balanceText, this.gameObject);
      guiLevelComponent = new MelriRia.GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
      guiPremiumBalanceComponent = MelriRia.GUI.GUIBalanceComponent.Create(premiumBalanceText, this.gameObject);

      machineButtons = m_LobbyMachineButtonsHost.GetComponentsInChildren<WonderlandSlotsMachineButton>();

      // Buttons that share a name end up in one list, so every stage call updates all of them.
      // Empty-named buttons never get a press handler, because Start and SetUIStatus walk only the
      // dictionary.
      foreach(var machineButton in machineButtons)
      { 
        string machineName = machineButton.machineName;
        if (machineName != string.Empty)
        {
          if(!machineButtonsDictionary.ContainsKey(machineName))
          {
            machineButtonsDictionary.Add(machineName, new List<WonderlandSlotsMachineButton>());
          }
          machineButtonsDictionary[machineName].Add(machineButton);
        }
        else
        {
          machineButton.setButtonStatus(isEnbaled: false);
        }
      }
      
      // Added here in Awake and removed in OnDestroy, together with the handlers Start adds.
      m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;
    }

    void Start()
    {
      // GameObject.Find returns only active objects. When none exists a new one is created, and
      // later lobbies reuse its stored offset.
      var persistentDataObject = GameObject.Find("CleopatraSlotsLobbyPersistentData");
      if (persistentDataObject == null)
      {
        m_PersistentData = new GameObject("CleopatraSlotsLobbyPersistentData").AddComponent<CleopatraSlotsLobbyPersistentData>();
      }
      else
      {
        m_PersistentData = persistentDataObject.GetComponent<CleopatraSlotsLobbyPersistentData>();
      }

      // Only the x offset is restored; y and z are set to 0.
      m_MachineButtonsContainer.transform.localPosition = new Vector3(m_PersistentData.scrollPos, 0, 0);

      coinsStoreButton.OnClick += onOpenStorePress;
      premiumCoinsStoreButton.OnClick += onPremiumStorePress;
      collectButton.OnCollectPress += onCollectPress;
      settingsButton.OnClick += onSettingsPress;
      moreGamesButton.OnClick += onMoreGamesPress;

      if (m_FacecookConnectComponent != null)
      {
        // The connect widget is optional. Without it, Facebook presses and state updates are
        // dropped.
        m_FacecookConnectComponent.Create(onFbConnectButtonPress);
      }

      foreach(var machineButtonList in machineButtonsDictionary.Values)
      {
        // Each closure captures its own machineButton, since foreach variables are per-iteration
        // in C# 5 and later. It ignores the name argument and reports the button's machineName.
        foreach(var machineButton in machineButtonList)
          machineButton.onMachinePress = (name) => onMachineButtonPress(machineButton);
      }
    }

    public void UpdateFacebookConnectState(bool connected, Player player)
    {
      if (m_FacecookConnectComponent != null)
      {
        m_FacecookConnectComponent.UpdateState(connected, player);
      }
    }

    public override void SetActiveFacebookConnectIncenative(bool isActive) { }
  
    #region Actions O Nelegates
    /// <summary>
    /// Forwards to the base OnFacebookPress, which WonderlandSlotsLobby.Create subscribes to. The
    /// other forwarders work the same way for their base events.
    /// </summary>
    private void onFbConnectButtonPress()
    {
      OnFacebookPress();
    }

    private void onCollectPress()
    {
      OnCollectPress();
    }
    
    private void onSettingsPress()
    {
      OnSettingsPress();
    }

    private void onMoreGamesPress()
    {
      OnMoreGamesPress();
    }
    #endregion


    #region Setters
    /// <summary>
    /// Matches each button to the requirement whose stageName equals its machineName. Buttons with
    /// no match keep their previous state.
    /// </summary>
    public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
    {
      foreach (WonderlandSlotsMachineButton machineButton in machineButtons)
      {
        string stageName = machineButton.machineName;
        StageRequirements requirementsForStage = listOfRequirements.Find((StageRequirements requirements)=>{return requirements.stageName == stageName;});
        if (requirementsForStage != null)
        {
          string lockedString = getLockedString(requirementsForStage.requiredLevel, requirementsForStage.requiredBalance);
          machineButton.RequirementsForStage = requirementsForStage;
          machineButton.init(lockedString);
        }
      }
    }

    public override void setStagesButtonEnabledStatus(bool isEnabled)
    {
      foreach(WonderlandSlotsMachineButton machineButton in machineButtons)
      {
        machineButton.setButtonStatus(isEnabled);
      }
    }

    public override void setLevelProgress(int level, long progress)
    {
      guiLevelComponent.setScore(progress, level);
    }

    public override void setLevel(int level)
    {
      guiLevelComponent.setLevel(level);
    }

    /// <summary>
    /// Unknown stage names are ignored. A download indicator is considered only when no download is
    /// tracked for the stage, and setDownloadIndicationForButton applies further checks.
    /// </summary>
    public override void setStageLockState(string stageName, bool isLocked)
    {
      if(machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach(var machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.updateLockState(isLocked);
          if (!stageDownloadInfoDict.ContainsKey(machineButton.machineName))
          {
            setDownloadIndicationForButton(machineButton);
          }
        }
      }
    }

    public override void setCollectState(bool canCollect, string collectTimeString)
    {
      collectButton.Display(canCollect, collectTimeString);
    }

    public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) { }
    public override void disableCoinStoreCollectIndication() { }

    public override void setBalance(long balance)
    {
      // The one-argument overloads, here and for premium, animate over 1 second.
      guiBalanceComponent.setBalance(balance, 1);
    }

    public override void setBalanceImmediate(long balance)
    {
      guiBalanceComponent.setImmediate(balance);
    }

    public override void setBalance(long balance, float duration)
    {
      guiBalanceComponent.setBalance(balance, duration);
    }

    public override void setPremiumBalance(long balance)
    {
      guiPremiumBalanceComponent.setBalance(balance, 1);
    }

    public override void setPremiumBalanceImmediate(long balance)
    {
      guiPremiumBalanceComponent.setImmediate(balance);
    }

    public override void setPremiumBalance(long balance, float duration)
    {
      guiPremiumBalanceComponent.setBalance(balance, duration);
    }

    /// <summary>
    /// Plays 30 coins one after another from the collect button to the balance text. With duration
    /// 1, each coin flies for 1/30 ≈ 0.033 s and the chain waits 0.2 × (0.9/30) = 0.006 s between
    /// coins. The whole run therefore lasts about 30 × 0.039 ≈ 1.2 s. Nothing plays if the prefab
    /// fails to load.
    /// </summary>
    public override void shootCoinsAnimation()
    {
      GameObject prefabToUse = ResourceManager.sharedManager.LoadPrefab(@"coinToShoot", this.LobbyTag);
      if(prefabToUse != null)
      {
        int numberOfCoins = 30;

        float duration = 1f;
        float coinsShootingDuration1 = 0.9f*duration;
        float coinsShootingDuration2 = duration/numberOfCoins;
        float delayBetweenCoins = 0.2f*(coinsShootingDuration1/numberOfCoins);

        var coinsShootingChain = new GoTweenChain();
        Vector3 balanceTextPosition = balanceText.transform.position;

        for (int count = 0; count < numberOfCoins; count++)
        {   
          GoTween tween = getShootingCoinTween(collectButton.shootCoinsStartPos.position, balanceTextPosition, coinsShootingDuration2, prefabToUse);
          coinsShootingChain.append(tween);
          coinsShootingChain.appendDelay(delayBetweenCoins);
        }

        coinsShootingChain.play();
      }
    }

    /// <summary>
    /// The start point moves 1 unit toward negative z and the target takes the same z, so coins
    /// travel in one plane. The premium label is the target, and the call is skipped if none was
    /// found.
    /// </summary>
    public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
    {
      if (premiumBalanceText != null)
      {
        Vector3 fromPosition = shootingSourcePosition - new Vector3(0, 0, 1);
        Vector3 toPosition = new Vector3(premiumBalanceText.transform.position.x, premiumBalanceText.transform.position.y, fromPosition.z);
        Tools.ShootPremiumCoinsAt(fromPosition, toPosition, 1, 7, this);
      }
    }

    public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
    {
      Vector3 fromPosition = shootingSourcePosition - new Vector3(0, 0, 1);
      Vector3 toPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, fromPosition.z);
      Tools.ShootCoinsAt(fromPosition, toPosition, 1, 7, this);
    }

    /// <summary>
    /// The coin starts inactive at fromPosition and is activated by the begin handler, so coins
    /// queued later in a chain stay invisible until their turn. On completion it plays the hit
    /// sound and is destroyed.
    /// </summary>
    private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
    {
      GameObject coin = GameObject.Instantiate(prefab) as GameObject;
          
      coin.SetActive(false);
      coin.transform.position = fromPosition;

      GoTween tween = coin.transform.positionTo(duration, toPosition);
      tween.setOnBeginHandler((t)=>{coin.SetActive(true);});
      tween.setOnCompleteHandler((t)=>
      {
        SoundManager.sharedManager().playEffectAndBlockForInterval(@"Sounds/coin_hit_balance_tune", this.LobbyTag, 0.25f);
        GameObject.DestroyImmediate(coin.gameObject);
        
      });

      return tween;
    }
    #endregion //Setters

    #region StageDownload
    /// <summary>
    /// Progress is stored only for a tracked download and is passed to every button of the stage.
    /// Unknown names skip the matching step.
    /// </summary>
    public override void setStageDownloadProgress(string stageName, float progress)
    {
      if (stageDownloadInfoDict.ContainsKey(stageName))
      {
        stageDownloadInfoDict[stageName].downloadProgress = progress;
      }
      if(machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach(var machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.setStageDownloadProgress(progress);
        }
      }
    }

    /// <summary>
    /// Tracking is cleared first, so setStageLockState can place an indicator again. On failure the
    /// buttons are told only after the popup closes; on success they are told at once.
    /// </summary>
    public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
    {
      if (stageDownloadInfoDict.ContainsKey(stageName))
      {
        stageDownloadInfoDict.Remove(stageName);
      }

      if(!downloadSucceeded)
      {
        ShowDownloadFailedPopup(()=>
        {
          if(machineButtonsDictionary.ContainsKey(stageName))
          {
            foreach(var machineButton in machineButtonsDictionary[stageName])
            {
              machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
            }
          }
        }
        );
      }
      else
      {
        if(machineButtonsDictionary.ContainsKey(stageName))
        {
          foreach(var machineButton in machineButtonsDictionary[stageName])
          {
            machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
          }
        }
      }
    }

    /// <summary>
    /// Only failure is handled here: SetUIStatus re-enables the UI and the popup is shown with no
    /// close action.
    /// </summary>
    public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
    {
      if(!downloadSucceeded)
      {
        SetUIStatus(true);
        ShowDownloadFailedPopup(null);
      }
    }

    /// <summary>
    /// The popup is parented to this GUI and moved 10 units toward negative z. onClose may be null,
    /// and is then skipped when the popup closes.
    /// </summary>
    private void ShowDownloadFailedPopup(System.Action onClose)
    {
      GameObject prefab = ResourceManager.sharedManager.LoadPrefab("DownloadFailedPopup", this.LobbyTag);
      GameObject popup = GameObject.Instantiate(prefab) as GameObject;
      popup.transform.parent = this.transform;

      Vector3 transform = popup.transform.position;
      transform.z -= 10f;
      popup.transform.position = transform;
      IDownloadFailedPopup downloadFailPopup = (IDownloadFailedPopup)popup.GetComponent(typeof(IDownloadFailedPopup));
      downloadFailPopup.Show(()=>
      {
        if(onClose != null)
        {
          onClose();
        }
      });
    }
    /// <summary>
    /// There is no animation: onComplete runs synchronously, so the caller continues at once.
    /// </summary>
    public override void runStageLaunchAnimationSequence(string stageName, System.Action onComplete) 
    {
      onComplete();
      return;
    }

    public override void runStageLockedAnimationSequence(string stageName, System.Action onComplete) { }

    /// <summary>
    /// Dictionary.Add throws if the stage is already tracked. Each start must therefore be ended by
    /// onStageDownloadCompleted before the same stage starts again.
    /// </summary>
    public override void onStageDownloadStarted(string stageName)
    {
      StageDownloadInformation downloadInfo = new StageDownloadInformation();
      downloadInfo.downloadProgress = 0;
      downloadInfo.isDownloading = true;
      stageDownloadInfoDict.Add(stageName, downloadInfo);

      if(machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach(var machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.onStageDownloadStarted();
        }
      }
    }
    #endregion

    /// <summary>
    /// Toggles the store, settings and more-games buttons and every named machine button. The
    /// collect and video buttons are not touched.
    /// </summary>
    public override void SetUIStatus(bool enabled)
    {
      coinsStoreButton.enabled = enabled;
      premiumCoinsStoreButton.enabled = enabled;

      settingsButton.enabled = enabled;
      moreGamesButton.enabled = enabled;

      foreach(var machineButtonList in machineButtonsDictionary.Values)
      {
        foreach(var machineButton in machineButtonList)
          machineButton.setButtonStatus(enabled);
      }
    }

    public override void setStageDownloadStatus(string stageName, bool isDownloading)
    {
      if(machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach(var machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.setStageDownloadStatus(isDownloading);
        }
      }
    }

    /// <summary>
    /// Scans the whole button array, not the dictionary, and returns true at the first button whose
    /// machineName equals stageName.
    /// </summary>
    public override bool ShouldEnterStageAfterDownload(string stageName)
    {
      for(int i=0; i<machineButtons.Length; ++i)
      {
        if (machineButtons[i].machineName == stageName)
        {
          return true;
        }
      }

      return false;
    }
  
    #region Slot Machines
    private void onMachineButtonPress(WonderlandSlotsMachineButton machineButton)
    {
      OnMachinePress(machineButton.machineName);
    }
    #endregion

    #region Actions O Delegates
    private void onOpenStorePress()
    {
      OnOpenStore();
    }
    
    private void onPremiumStorePress()
    {
      OnOpenPremiumStore();
    }
    #endregion

    /// <summary>
    /// Builds the lock text from whichever requirements are positive. Level 10 with balance 5000
    /// gives the formatted level, " AND ", then the formatted balance; with both at 0 the text is
    /// empty.
    /// </summary>
    protected override string getLockedString(int requiredLevel, long requiredBalance)
    {
      string levelString = string.Empty;
      string coinsString = string.Empty;
      string seperator = string.Empty;

      if(requiredLevel > 0)
      {
        levelString = Tools.getNumericFormatString(requiredLevel);
      }

      if(requiredBalance > 0)
      {
        coinsString = Tools.getNumericFormatString(requiredBalance);
      }

      if(requiredLevel > 0 && requiredBalance > 0)
      {
        seperator = " AND ";
      }

      return string.Format("{0}{1}{2}", levelString, seperator, coinsString);
    }

    /// <summary>
    /// Adds an indicator only when the stage has a configured requirement, the button has none yet,
    /// AssetBundleManager says a download is needed, and the button is neither locked nor
    /// downloading.
    /// </summary>
    private void setDownloadIndicationForButton(WonderlandSlotsMachineButton machineButton)
    {
      string machineName = machineButton.machineName;
      StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x=>x.stageName.Equals(machineName));
      if(requirements != null && 
          machineButton.downloadIndication == null && 
          AssetBundleManager.instance.needToDownloadStage(requirements) && 
          !machineButton.isMachineLocked() &&
          !machineButton.isDownloading)
      {
        GameObject downloadIndication = GameObject.Instantiate(downloadIndicationPrefab) as GameObject;
        // Placed 7 units above the button and 1.1 toward negative z, then parented so it moves
        // with the button. Storing it on the button prevents a second indicator.
        downloadIndication.transform.position = machineButton.transform.position + new Vector3(0, 7, -1.1f);
        downloadIndication.transform.parent = machineButton.transform;
        machineButton.downloadIndication = downloadIndication;
      }
    }

    public void showVideoPromotion()
    {
      m_VideoPromotionBtn.enabled = true;
      m_VideoPromotionSprite.SetSprite(m_FreeCoinsEnabledSpriteName);
    }

    /// <summary>
    /// Hiding leaves the button on screen: it disables the tk2dUIItem and switches to the disabled
    /// sprite.
    /// </summary>
    public void hideVideoPromotion()
    {
      m_VideoPromotionBtn.enabled = false;
      m_VideoPromotionSprite.SetSprite(m_FreeCoinsDisabledSpriteName);
    }

    private void onVideoAdBtnClicked()
    {
      if(OnVideoAdBtnClicked != null)
      {
        OnVideoAdBtnClicked();
      }
    }

    public Vector3 getVideoButtonPosition()
    {
      return m_VideoPromotionBtn.gameObject.transform.position;
    }

    /// <summary>
    /// Saves the scroll x offset for the next lobby instance before unsubscribing.
    /// </summary>
    private void OnDestroy()
    {
      if (m_PersistentData != null)
      {
        m_PersistentData.scrollPos = m_MachineButtonsContainer.transform.localPosition.x;
      }

      coinsStoreButton.OnClick -= onOpenStorePress;
      premiumCoinsStoreButton.OnClick -= onPremiumStorePress;
      collectButton.OnCollectPress -= onCollectPress;
      settingsButton.OnClick -= onSettingsPress;
      moreGamesButton.OnClick -= onMoreGamesPress;
      m_VideoPromotionBtn.OnClick -= onVideoAdBtnClicked;
    }
  }
}
