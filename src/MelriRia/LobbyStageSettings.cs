using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
/// <summary>
/// Lobby preload settings. The prefab and sound lists are rebuilt on every read from the inspector
/// flags.
/// </summary>
public class LobbyStageSettings : AbstractStageSetting
{
	public bool		includeMachinePrefabs = true;
	public string	lobbyTag;
	public bool		hasStageLoader = false;
	public bool		usesCustomScreens = false;
	public bool		hasFacebookConnect = false;
	public bool		hasSpecialLobbySettingsScreen = false;
	public bool		hasWhatsNewScreen = false;
	public bool     hasDailyBonus = false;
	public bool		loadsBannersFromServer;
	public bool		hasRace;
	public bool		hasMachinePreviewScreen;
	public List<string>	excludedPreviewScreenStages;

    /// <summary>
    /// These are not initialised here, so they stay null unless set in the inspector.
    /// </summary>
    public List<string> _extraPrefabs;
    public List<string> _extraSounds;
    public List<string> _requiredScenes;

	public bool		hasBonusCollectIndication;

	private List<string> _requiredSounds;
	private List<string> _requiredTextAssets = new List<string>();

    public override List<string> requiredPrefabs
	{
		get 
		{
			// The base list is always loaded. Machines opened from the lobby may rely on the
			// entries below already being present.
			List<string> prefabs = new List<string>{
				"Alert", // required upon opening the lobby
				"HorizontalOffersCoinStoreScreen",  // Store Screen
				"OneClickCoinStoreScreen",          // Store Screen
				"ContactUs",
				"Dialog",
				"LoadingScreen",
				"MoreGamesScreen",	// a machine might need this
				"SalePromoScreen",	// a machine might need this
				"InterstitialScreen",	// a machine might need this
				"IconSlider",	// a machine might need this
				"SinglePackScreen",	// a machine might need this
				"EmailPromotionScreen",	// a machine might need this
				"FPSCounter",
				"SpecialGiftScreen",	// a machine might need this
				"FBConnectionPromotionScreen", //incase a machine needs it
				"CombinedStore", //incase a machine needs it
				"URLPromotionScreen",	// a machine might need this
				"InformationPromotionScreen",	// a machine might need this
				"InboxPromotionScreen",	// a machine might need this
				MachinePromoData.SCREEN_PREFAB_NAME,	// a machine might need this
				VideoPromoData.SCREEN_PREFAB_NAME	// a machine might need this
			};

			// Machine-only screens are left out when the lobby does not host machines itself.
			if (includeMachinePrefabs)
			{
				prefabs.Add("WinScatterScreen");
				prefabs.Add("WinBonusScreen");
				prefabs.Add("StickyWildEffect");
			}

			if(usesCustomScreens == false)
			{
				prefabs.Add("RateWindow");

				if (includeMachinePrefabs)
				{
					prefabs.Add("WinBigScreen");
					prefabs.Add("LevelUpScreen");
					prefabs.Add("JackpotWinScreen");
				}
			}
				
			// With usesCustomScreens false, "RateWindow" is added here a second time, so it
			// appears twice in the list.
			if(usesCustomScreens == false)
			{
				prefabs.Add("RateWindow");
			}

			if(hasStageLoader == true)
			{
				prefabs.Add("StageLoader");
			}

			if(hasFacebookConnect == true)
			{
				prefabs.Add("FacebookConnectRewardScreen");
			}
			

			// Exactly one settings screen is always added, either the lobby-specific one or the
			// generic one.
			if(hasSpecialLobbySettingsScreen == true)
			{
				prefabs.Add("LobbySettingsScreen");
			}
			else
			{
				prefabs.Add("SettingsScreen");
			}
			
			if(hasWhatsNewScreen == true)
			{
				prefabs.Add("WhatsNewScreen");
			}
			
			if(hasDailyBonus == true)
			{
				prefabs.Add("DailyBonusScreen");
			}

			if(hasRace == true)
			{
				prefabs.Add("RaceManager");
				prefabs.Add("RaceLeaderboard");
				prefabs.Add("ActiveCompetitionIndication");
			}

			if(hasBonusCollectIndication == true)
			{
				prefabs.Add("BonusCollectIndication");
			}

				
			if(hasMachinePreviewScreen == true)
			{
				prefabs.Add("PreviewScreen");
			}

			//if the lobby has a ITabProvider on it we can grab the prefabs from there
			ITabProvider tabProvider = (ITabProvider)GetComponent(typeof(ITabProvider));
			
			// Every machine in the "all" tab is added to the preload list, when such a tab
			// provider is on this object.
			if (tabProvider != null)
			{
				prefabs.AddRange(tabProvider.getMachinesListForTab(eTabType.ALL));
			}
		
			return prefabs;
		}

	}

	public override List<string> requiredSounds
	{
		get 
		{
			// The list is replaced on each read, so a list returned earlier does not see later
			// flag changes.
			_requiredSounds = new List<string>{
				"collect_sound"
			};

			if (includeMachinePrefabs)
			{
				_requiredSounds.Add("win_sound_1");
				_requiredSounds.Add("win_sound_2");
				_requiredSounds.Add("win_sound_3");
				_requiredSounds.Add("levelup_sound");
				// This adds "collect_sound" again, so it appears twice whenever machine prefabs
				// are included.
				_requiredSounds.Add("collect_sound");
				_requiredSounds.Add("auto_spin_sound");
				
				_requiredSounds.Add("fireBallWoosh");
				_requiredSounds.Add("reelStopSound1");
				_requiredSounds.Add("reelStopSound2");
				_requiredSounds.Add("reelStopSound3");

				_requiredSounds.Add("cascade_hit");
				_requiredSounds.Add("collapse_sound");

				_requiredSounds.Add("bigwin_sound");
				_requiredSounds.Add("scatterwin_sound");
				_requiredSounds.Add("bonuswin_sound");
				_requiredSounds.Add("jackpot_win_sound");
			}

			return _requiredSounds;
		}
	}

	public override List<string> requiredTextAssets
	{
		get { return _requiredTextAssets; }
	}

	public override List<string> extraPrefabs
	{
				get { return _extraPrefabs; }
	}

	public override List<string> extraSounds
	{
		get { return _extraSounds; }
	}

	public override List<string> requiredScenes
	{
				get { return _requiredScenes; }
	}
}
}
