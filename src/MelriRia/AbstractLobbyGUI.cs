/*
 * Base lobby screen component. It exposes public Action fields for lobby buttons and virtual
 * handlers that lobby and stage command code calls. Many handlers throw NotImplementedException,
 * so a subclass must override every one it expects to receive. Others are empty no-ops, and a few
 * have working defaults: a purchase message that closes at once, a stage configuration lookup in
 * GameConfig.data, entering a stage right after download, and a warning log for the Facebook
 * incentive. getLockedString builds the caption shown for a locked stage.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MelriRia;
using MelriRia.GUI;

namespace MelriRia
{
public abstract class AbstractLobbyGUI : MonoBehaviour, ILobbyGUI
{
	/// <summary>
	/// Public delegate fields that start null and stay null until something assigns them, so code
	/// that fires them needs a null check.
	/// </summary>
	public Action<string> OnMachinePress;
	public Action<string> OnMachineFavoritePress;
	public Action OnOpenStore;
	public Action OnOpenPremiumStore;
	public Action OnCollectPress;		
	public Action OnSettingsPress;
	public Action OnContactUsPress;
	public Action OnMoreGamesPress;
	public Action OnFacebookPress;
	public Action<string> OnChapterReplace;
	public Action OnCompetitionInfoPress;
	public Action OnFanPageClick;

	
	#region ILobbyGUI implementation
	public virtual void showBonusCollectIndiciation(string requestTag)
	{
	}
	
	public virtual void destroyBonusCollectIndiciation()
	{
	}
	#endregion

	#region LobbyCommandReceptionHandler implementation
	/// <summary>
	/// These throwing defaults fail at run time if a subclass receives the call without overriding
	/// it.
	/// </summary>
	public virtual void setLevelProgress (int level, long progress)
	{
		throw new System.NotImplementedException ();
	}
	public virtual void setLevel (int level)
	{
		throw new System.NotImplementedException ();
	}
	
	public virtual void setCollectState (bool canCollect, string collectTimeString)
	{
		throw new System.NotImplementedException ();
	}

	public virtual void setCoinStoreCollectState (bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
	{
		throw new System.NotImplementedException ();
	}

    public virtual void disableCoinStoreCollectIndication()
    {
        throw new System.NotImplementedException();
    }

    public virtual void setBalance (long balance)
	{
		throw new System.NotImplementedException ();
	}
	public virtual void setBalanceImmediate (long balance)
	{
		throw new System.NotImplementedException ();
    }
    public virtual void setBalance (long balance, float duration)
	{
	 	throw new System.NotImplementedException ();
    }
    /// <summary>
    /// The premium balance setters are silent no-ops by default, unlike the regular balance setters
    /// above, which throw.
    /// </summary>
    public virtual void setPremiumBalance(long balance)
    {

    }

    public virtual void setPremiumBalanceImmediate(long balance)
    {

    }

    public virtual void setPremiumBalance(long balance, float duration)
    {

    }
    public virtual void shootCoinsAnimation()
	{
		throw new System.NotImplementedException ();
	}
	public virtual void shootCoinsAnimationFromPosition (Vector3 shootingSourcePosition)
	{
		throw new System.NotImplementedException ();
	}

	public virtual void shootPremiumCoinsAnimationFromPosition (Vector3 shootingSourcePosition)
	{
		throw new System.NotImplementedException ();
	}

	/// <summary>
	/// The default shows nothing and calls onClose at once, so a flow waiting on the close callback
	/// still continues; a null onClose is skipped.
	/// </summary>
	public virtual void displayPurchaseSuccessfulMessage(long amount, Action onClose)
	{
		if(onClose != null)
		{
			onClose();
		}
	}

	#endregion
	#region StagesCommandReceptionHandler implementation
	public virtual void setStageOpenTriggerType (StageOpenTriggerType openTriggerType)
	{
	}
	
	public virtual void setStageLockState (string stageName, bool isLocked)
	{
		throw new System.NotImplementedException ();
	}
	
	#region AssetBundleConfigurationReceptionHandler implementation
	/// <summary>
	/// The default looks up the stage's bundle settings in the global GameConfig.data by stage
	/// name.
	/// </summary>
	public virtual AssetBundleConfiguration getStageConfiguration (string stageName)
	{
		return GameConfig.data.getStageConfiguration(stageName);
	}
	#endregion

	public virtual void setStagesRequirements(List<StageRequirements> listOfRequirements)
	{
		throw new System.NotImplementedException ();
	}
	
	public virtual void setStageDownloadProgress (string stageName, float progress)
	{
		throw new System.NotImplementedException ();
	}
	
	public virtual void onStageDownloadStarted (string stageName)
	{
		throw new System.NotImplementedException ();
	}
	
	public virtual void onStageDownloadCompleted (string stageName, bool downloadSucceeded, string resultString)
	{
		throw new System.NotImplementedException ();
	}
	
	public virtual void runStageLaunchAnimationSequence (string stageName, Action onComplete)
	{
		throw new System.NotImplementedException ();
	}
	
	public virtual void runStageLockedAnimationSequence (string stageName, Action onComplete)
	{
		throw new System.NotImplementedException ();
	}

    public virtual void SetUIStatus(bool enabled)
    {
        throw new System.NotImplementedException();
    }

    public virtual void setStageDownloadStatus (string stageName, bool isDownloading)
	{
		throw new System.NotImplementedException ();
	}

	/// <summary>
	/// Only logs a warning instead of throwing, so calling it on a subclass without an override
	/// does not break the lobby.
	/// </summary>
	public virtual void SetActiveFacebookConnectIncenative(bool isActive)
	{
		LogManager.sharedManager.LogWarnning("LobbyGUI does not implement SetActiveFacebookConnectIncenative");
	}

    #endregion
    
    /// <summary>
    /// Builds "&lt;level&gt;&lt;and&gt;&lt;balance&gt;\n&lt;required&gt;" and leaves out any part
    /// whose requirement is zero or negative. With 5 and 1000, the localized "LEVEL {0}" gives the
    /// level part, then " AND ", then "BALANCE 1000", then a newline and the localized "REQUIRED TO
    /// PLAY". With 5 and 0, the text is just the level part, a newline and the localized suffix.
    /// The balance part uses a fixed, unlocalized format and the raw number.
    /// </summary>
    protected virtual string getLockedString(int requiredLevel, long requiredBalance)
    {
        string levelString = string.Empty;
        string balanceString = string.Empty;
        string andString = string.Empty;
        string requiredStringLocalized = LocalizationManager.sharedManager.GetTextValue("REQUIRED TO PLAY");


        if (requiredLevel > 0)
		{
			levelString = string.Format(LocalizationManager.sharedManager.GetTextValue("LEVEL {0}"), requiredLevel);
		}

        if (requiredBalance > 0)
		{
			balanceString = String.Format("BALANCE {0}", requiredBalance);
		}

        // The joiner is added only when both parts are present, so a single requirement never gets
        // a dangling " AND ".
        if(requiredLevel > 0 && requiredBalance > 0)
		{
			andString = " AND ";
		}
		
        return string.Format("{0}{1}{2}\n{3}", levelString,andString,balanceString, requiredStringLocalized);
    }

    public virtual void setStagesButtonEnabledStatus(bool isEnabled)
	{
	}

    #region StagesCommandReceptionHandler implementation
	
    public eTabType CurrentTabType { get; set; }

    public virtual void runStageEnterAnimationSequence(Action onCompletion)
	{ 
	
	}

    public virtual void runStageExitAnimationSequence(Action onCompletion)
    {
        
    }

    /// <summary>
    /// By default a stage is entered as soon as its download finishes.
    /// </summary>
    public virtual bool ShouldEnterStageAfterDownload(string stage)
	{
        return true;
	}

	//Featured machine
	public virtual void setFeaturedMachineByName(string machineName, Action onComplete)
	{

	}

    //competition
    public virtual void setCompetitionMachinesByName(string[] machineName)
    {

    }

    public virtual void clearCompetitionIndications()
    {

    }

    public virtual void setCompetitionTimeLeft(string formattedTime)
    {

    }

    public string LobbyTag { get; set; }

    public virtual void setCompetitionNoConnectionState()
    {

    }

    public virtual void setCompetitionOverState()
    {

    }

	public virtual void setCompetitionActive(bool active)
	{

	}

	public virtual void SetGoldJackpotText(long goldJackpot)
	{

	}
	
	#endregion
	
	/// <summary>
	/// The default does nothing, so neither optional callback is ever invoked unless a subclass
	/// overrides this.
	/// </summary>
	public virtual void OnShowDailyBonus(string resourceRequestTag, Player player, Action<long> onFBConnectDone = null, Action<long> onDailyBonusWin = null)
	{
		
    }

    public virtual void initializeTabGui(ITabProvider tabProvider, RaceManager raceManger)
    {
        
    }

    public virtual void onTabFetchingRequestComplete()
    {
        
    }
}
}
