/*
 * Computes, from the sibling MachineSettings component, the names of the prefabs, sounds, text
 * assets and scenes a slot-machine stage needs. Each getter builds a fresh list on every read.
 * requiredPrefabs and requiredSounds start from a fixed base list, append names for each enabled
 * feature, option or symbol setting, and end with Distinct, so a name added by several features
 * appears once. extraPrefabs derives sprite-animation prefab names from the symbol sprite
 * definitions. requiredTextAssets and extraSounds hand back stored lists. RequireComponent keeps a
 * MachineSettings on the object, which the other four getters read through GetComponent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{	
	/// <summary>
	/// This is a small script that we need to put on every stage prefab.
	/// It holds information about the assets the stage will request at runtime.
	/// </summary>
	[RequireComponent (typeof(MachineSettings))]
	public class MachineStageSettings : AbstractStageSetting
	{
		/// <summary>
		/// Appended after every computed name in requiredPrefabs, so it must not be null; a name
		/// already present is dropped by Distinct.
		/// </summary>
		public List<string> m_ExtraPrefabs;
		/// <summary>
		/// Returned unchanged by extraSounds; it is not merged into requiredSounds.
		/// </summary>
		public List<string> m_ExtraSounds;

		/// <summary>
		/// Base sounds that requiredSounds always includes first, whatever the machine settings.
		/// </summary>
		private List<string> _requiredSounds = new List<string> () {
			"win_sound_1",
			"win_sound_2",
			"win_sound_3",
			"spin_sound",
			"levelup_sound",
			"collect_sound",
			"auto_spin_sound",
			"fireBallWoosh",
			"reelStopSound1",
			"reelStopSound2",
			"reelStopSound3",
			"scatterwin_sound",
			"bonuswin_sound",
			"jackpot_win_sound",

		};

		/// <summary>
		/// Base prefabs that requiredPrefabs always includes first. It already contains
		/// "WinScatterScreen", which is why the scatter screen is only added separately when its
		/// name differs.
		/// </summary>
		private List<string> _requiredPrefabs = new List<string> () {
			"Alert",
			"DynamicNoMoreCoins",
			"HorizontalOffersCoinStoreScreen",
			"OneClickCoinStoreScreen",
			"CombinedStore",
			"ContactUs",
			"Dialog",
			"InfoScreen",
			"JackpotWinScreen",
			"LevelUpScreen",
			"LoadingScreen",
			"MoreGamesScreen",
			"SalePromoScreen",
			"SettingsScreen",
			"Symbol",
			"WinScatterScreen",
			 
			"WinBonusScreen",
			 
			"RateWindow",
			"InterstitialScreen",
			"IconSlider",
			 
			"StickyWildEffect",
			 
			"SinglePackScreen",
			"URLPromotionScreen",
			"InformationPromotionScreen",
			"EmailPromotionScreen",
			"SlidingOfferScreen",
			 
			"FPSCounter",
			"SpecialGiftScreen",
			"FBConnectionPromotionScreen",
			"Effect_LineDraw_trail",

			"InboxPromotionScreen",
		};

		/// <summary>
		/// Returned as this same list instance by requiredTextAssets, so changes a caller makes to
		/// it persist here.
		/// </summary>
		private List<string> _requiredTextAssets = new List<string> () {
			"MachineSettings",
		};
		/// <summary>
		/// Added only for CASCADE machines; numbered cascade_hit_N variants are added on top.
		/// </summary>
		private List<string> _requiredSoundsForCascade = new List<string> () {
			"cascade_hit",
			"collapse_sound",
		};

		/// <summary>
		/// Added only for CLASSIC machines.
		/// </summary>
		private List<string> _requiredSoundsForClassic = new List<string> () {
			"coin_flow_on_win",

		};



		/// <summary>
		/// Added only when the table type is TABLE_3X4X4X4X3.
		/// </summary>
		private List<string> _requiredSoundsForHuge = new List<string> () {
			"hugesymbol_sound",
		};

		/// <summary>
		/// Added only when ENABLE_FLYING_SACK is set.
		/// </summary>
		private List<string> _requiredPrefabForFlyingSack = new List<string> () {
			"flyingSackScreen",
		};

		public override List<string> requiredPrefabs {
			get {
				// The result is assembled in a fixed order: base list, feature-driven names, then
				// m_ExtraPrefabs. Distinct keeps the first occurrence, so the base names stay in
				// front.
				List<string> retval = new List<string>();
				retval.AddRange(_requiredPrefabs);
				MachineSettings machineSettings = this.GetComponent<MachineSettings>();

				if(machineSettings.data.bonusConfiguration.hasBonus){
					retval.Add("bonus");
				} 
				if(machineSettings.ENABLE_FLYING_SACK){
					retval.AddRange(_requiredPrefabForFlyingSack);
				}
				if(machineSettings.ENABLE_DIAMOND_SACK){
					retval.Add("diamondSackScreen");
				}
				if(machineSettings.HAS_PREVIEW_SCREEN){
					retval.Add("PreviewScreen");
					retval.Add("MachineDescription");
				}
					
				// Big, mega and ultra win screens always contribute their configured mainPrefab
				// names, whatever those strings are.
				retval.Add(machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen.mainPrefab);
				retval.Add(machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen.mainPrefab);
				retval.Add(machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.mainPrefab);

				// Only cascade machines whose cascade type is BURSTING need the two explosion
				// prefabs.
				if(machineSettings.MACHINE_TYPE == MachineType.CASCADE && machineSettings.CASCADE_TYPE == CascadeType.BURSTING){
					retval.Add("burstingMainExplosion");
					retval.Add("burstingSecondayExplosion");
				}

				if(machineSettings.SpecialEffects.hasExperienceGainAnimation){
					retval.Add("ExperienceGainStar");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience){
					retval.Add("SymbolSideBarPrefab");
				}

				if(machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds){
					retval.Add("ExpandedWildsExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience){
					retval.Add("WildDragonExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasCoinRain){
					retval.Add("CoinRainScreen");
				}
				if(machineSettings.data.hasCustomFreeSpinsContainer){
					retval.Add("FreeSpinsContainer");
				}
				if(machineSettings.data.specialEffects.showLineWinAmount){
					retval.Add("LineWinAmountText");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience){
					retval.Add("WildMultiplierExperience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience){
					retval.Add("MatchAnyExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience){
					retval.Add("StickySymbolsExperience");
					if(machineSettings.data.sideExperiencesConfiguration.enableStickyParticleOnReelStop){
						retval.Add("StickySymbolParticle");
					}
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience){
					retval.Add("SymbolSwappingExperience");
					retval.Add("SwappingSymbol");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience){
					retval.Add("SwappingSymbol");
					retval.Add("LightningShootPrefab");
					retval.Add("ShuffleRespinIndicator");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience){
					retval.Add("SymbolsRewardFreeSpinsAnimator");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience){
					retval.Add("RespinExperience");
					retval.Add("ReelAnticipationTrail");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience){
					retval.Add("SymbolsToWildSideExperienceAnimationController");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience){
					retval.Add("FreeSpinNumberGeneratorSideExperience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience){
					retval.Add("OnReelsWildSideExperience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience){
					retval.Add(JumpingWildsSideExperienceDisplayer.ANIMATION_CONTROLLER_PREFAB_NAME);
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience){
					retval.Add("FreeSpinsConstReelSideExprience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience){
					retval.Add("GenieSideExperience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience){
					retval.Add("WildPathExperience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience){
					retval.Add("SelectConstReelByItemCollectBar");
				}

				if(machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol){
					retval.Add("AdditionalFreeSpinsFromSymbolSideExperience");
				}

				if(machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience){
					retval.Add("TallSymbolLockSideExperience");
				}



				if(machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience){
					retval.Add("ConsecutiveWinsSideExperiece");
					// Consecutive wins also add "WildPathExperience", the same name as the wild
					// path feature; Distinct leaves one copy when both are on.
					retval.Add("WildPathExperience");
					foreach(ConsecutiveWinsSymbols symbol in machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.symbolsList){
						// One prefab per configured symbol, named from its ToString. For example,
						// a symbol printing "A" gives "A_wildAnimation".
						retval.Add(symbol.symbol.ToString()+"_wildAnimation");
					}
				}

				if(machineSettings.data.hasStageUnlockPopup){
					// Exactly one unlock popup prefab is chosen: the small one when
					// useSmallUnlockPopup is set, otherwise the full screen.
					if(machineSettings.data.useSmallUnlockPopup){
						retval.Add("SmallStageUnlock");
					} else {
						retval.Add("StageUnlockScreen");
					}
				}

				if(machineSettings.data.hasScatterBuildup){
					retval.Add("ScatterBuildupExecutor");
				}

				if(machineSettings.data.useMenuPrefab){
					retval.Add("Menu");
				}

				if(machineSettings.data.useMenuPrefab){
					retval.Add("Menu");
				}

				if(machineSettings.data.enable_gamble){
					retval.Add("GambleScreen");
				}

				if(machineSettings.data.hasFiveOfAKindScreen){
					// The five-of-a-kind prefab name comes straight from configuration, not from a
					// fixed name.
					retval.Add(machineSettings.data.fiveOfAKindPrefabName);
				}

				if(machineSettings.data.specialEffects.hasResultPatternSymbolAnimations){
					foreach(ResultPatternSymbolAnimationDefinition resultPatternSymbolAnimationDefinition in machineSettings.data.specialEffects.resultPatternSymbolAnimationSetting.resultPatternSymbolAnimationDefinitions){
						// Each result-pattern definition supplies its own prefab name through
						// getPrefabName.
						retval.Add(resultPatternSymbolAnimationDefinition.getPrefabName());
					}
				}

				// A custom scatter screen is added only when its name differs from the default
				// already in the base list.
				if(!machineSettings.SCATTER_CONFIGURATION.scatterScreenName.Equals("WinScatterScreen")){
					retval.Add(machineSettings.SCATTER_CONFIGURATION.scatterScreenName);
				}
                if (machineSettings.SCATTER_CONFIGURATION.hasRetrigger) {
                    retval.Add("RetriggerAnimationScreen");
                }
				if(machineSettings.data.jackpotConfiguration.hasProgressiveJackpots){
					retval.Add("ProgressiveJackpots");
					retval.Add("ProgressiveJackpotsScreen");
					retval.Add("ProgressiveJackpotsLockedScreen");
					retval.Add("PreviewScreenProgressiveJackpotButtonList");
				}

				if(machineSettings.data.jackpotConfiguration.hasQuickHitJackpot){
					retval.Add("QuickHitJackpot");
				}
				if(machineSettings.HEIGHT_CONFIGURATION.hasMysteryBox){
					retval.Add("mysteryBoxSpritePrefab");
					retval.Add("MysteryBoxWinScreen");
				}

				if(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience){
					retval.Add("CluedoAnimationController");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasRespinsLeftIndication){
					retval.Add("RespinIndication");
				}
				if(machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience){
					retval.Add("RewardOnTriggerAnimator");
				}

				// The symbol stop list may be null, in which case no particle prefabs are added.
				if(machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList != null){
					foreach(SymbolStopDefinition symbolStop in machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList){
						if(symbolStop.hasParticleEffect){
							// Each stop definition with a particle effect yields one name per
							// listed sprite symbol, or one name for its own symbol when that list
							// is null or empty. The symbol text is lower-cased, so a symbol
							// printing "SEVEN" gives "seven_stopped_particle".
							if(symbolStop.spriteSymmbols != null && symbolStop.spriteSymmbols.Length > 0){
								foreach(OddsData.SYMBOLS specificSymbol in symbolStop.spriteSymmbols){
									retval.Add(string.Format("{0}_stopped_particle",specificSymbol.ToString().ToLower())); 
								}
							} else {
								retval.Add(string.Format("{0}_stopped_particle",symbolStop.symbol.ToString().ToLower())); 
							}

						}
					}
				}

				if(machineSettings.SCATTER_CONFIGURATION.hasScatterSummaryScreen) {
					retval.Add("FreeSpinsSummaryScreen");
				}
				if(machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience){
					retval.Add("RewardFromSymbolSideExperienceAnimator");
				}
				if(machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience){
					retval.Add("ThundercatAnimationController");
				}
				if(machineSettings.data.specialEffects.symbolLineAnimationsConfig.useSymbolLineAnimations){
					foreach(SymbolLineAnimationSettings settings in machineSettings.data.specialEffects.symbolLineAnimationsConfig.animations){
						// Each line animation adds its itemIdentifier with the
						// "_SymbolEventAnimation" suffix.
						retval.Add(settings.itemIdentifier + "_SymbolEventAnimation");
					}
				}
				if(machineSettings.SpecialEffects.lineAnimatorType == SpecialEffectsConfiguration.LineAnimatorType.VEGAS){
					// The VEGAS line animator contributes three names taken from
					// ParticleDistanceTrailLineAnimator constants.
					retval.Add(ParticleDistanceTrailLineAnimator.LINE_WIN_ANIMATION_PREFAB_NAME);
					retval.Add(ParticleDistanceTrailLineAnimator.LINE_WIN_ANIMATION_3D_PREFAB_NAME);
					retval.Add(ParticleDistanceTrailLineAnimator.SCATTER_LINE_WIN_SOUND_NAME);
				}
				retval.AddRange(m_ExtraPrefabs);
                // Distinct removes repeats such as "SwappingSymbol", which is added by both the
                // symbol swapping and the tornado features.
                return retval.Distinct().ToList();
			}
				
		}

		public override List<string> requiredSounds {
			get {
				// Built fresh on each read, like requiredPrefabs: base sounds first, then
				// machine-type, flag and symbol sounds, then the win screen sounds.
				List<string> retval = new List<string>();
				retval.AddRange(_requiredSounds);
				MachineSettings machineSettings = this.GetComponent<MachineSettings>();
				if(machineSettings.MACHINE_TYPE == MachineType.CASCADE){
					retval.AddRange(_requiredSoundsForCascade);
					// With numberOfCascadeHitSounds = N, this adds cascade_hit_1 through
					// cascade_hit_(N-1); together with the base "cascade_hit" that makes N sounds.
					// N = 3 gives cascade_hit, cascade_hit_1 and cascade_hit_2; N of 1 or less
					// adds none.
					if(1 < machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds){
						for	(int i = 1; i < machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds;i++){
							retval.Add("cascade_hit_"+i);
						}
					}
				}
				if(machineSettings.MACHINE_TYPE == MachineType.CLASSIC){
					retval.AddRange(_requiredSoundsForClassic);
				}
				if(machineSettings.MACHINE_TABLE_TYPE == MachineTableType.TABLE_3X4X4X4X3){
					retval.AddRange(_requiredSoundsForHuge);
				}
				if(machineSettings.HAS_REAL_SPIN_SOUND){
					retval.Add("reel_spin_sound");
				}
				if(machineSettings.HAS_SPIN_START_SOUND){
					retval.Add("spin_start_sound");
				}
				if(machineSettings.HAS_SCATTER_SOUND){
					retval.Add("scatter_spin_sound");

				}
				if(machineSettings.HAS_SCATTER_BUILD_UP){
					// The numbering is 1-based: numberOfSounds = 3 adds scatter_build_up_1,
					// scatter_build_up_2 and scatter_build_up_3.
					for(int i = 0; i < machineSettings.data.scatterBuildupConfiguration.numberOfSounds; i++){
						retval.Add("scatter_build_up_"+(i+1));
					}
					if(machineSettings.data.scatterBuildupConfiguration.hasAnticipationStartSound){
						retval.Add(ScatterBuildupConfiguration.AnticipationStartSoundName);
					}
				}
				if(machineSettings.ENABLE_STICKY_WILDS){
					retval.Add("sticky_wild_sound");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience){
					retval.Add("anticipation_sound");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience){

				}



				if(machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience){
					retval.Add("whirlwind_explosion");
					retval.Add("whirlwind_sound");
					retval.Add("lightning_strike");

				}
				// The symbol stop list may be null, in which case no per-symbol stop sounds are
				// added.
				if(machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList != null){
					foreach(SymbolStopDefinition symbolStop in machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList){
						if(symbolStop.hasSymbolStoppedSound){
							for(int i = 0; i < symbolStop.numberOfStopSounds; i++) {
								// Only symbolStop.symbol is used here, not spriteSymmbols as in
								// the particle prefabs. A symbol printing "CHERRY" with
								// numberOfStopSounds = 2 gives cherry_stopped_sound_1 and
								// cherry_stopped_sound_2.
								retval.Add(string.Format("{0}_stopped_sound_{1}", symbolStop.symbol.ToString().ToLower(), (i+1).ToString()));
							}
						}

					}
				}
				if(machineSettings.data.RandomSpinSounds.Count >0){
					for(int i=0;i<machineSettings.data.RandomSpinSounds.Count;i++)
						retval.Add(machineSettings.data.RandomSpinSounds[i]);
				}
				// Bet sounds are included only when HAS_BET_SOUND is set and the list is not
				// empty.
				if(machineSettings.HAS_BET_SOUND && machineSettings.data.BetSoundsList.Count>0){
					for(int i=0;i<machineSettings.data.BetSoundsList.Count;i++)
						retval.Add(machineSettings.data.BetSoundsList[i]);
				}
				// The three win screens always contribute their configured soundPrefab names.
				retval.Add(machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen.soundPrefab);
				retval.Add(machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen.soundPrefab);
				retval.Add(machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.soundPrefab);

				// Random win sounds need both the data flag and a non-empty RANDOM_SOUNDS_LIST.
				if(machineSettings.data.useRandomWinSounds && machineSettings.RANDOM_SOUNDS_LIST.Count > 0 ){
					foreach(string BuildWinSoundName in machineSettings.RANDOM_SOUNDS_LIST){
						retval.Add(BuildWinSoundName);
					}
				}

                // Distinct keeps the first occurrence, so a feature sound that repeats a base
                // sound keeps the base position.
                return retval.Distinct().ToList();
			}
		}

		public override List<string> requiredTextAssets {
			get {
				return _requiredTextAssets;
			}
		}

		public override List<string> extraSounds {
			get {
				return m_ExtraSounds;
			}
		}

		public override List<string> extraPrefabs {
			get {
				// Collects generated symbol graphic prefab names first. It then gathers sprite
				// names for every symbol that has a sprite animation, and turns each gathered name
				// into a "_symbol_spriteAnimationPrefab" prefab name.
				List<string> retVal = new List<string>();
				MachineSettings machineSettings = this.GetComponent<MachineSettings>();
				foreach(SymbolGeneratedGraphicPrefabNames symbol in machineSettings.SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS.symbolsList){
					foreach(string prefabName in symbol.GeneratedSymbolPrefabGraphicNames){
						retVal.Add(prefabName);
					}
				}

                List<string> symbolNames = new List<string>();

				// Walks every value of the OddsData.SYMBOLS enum; a symbol without a sprite
				// animation is skipped.
				foreach(OddsData.SYMBOLS symbol in Enum.GetValues(typeof(OddsData.SYMBOLS))){ 


					bool hasSpriteAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbol);
					if(!hasSpriteAnimation){
						continue;
					}
					List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbol);
					List<string> tallSymbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames(symbol);
					// Tall-symbol sprite names win whenever there are any. For example, tall
					// ["wild_tall"] and regular ["wild"] yield only "wild_tall".
					List<string> allSpriteNames = tallSymbolSpriteNames.Count>0?tallSymbolSpriteNames:spriteNames;
					symbolNames.AddRange(allSpriteNames);
					foreach(string spriteName in allSpriteNames){
						symbolNames.Add(spriteName);
					}
				}
				machineSettings.HEIGHT_CONFIGURATION.Refreash();
				// The multi-dimension symbols are keyed by string, and are read after
				// HEIGHT_CONFIGURATION.Refreash has run.
				List<string> multiDimSymbols = machineSettings.HEIGHT_CONFIGURATION.getFullSymbolDimensionList().Keys.ToList();
				foreach(string symbol in multiDimSymbols){
					
					
					bool hasSpriteAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbol);
					if(!hasSpriteAnimation){
						continue;
					}
					List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbol);
                    foreach (string sprite in spriteNames) {
                        // Here a sprite name is only added if the enum pass did not already
                        // collect it.
                        if (!symbolNames.Contains(sprite)) {
						    symbolNames.Add(sprite);
                        }
					}
				}
				foreach(string spriteName in symbolNames){
					// The "blank" sprite never gets an animation prefab. Any other name, such as
					// "seven", becomes "seven_symbol_spriteAnimationPrefab".
					if(spriteName != "blank"){
						retVal.Add(spriteName+"_symbol_spriteAnimationPrefab");
					}
				}
				return retVal;
			}
		}

		public override List<string> requiredScenes {
			get {
				// Empty unless useScenesInsteadOfScreens is set; then five fixed scene names for
				// level-up and the scatter, big, mega and ultra win screens are returned.
				List<string> retVal = new List<string>();
				MachineSettings machineSettings = this.GetComponent<MachineSettings>();

				if(machineSettings.data.useScenesInsteadOfScreens){
					retVal.Add("SceneLevelUp");
					retVal.Add("SceneWinScatter");
					retVal.Add("SceneWinBig");
					retVal.Add("SceneWinMega");
					retVal.Add("SceneWinUltra");
				}

				return retVal;
			}
		}
	}
}
