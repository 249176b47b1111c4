/*
 * Picks a display handler from the machine type and forwards each display event to it unchanged.
 * Separately, it builds the list of side-experience displayers a machine needs from its
 * configuration flags. initialize must run before any forwarding method, since the handler field
 * is set only there. The static builder checks the flags in a fixed order and gets each displayer
 * in one of three ways: a component lookup under the machine, a factory Create or Attach call, or
 * direct construction. The returned list follows the order of those checks. The nested data pack
 * carries the objects, player, bet and stage data the builders draw on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class SideExperienceDisplayersManager
	{
		/// <summary>
		/// Assigned only by initialize; every forwarding method below dereferences it.
		/// </summary>
		private ISideExperienceDisplayHandler displayHandler;

		public SideExperienceDisplayersManager()
		{
		}

		public void initialize(IMachineView view, MachineSettings settings, sideExperienceDisplayersDataPack dataPack)
		{
			// COMPOSITE machines get the composite handler; every other machine type gets the
			// plain handler, built with the same view, settings and data pack.
			if (settings.MACHINE_TYPE == MachineType.COMPOSITE)
			{
				displayHandler = new CompositeSideExperienceDisplayHandler(view, settings, dataPack);
			}
			else
			{
				displayHandler = new SideExperienceDisplayHandler(view, settings, dataPack);
			}
		}

		/// <summary>
		/// Returns a new list on every call and keeps no state. Branches that only look up a
		/// component add whatever the lookup returns, which is null when the machine lacks it;
		/// Enforce Reel State, Frenzy, Hot Road, Raccoon Hood and the collect bar check for a found
		/// component first.
		/// </summary>
		public static List<ISideExperienceDisplayer> setSideExperiences(MachineSettings machineSettings, sideExperienceDisplayersDataPack dataPack)
		{
			List<ISideExperienceDisplayer> res = new List<ISideExperienceDisplayer>();


		    if (machineSettings.data.sideExperiencesConfiguration.hasScatterToStickyWildSideExperience)
		    {
		        // This displayer is not created; it must already exist somewhere under the
		        // machine's hierarchy.
		        res.Add(dataPack.machine.GetComponentInChildren<ScatterToStickyWildSideExperienceDisplayer>());
		    }
            

		    if (machineSettings.data.sideExperiencesConfiguration.hasWildTunesSideExperience)
		    {
		        res.Add(dataPack.machine.GetComponentInChildren<WildTunesSideExperienceDisplayer>());
		    }

			// Night Of The Wolf
			if (machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience)
			{
				// Factory-created displayers receive the machine's GameObject and build or attach
				// what they need from there.
				res.Add(NightOfTheWolfSideExperienceDisplayer.Create(machineSettings, dataPack.machine.gameObject));
			}

			// Tesla Coil
			if (machineSettings.data.sideExperiencesConfiguration.hasTeslaCoilExperience)
			{
				res.Add(TeslaSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings, dataPack.bet));
			}

			// Tornado Slots
			if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience)
			{
				res.Add(TornadoSlotsSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}

			// Puzzle Side Experience
			if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
			{
				res.Add(PuzzleSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings.MACHINE_TAG));
			}

			// Wild Dragon Experience
			if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
			{
				// The background image is preferred, and dataPack.background is used when it is
				// missing; Unity's overloaded equality also treats a destroyed object as null.
				GameObject _bgImage = dataPack.machineGUI.backgroundImage;
				if (_bgImage == null)
				{
					_bgImage = dataPack.background;
				}

				res.Add(
					WildDragonSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings,
					                                         _bgImage, dataPack.machineGUI.symbolsCollection));
			}
            
			// Symbols In Fs Experience.
			if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience)
			{
				res.Add(SymbolsRewardFreeSpinsSideExperienceDisplayer.Attach(dataPack.machine.gameObject, machineSettings));
			}
			
			//Symbols To Wild
			if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience)
			{
				res.Add(SymbolsToWildSideExperienceDisplayer.Attach(dataPack.machine.gameObject, machineSettings));
			}
            
			// Genie Experience.
			if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
			{
				res.Add(GenieSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}
            
			// Expanded Wilds
			if (machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds)
			{
				res.Add(WildExpandedSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}
            // Jumping Wilds
            if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience)
            {
	            res.Add(JumpingWildsSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
            }
			//Wild Multiplier Side Experience
			if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
			{
				res.Add(WildMultiplierSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}
			//Match Any
			if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
			{
				res.Add(MatchAnySideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}
            // Symbol Side Bar
		    if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
		    {
		        // An existing collect bar component under the machine takes priority and is
		        // initialised with the settings. Only when none is found is a default side bar
		        // created, placed at the win text position.
		        AbstractSymbolCollectBarDisplayer symbolCollectBarDisplayer = dataPack.machine.GetComponentInChildren<AbstractSymbolCollectBarDisplayer>();
                if(symbolCollectBarDisplayer != null)
                {
		            res.Add(symbolCollectBarDisplayer.Init(machineSettings));
                }
		        else
		        {
		            res
		                .Add(SymbolSideBarSideExperienceDisplayer.Create(dataPack.machine.gameObject, 
		                    machineSettings.MACHINE_TAG, dataPack.machineGUI.getWinTextPosition()));
		        }
            }
			// Const Reel
			if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience)
			{
				res.Add(SelectConstReelByItemSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}

			// Coin Rain
			if(machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
			{
				// One of the few displayers that needs no GameObject, only the machine tag.
				res.Add(new CoinRainDisplayer(machineSettings.MACHINE_TAG));
			}


			// FS Const Reel Change
			if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
			{
				res.Add(FreeSpinsConstReelChangeDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}
            
			// Respins
			if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience)
			{
				res.Add(RespinSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}

			// Symbol Swapping Side Experience
			if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience)
			{
				res.Add(SymbolSwappingSideExperienceDisplayer.Create(dataPack.machine.gameObject, machineSettings));
			}
			
			// Sticky Symbols Side Experience
			if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
			{
				res.Add(StickySymbolsSideExperienceDisplayer.Create(dataPack.machine.gameObject,machineSettings));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience) {
				res.Add (WildPathSideExperienceDisplayer.Create (dataPack.machine.gameObject, machineSettings));
			}
			
			// Free Spins Number Generator
			if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience) {
				res.Add (FreeSpinNumberGeneratorDisplayer.Create (dataPack.machine.gameObject, machineSettings));
			}
			
			// On Reels Wild
			if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience) {
				res.Add (OnReelsWildDisplayer.Create (dataPack.machine.gameObject, machineSettings));
			}
			
			// 3D Reels Experience
			if (machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience) {
				res.Add (dataPack.machine.GetComponentInChildren<GoldenReelsDisplayer>());
			}

			// Additional Free Spins From Symbol
			if (machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol)
			{
				// Constructed directly instead of looked up, so it is always added when the flag
				// is on.
				AdditionalFreeSpinsFromSymbolDisplayer iAdditionalFreeSpinsFromSymbolDisplayer = new AdditionalFreeSpinsFromSymbolDisplayer(machineSettings.MACHINE_TAG, dataPack.machine.gameObject);
				res.Add(iAdditionalFreeSpinsFromSymbolDisplayer);
			}

			//Consecutive Wins
		    if (machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience)
		    {
		        int consecutiveWinsTarget = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.target;
                ConsecutiveWinsDisplayer displayer = new ConsecutiveWinsDisplayer(machineSettings, dataPack.machine.gameObject);
                res.Add(displayer);
		    }
		    

			// Tall Symbol Locks
			if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience)
			{
				res.Add(new TallSymbolLockSideExperienceDisplayer(machineSettings.MACHINE_TAG, dataPack.machine.gameObject));
			}
			
			// Scatter Summary Screen
			if (machineSettings.SCATTER_CONFIGURATION.hasScatterSummaryScreen)
			{
				// This check reads the scatter configuration, not the side-experience
				// configuration, so it is independent of the other flags.
				res.Add(new FreeSpinsSummaryDisplayer(machineSettings));
			}

			// Enforced Reel State
			if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience)
			{
				EnforceReelStateDisplayer iEnforceReelStateDisplayer = dataPack.machine.GetComponent<EnforceReelStateDisplayer>();
				// A Unity component converts to false when it is missing or destroyed, so Init and
				// Add happen only for a live component found on the machine object itself, not its
				// children.
				if (iEnforceReelStateDisplayer)
				{
					iEnforceReelStateDisplayer.Init(machineSettings);
					res.Add(iEnforceReelStateDisplayer);
				}
			}

			// Dragon Chili
			if (machineSettings.data.sideExperiencesConfiguration.hasDragonChiliSideExperience)
			{
				// Looked up on the machine object itself with GetComponent, unlike the children
				// lookups elsewhere.
				res.Add(dataPack.machine.GetComponent<DragonChiliDisplayer>());	
			}
            
			// Cluedo Side Experience
			if (machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience)
			{
				res.Add(new CluedoSideExperienceDisplayer(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration, machineSettings.MACHINE_TAG, dataPack.machine.gameObject, dataPack.machineGUI.spinButton));
			}
			
			//Reward From Symbol Side Experience
			if (machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience)
			{
				res.Add(new RewardFromSymbolSideExperienceDisplayer(machineSettings.MACHINE_TAG, dataPack.machine.gameObject));
			}
			
			// Second Strike
			if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience)
			{
				res.Add(SecondStrikeDisplayer.Create(dataPack.machine, machineSettings));
			}
            
			//Wild line win multiplier
			if (machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience)
			{
				res.Add(new WildLineWinMultiplierSideExperienceDisplayer());	
			}
	        
			// Reward Symbols On Trigger
			if (machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience)
			{
				res.Add(new RewardOnTriggerSideExperienceDisplayer(machineSettings, dataPack.machine.gameObject));
			}
			
			// Sak Express
			if (machineSettings.data.sideExperiencesConfiguration.hasRespinsLeftIndication)
			{
				res.Add(new RespinsLeftDisplayer(machineSettings.MACHINE_TAG, dataPack.machine.gameObject));
			}
			
			// Lucky Call
			if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience)
			{
				res.Add(new LuckyCallDisplay(dataPack.player, machineSettings.MACHINE_TAG));
			}
			
			// Thundercat
			if (machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience)
			{
				res.Add(new ThundercatSideExperienceDisplayer(machineSettings, dataPack.machine.gameObject));
			}

			//Bunny Hop Things
			if (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience)
			{
				GameObject _bgImage = dataPack.machineGUI.backgroundImage;
				if (_bgImage == null)
				{
					_bgImage = dataPack.background;
				}

				// The same background fallback as Wild Dragon, with the spin button's GameObject
				// also passed in.
				res.Add(new BunnyHopSideExperienceDisplayer(_bgImage, machineSettings.MACHINE_TAG, dataPack.machineGUI.spinButton.gameObject));
			}

		    if (machineSettings.data.sideExperiencesConfiguration.hasTimedChallengeExperience)
		    {
		        // The displayer must be found under the machine, because its fields are set next.
		        // The animator is located through the non-generic lookup by interface type and
		        // cast to ITimedChallengeAnimator.
		        TimedChallengeSideExperienceDisplayer timedChallengeDisplayer =  dataPack.machine.gameObject.GetComponentInChildren<TimedChallengeSideExperienceDisplayer>();
                timedChallengeDisplayer.challengeAnimator = (ITimedChallengeAnimator)dataPack.machine.gameObject.GetComponentInChildren(typeof(ITimedChallengeAnimator));
               
                timedChallengeDisplayer.setMachineSettings(machineSettings);
                res.Add(timedChallengeDisplayer);
		    }

            //DancingWild
            if(machineSettings.data.sideExperiencesConfiguration.useDancingWildSideExperience)
		    {
		        DancingWildSideExperienceDisplayer displayer = dataPack.machine.gameObject.GetComponentInChildren<DancingWildSideExperienceDisplayer>();
		        res.Add(displayer);
		    }
            
			// Frenzy
			if (machineSettings.data.sideExperiencesConfiguration.HasFrenzyExperience)
			{
				FrenzyProgressiveValuesSideExpDisplayer iFrenzyProgressiveValuesSideExpDisplayer = dataPack.machine.GetComponentInChildren<FrenzyProgressiveValuesSideExpDisplayer>();
				if (iFrenzyProgressiveValuesSideExpDisplayer != null)
				{
					iFrenzyProgressiveValuesSideExpDisplayer.Setup(machineSettings, dataPack.player, dataPack.currentBetIndex, dataPack.machineGUI, dataPack.isStopSpinEnabled);
					res.Add(iFrenzyProgressiveValuesSideExpDisplayer);
				}
			}
            
			// First Time Videos
			if (GameConfig.data.HAS_MACHINE_FIRST_TIME_EXPERIENCE && !dataPack.isPlayerPerformAnySpin) {
				string _firstStage = GameConfig.data.FIRST_STAGE;
				// Reads the stored preference flag; the intro displayer is added only while that
				// flag is false.
				bool _didSeeMachineIntro = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY, null);

				if (!_didSeeMachineIntro)
				{
					res.Add(new MachineFirstTimeExperience(dataPack.machineGUI, machineSettings.MACHINE_TAG, dataPack.machine.gameObject));
				}
			}
			
			// Hot Road
			if (machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.HasHotRoadExperience)
			{
				HotRoadExperienceDisplayer IHotRoadExperienceDisplayer = dataPack.machine.GetComponent<HotRoadExperienceDisplayer>();
				if (IHotRoadExperienceDisplayer != null) {
					// Set up with the configured bar collection target before it joins the list.
					IHotRoadExperienceDisplayer.Setup (machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.BarCollectionTarget);

					res.Add (IHotRoadExperienceDisplayer);
				}
			}
			
			//Raccoon Hood
			if (machineSettings.data.sideExperiencesConfiguration.raccoonHoodConfiguration.hasRaccoonHoodExperience) {
				RaccoonHoodSideExperienceDisplayer raccoonHoodSideExperienceDisplayer = dataPack.machine.GetComponent<RaccoonHoodSideExperienceDisplayer> ();

				if (raccoonHoodSideExperienceDisplayer != null) {
					raccoonHoodSideExperienceDisplayer.Setup(machineSettings);

					res.Add(raccoonHoodSideExperienceDisplayer);
				}
			}
			
			// Race Stage
			if (dataPack.stageData != null && dataPack.stageData.getStageDataType () == eStageDataType.RACE_DATA) {
				// The cast is valid because the stage data type was checked as RACE_DATA in the
				// condition above.
				RaceStageData stageData = (RaceStageData)dataPack.stageData;

				ISideExperienceDisplayer raceSideExperince = RaceSideExperienceDisplayer.Create (dataPack.machine.gameObject, machineSettings, stageData.raceManager, dataPack.player);
				res.Add (raceSideExperince);
				// Subscribes the pack's callback, so each screen this displayer asks to launch
				// goes to the caller's launcher along with its GameObject.
				raceSideExperince.addScreenToScreenLaunchingQueue += dataPack.onDisplayerAddScreenToLauncher;
			}


			// The list order matches the order of the checks above, and the list is empty when no
			// flag applies.
			return res;
		}

		public void displayInitialState(ResultSet resultSet)
		{
			// This overload takes a plain result set; the one below takes a composite result set.
			// Both pass straight through to whichever handler initialize chose.
			displayHandler.displayInitialState(resultSet);
		}

		public void displayInitialState(CompositeResultSet resultSet)
		{
			displayHandler.displayInitialState(resultSet);
		}

		public void addStageData(ChallengeDisplayer sideExperienceDisplayer)
		{
			displayHandler.addStageData(sideExperienceDisplayer);
		}

		public void handleSpinEnd()
		{
			displayHandler.handleSpinEnd();
		}

		public void handleAutoSpin(bool isAutoSpinOn)
		{
			displayHandler.handleAutoSpin(isAutoSpinOn);
		}

		public void handleBetDownPressed()
		{
			displayHandler.handleBetDownPressed();
		}

		public void handleBetUpPressed()
		{
			displayHandler.handleBetUpPressed();
		}
		public void handleMaxBetPressed()
		{
			displayHandler.handleMaxBetPressed();
		}
		
		public bool shouldPromptProgressLoss()
		{
			return displayHandler.shouldPromptProgressLoss();
		}
		
		public void handleMachineExit()
		{
			displayHandler.handleMachineExit();
		}
		public IStageData handleExitStageData()
		{
			return displayHandler.handleExitStageData ();
		}

		public void handleSpinStart(ISpinResult spinResult)
		{
			displayHandler.handleSpinStart(spinResult);
		}

	    public void handleNextSpinRequest(ISpinResult spinResult, Action shouldDisableQuickspin, Action shouldDisableStopSpin)
	    {
	        // Both callbacks are handed to the handler unchanged; this class never calls them
	        // itself.
	        displayHandler.handleNextSpinRequest(spinResult, shouldDisableQuickspin, shouldDisableStopSpin);
	    }

	    public void handleWin(IMachineView view, Action<ISideExperienceDisplayer, IMachineView> winAction)
		{
			displayHandler.handleWin(view, winAction);
		}

		/// <summary>
		/// A mutable bundle the caller fills before setSideExperiences and initialize. Which fields
		/// are read depends on the flags that are on. For example, player is read only by Frenzy,
		/// Lucky Call and the race displayer, and stageData and onDisplayerAddScreenToLauncher only
		/// by the race branch.
		/// </summary>
		public class sideExperienceDisplayersDataPack
		{
			public Machine machine;
			public MachineGUI machineGUI;
			public long bet;
			/// <summary>
			/// Read only as a fallback when the GUI's background image is missing, in the Wild
			/// Dragon and Bunny Hop branches.
			/// </summary>
			public GameObject background;
			public Player player;
			public int currentBetIndex;
			public bool isStopSpinEnabled;
			/// <summary>
			/// When true, the first-time experience is never added, whatever the stored preference
			/// says.
			/// </summary>
			public bool isPlayerPerformAnySpin;
            public IStageData stageData;
            public Action<GameObject, Action<Screen>> onDisplayerAddScreenToLauncher;
        }
	}
}
