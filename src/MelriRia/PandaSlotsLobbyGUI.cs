/*
 * Drives the slots lobby screen: it lays out machine buttons for the selected tab in a
 * horizontally scrolling container, creating only the slots whose position falls inside an x
 * window as the user scrolls, and passes store, collect, settings, inbox and machine presses on to
 * inherited handlers or events. A tab provider supplies each tab's machine names and block sizes.
 * clearMachines must run before populateMachines for a tab, because it resets the per-slot
 * populated flags, the name-to-button dictionary and the content length that populateMachines then
 * fills. Each populate pass reapplies favorites, download state, lock requirements, lock states
 * and competition indications to the buttons it has built. The selected tab and each tab's scroll
 * position live on a separate object found by name, so a later lobby instance reopens where the
 * player left off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using MelriRia;
using MelriRia.GUI;
using Vectrosity;

	namespace MelriRia
	{
		// This script is a specific implementation for Panda slots
		public class PandaSlotsLobbyGUI : AbstractLobbyGUI,IRaceLobbyGUI
		{
			public GameObject bottomBarObject;
			public tk2dUIItem openStoreButton;
			public tk2dUIItem openPremiumStoreButton;
			
			/// <summary>
			/// Shown and hidden by showVideoPromotion and hideVideoPromotion; its click raises
			/// OnVideoAdBtnClicked.
			/// </summary>
			[SerializeField]
			private tk2dUIItem m_VideoPromotionBtn;

            public GameObject balanceTextObject;
			private ITextComponent balanceText;
			/// <summary>
			/// Built in Awake around balanceText; every setBalance overload goes through it, and
			/// the premium pair below works the same way.
			/// </summary>
			private MelriRia.GUI.GUIBalanceComponent guiBalanceComponent;

			public GameObject premiumBalanceTextObject;
			private ITextComponent premiumBalanceText;
			private MelriRia.GUI.GUIBalanceComponent guiPremiumBalanceComponent;

            public tk2dUIProgressBar levelProgress;
			public GameObject levelLabelObject;
			private ITextComponent levelLabel;
			public GameObject levelProgressLabelObject;
			private ITextComponent levelProgressLabel;
			private GUILevelComponent guiLevelComponent;
			
			public PandaSlotsLobbyCollectButton collectButton;
			public tk2dUIItem settingsButton;
			/// <summary>
			/// Assigned only when a populated button's name contains "moregames", so it stays null
			/// until such a button is built; SetUIStatus and OnDestroy check for that.
			/// </summary>
			private tk2dUIItem moreGamesButton;
            
            public GameObject _downloadFailedPopupPrefab;

			public GameObject coinToShootPrefab;

			tk2dSpriteCollectionData themeCollection;

			public PandaFBGuiComponent m_FacecookConnectComponent;
			
            //Inbox
            public GameObject inboxMessageCountText;
            private ITextComponent inboxTextComponent;
            public tk2dUIItem inboxButton;
            public GameObject inboxMessageCountHolder;

			public GameObject coinStoreCollectIndication;

            public GameObject downloadIndicationPrefab;

            /// <summary>
            /// Raised with the LOBBY context when the inbox button is clicked; it is not raised if
            /// there are no subscribers.
            /// </summary>
            public event Action<InboxServiceUser.INBOX_OPEN_CONTEXT> onInboxClick;

			public GameObject raceLeaderboard { get; set; }

			ILobbyInOutAnimationController _inOutAnimationController;
			/// <summary>
			/// Lives on a separate object named LobbyPersistentData and holds the current tab and a
			/// saved container position per tab.
			/// </summary>
			PandaSlotsLobbyPersistentData _persistentData;

			const float distanceBetweenButtons = 30;

			public event Action<string, float> OnDownloadProgressChange;
			public event Action<string, bool> OnDownloadComplete;
			
			/// <summary>
			/// Machine name to every button currently instantiated for it. A name can map to
			/// several buttons, and a slot outside the populated range has no entry until a later
			/// pass creates it.
			/// </summary>
			Dictionary<string, List<PandaSlotsLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<PandaSlotsLobbyMachineButton>>();
			/// <summary>
			/// Stages whose download has started and not yet completed. Buttons rebuilt by a
			/// populate pass get their downloading state and progress back from here.
			/// </summary>
			Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();

			bool m_isAnimated;

			private GameObject storeButtonGraphic;
			private GoTween m_currentTween;

			public GoEaseType m_SwipeEypeType;
			public float SWIPE_ANIMATION_DURATION;

			public GameObject competitionInfoButtonObject;
			private SwipeAnimationComponent m_PandaRaceMachineContainer;

			private tk2dUIItem competitionInfoButton;
			private ITextComponent competitionTimeLeftText;

			private GameObject m_BonusCollectIndicationObject;
			private GameObject m_FavoriteInstructions;

			public Action onPageLoad;

			private ITabProvider tabProvider;

			[SerializeField]
			private tk2dUIItem popularTabButton;
			[SerializeField]
			private tk2dUIItem allTabButton;
			[SerializeField]
			private tk2dUIItem recentTabButton;
			[SerializeField]
			private tk2dUIItem raceTabButton;
			[SerializeField]
			private tk2dUIItem favoritesTabButton;
			[SerializeField]
			private GameObject raceTabDisableLayer;
			[SerializeField]
			private tk2dUIItem homeAllButton;

			/// <summary>
			/// The tab button whose first sprite is switched on as the selected marker; onTabClick
			/// turns that marker off before moving it.
			/// </summary>
			private tk2dUIItem activeTabButton;

			public tk2dUIScrollableArea scrollArea;
			public GameObject machineInstantiationPoint;
			/// <summary>
			/// Captured once in Awake, so each populate pass can restart the layout from the same
			/// local position.
			/// </summary>
			private Vector3 machineInstantiationOriginalPoint;
			public GameObject machineButtonsContainer;

			private GoTween homeAllButtonTween;
			/// <summary>
			/// Tracks the home/all button's target visibility, so a scroll starts a fade only when
			/// the state actually changes.
			/// </summary>
			private bool isHomeAllButtonVisible;

			private List<string> m_FavoriteMachines;
			/// <summary>
			/// One flag per slot of the current tab. It is sized in clearMachines and stops
			/// repeated populate passes from creating a slot twice.
			/// </summary>
			private bool[] alreadyPopulated;
			private string[] competitionMachines;
			/// <summary>
			/// Kept from setStagesRequirements so that buttons created by later populate passes
			/// also receive their lock strings.
			/// </summary>
			private List<StageRequirements> listOfRequirements;

			void Awake()
			{

				scrollArea.OnScroll+=onScrollingAreaScroll;

				CurrentTabType = eTabType.POPULAR;

				machineInstantiationOriginalPoint = machineInstantiationPoint.transform.localPosition;
				balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
				premiumBalanceText = (ITextComponent)premiumBalanceTextObject.GetComponent(typeof(ITextComponent));
				
				levelProgressLabel = (ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));
				levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));

				// Takes the first text component and the first UI item found under the competition
				// info object.
				competitionTimeLeftText = competitionInfoButtonObject.GetComponentInChildren<ITextComponent>();
				competitionInfoButton = competitionInfoButtonObject.GetComponentInChildren<tk2dUIItem>();
				
				guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
				guiPremiumBalanceComponent = GUIBalanceComponent.Create(premiumBalanceText, gameObject);

				guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

				inboxTextComponent = (ITextComponent)inboxMessageCountText.GetComponent(typeof(ITextComponent));
				inboxButton.OnClick += InboxButton_OnClick;

				// Finds or creates the shared persistent-data object by name. If another lobby
				// instance already created it, its saved tab and positions are reused here.
				GameObject persistentData = GameObject.Find("LobbyPersistentData");

				if (persistentData == null) {
					persistentData = new GameObject("LobbyPersistentData");
					persistentData.AddComponent<PandaSlotsLobbyPersistentData>();
				}

				_persistentData = persistentData.GetComponent<PandaSlotsLobbyPersistentData>();
				m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;

                CurrentTabType = _persistentData.m_currentTabType;
                // Must follow the tab restore above, so the highlighted button matches the
                // persisted tab.
                setActiveTab();
			}

            /// <summary>
            /// Maps CurrentTabType to its tab button and turns on that button's marker sprite.
            /// </summary>
            void setActiveTab()
            {
                switch (CurrentTabType)
                {
                    case eTabType.ALL:
                        activeTabButton = allTabButton;
                        break;
                    case eTabType.FAVORITES:
                        activeTabButton = favoritesTabButton;
                        break;
                    case eTabType.RECENT:
                        activeTabButton = recentTabButton;
                        break;
                    case eTabType.RACE:
                        activeTabButton = raceTabButton;
                        break;
                    case eTabType.POPULAR:
                        activeTabButton = popularTabButton;
                        break;


                }
                // GetComponentsInChildren with true includes inactive objects, and it returns the
                // button's own object first. Index 0 is therefore the first tk2dSprite in
                // hierarchy order, which serves as the selected marker.
                activeTabButton.gameObject.GetComponentsInChildren<tk2dSprite>(true)[0].gameObject.SetActive(true);
            }


            /// <summary>
            /// Stores the provider and then rebuilds the page. If the race tab is active but racing
            /// is disabled, has no machines or is not connected, the page switches to Popular
            /// instead.
            /// </summary>
            public override void initializeTabGui(ITabProvider tabProvider, RaceManager raceManager)
			{
			    this.tabProvider = tabProvider;

				if (CurrentTabType.Equals(eTabType.RACE) && raceManager != null)
				{
                    if(!raceManager.isRaceEnabled || raceManager.raceMachines == null|| (raceManager.raceMachines.Count <= 0)||!raceManager.isRaceConnected)
                    {
                        // onTabClick itself clears and repopulates because the tab type changes,
                        // so returning here avoids a second rebuild.
                        onTabClick(popularTabButton);
                        return;
                    }
				    tabProvider.setCompetitionMachinesManually(raceManager.raceMachines);
				}
				else if(raceManager != null && raceManager.isRaceEnabled && raceManager.raceMachines != null && raceManager.raceMachines.Count > 0 && raceManager.isRaceConnected)
				{
					tabProvider.setCompetitionMachinesManually(raceManager.raceMachines);
				}

				// clearMachines has to come first: it sizes alreadyPopulated, which
				// populateMachines indexes.
				clearMachines();
				populateMachines();
			}

			/// <summary>
			/// Fetched tab data only rebuilds the page while Popular is showing. Other tabs are
			/// left unchanged.
			/// </summary>
			public override void onTabFetchingRequestComplete()
			{
				if(this.tabProvider != null && CurrentTabType == eTabType.POPULAR)
				{
					clearMachines();
					populateMachines();
				}
			}
			
			/// <summary>
			/// Clicking the tab that is already selected does nothing. Otherwise the old tab's
			/// container position is saved, the marker moves and the page is rebuilt, and
			/// clearMachines then restores the new tab's saved position.
			/// </summary>
			public void onTabClick(tk2dUIItem sender) 
			{
				eTabType selectedTabType = resolveTabClick(sender);

				if(selectedTabType != CurrentTabType)
				{
					_persistentData.tabTypeToContainerPositionDict[CurrentTabType] = machineButtonsContainer.transform.localPosition; 

					activeTabButton.gameObject.GetComponentsInChildren<tk2dSprite>(true)[0].gameObject.SetActive(false);

					sender.gameObject.GetComponentsInChildren<tk2dSprite>(true)[0].gameObject.SetActive(true);
					
					activeTabButton = sender;
					CurrentTabType = selectedTabType;
					clearMachines();
					populateMachines();
				}
			}
			
			/// <summary>
			/// On Popular this scrolls back to the start; on any other tab it acts as an "all"
			/// button and switches to the All tab.
			/// </summary>
			public void onHomeAllButtonClick()
			{
				if(CurrentTabType == eTabType.POPULAR)
				{
                    ScreenManager.sharedManager().blockInput();

					// Moves the container back to its local origin over one second. Input stays
					// blocked until that tween completes.
					GoTween containerTween = machineButtonsContainer.transform.localPositionTo(1, Vector3.zero);
					containerTween.setOnCompleteHandler(t =>
					{
					    ScreenManager.sharedManager().enableInput();
					});

					isHomeAllButtonVisible = false;

                    // Completing the previous fade first keeps two fades from fighting over the
                    // same sprite.
                    if (homeAllButtonTween!=null)
                        homeAllButtonTween.complete();

                    // The button's item and collider are disabled only after the fade-out
                    // finishes.
                    homeAllButtonTween = homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0].Fade(0.3f,0);
                    homeAllButtonTween.setOnCompleteHandler(t2=>
                    {
                        homeAllButton.gameObject.GetComponent<tk2dUIItem>().enabled = false;
                        homeAllButton.gameObject.GetComponent<Collider>().enabled = false;
                    });

					Go.addTween (homeAllButtonTween);
					Go.addTween (containerTween);
					// A range this wide fills every slot not yet created, so the whole row exists
					// while the container slides back.
					populateMachines(-100000,100000);
				}
				else
				{
					onTabClick(allTabButton);
				}
			}

			/// <summary>
			/// When the favorites list is empty, this shows the instructions object, loading and
			/// parenting it on first use and reactivating it afterwards.
			/// </summary>
			void onFavoriteSelected()
			{
				int count = tabProvider.getMachinesListForTab(eTabType.FAVORITES).Count;
				if (count == 0)
				{
					
					if (m_FavoriteInstructions != null)
					{
						m_FavoriteInstructions.SetActive(true);
					}
					else
					{
						GameObject prefab = ResourceManager.sharedManager.LoadPrefab("FavoritesInstructions", LobbyTag); 
						
						m_FavoriteInstructions = Instantiate(prefab) as GameObject;
						m_FavoriteInstructions.transform.SetParent(transform);
					}

				}
			}

			void InboxButton_OnClick()
			{
				if (this.onInboxClick != null)
				{
					onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT.LOBBY);
				}

			}
			
			/// <summary>
			/// Any sender that is not one of the five tab buttons falls back to Popular.
			/// </summary>
			private eTabType resolveTabClick(tk2dUIItem sender)
			{
				if(sender == popularTabButton)
				{
					return eTabType.POPULAR;
				}
				else if(sender == allTabButton)
				{
					return eTabType.ALL;
				}
				else if(sender == recentTabButton)
				{	
					return eTabType.RECENT;
				}
				else if(sender == raceTabButton)
				{
					return eTabType.RACE;
				}
				else if(sender == favoritesTabButton)
				{
					return eTabType.FAVORITES;
				}
				return eTabType.POPULAR;
			}
			
			/// <summary>
			/// Fades the home/all button in when the scroll nears the end of the content and out
			/// otherwise, then fills slots that have come into view.
			/// </summary>
			private void onScrollingAreaScroll(tk2dUIScrollableArea scrollArea)
			{

				// The container's x goes negative as content scrolls left. For example, with a
				// visible length of 1000, a content length of 2000 and x at -950, the sum is 1000
				// - 2000 + 950 = -50, which is at least -100, so the button shows. It also shows
				// whenever the content is at most 100 longer than the visible area.
				if(scrollArea.VisibleAreaLength - scrollArea.ContentLength - machineButtonsContainer.transform.localPosition.x >= -100.0f
				   || scrollArea.ContentLength - scrollArea.VisibleAreaLength <= 100)
				   {
					if(!isHomeAllButtonVisible)
					{
						isHomeAllButtonVisible = true;

                        if (homeAllButtonTween != null)
                            homeAllButtonTween.complete();

					    homeAllButtonTween = homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0].Fade(0.3f,1);
					    homeAllButtonTween.setOnCompleteHandler(tween=>{
                            homeAllButton.gameObject.GetComponent<tk2dUIItem>().enabled = true;
							homeAllButton.gameObject.GetComponent<Collider>().enabled = true;
						});

						Go.addTween (homeAllButtonTween);
					}
				}
				else
				{
					if(isHomeAllButtonVisible)
					{
						isHomeAllButtonVisible = false;

                        if (homeAllButtonTween != null)
                            homeAllButtonTween.complete();

					    homeAllButtonTween = homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0].Fade(0.3f,0);
					    homeAllButtonTween.setOnCompleteHandler(tween=>{
							homeAllButton.gameObject.GetComponent<tk2dUIItem>().enabled = false;	
							homeAllButton.gameObject.GetComponent<Collider>().enabled = false;
						});
						Go.addTween (homeAllButtonTween);
					}
				}
				// Runs on every scroll event. Already populated slots are skipped, so only newly
				// visible slots cost an instantiation.
				populateMachines();
			}	

			/// <summary>
			/// Resets the page for CurrentTabType: favorites instructions, home/all button state,
			/// populated flags, the button dictionary and the container's children, content length
			/// and position. It creates no machine buttons; populateMachines does that.
			/// </summary>
			private void clearMachines()
			{
				if (m_FavoriteInstructions != null)
				{
					m_FavoriteInstructions.SetActive(false);
				}
				// Hiding the instructions first and then re-running onFavoriteSelected leaves them
				// visible only on an empty Favorites tab.
				if (CurrentTabType == eTabType.FAVORITES) 
				{
					onFavoriteSelected();
				}

				
				tk2dSprite _homeAllSprite = homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0];
				
				if(homeAllButtonTween!=null)
					homeAllButtonTween.complete();

				// Alpha 0 with the item and collider disabled hides the home/all button until a
				// scroll near the end brings it back.
				_homeAllSprite.color = new Color(1, 1, 1, 0);

				isHomeAllButtonVisible = false;
				
				homeAllButton.GetComponentsInChildren<tk2dUIItem>(true)[0].enabled = false;
				homeAllButton.GetComponentsInChildren<Collider>(true)[0].enabled = false;

				// Popular shows the home sprite and every other tab shows the all sprite, matching
				// the two behaviours of onHomeAllButtonClick.
				if(CurrentTabType == eTabType.POPULAR)
				{
					_homeAllSprite.SetSprite("home_btn");
				}
				else
				{
					_homeAllSprite.SetSprite("all_btn");
				}
				
				// Block size 1 is a small slot, and any other value counts as a large slot.
				List<int> blockSizesList = tabProvider.getBlockSizesForTab(CurrentTabType);

				int smallBlockCount = 0;
				int largeBlockCount = 0;
			
				foreach (int blockSize in blockSizesList)
				{
					if (blockSize == 1)
					{
						smallBlockCount++;
					}
					else
					{
						largeBlockCount++;
					}
				}

			    alreadyPopulated = new bool[blockSizesList.Count];

                machineButtonsDictionary.Clear();

				// Race indications are destroyed along with their buttons, so the set of placed
				// competition machines has to be emptied for them to be placed again. Their stale
				// entries in m_ActiveRaceIndiciations are why setCompetitionActive checks for
				// null.
				alreadyPlacedCompetitionMachines.Clear();

				// This list includes the container itself, the instantiation point and nested
				// descendants. Only the first two are kept.
				var machineButtonsContainerChildren = machineButtonsContainer.GetComponentsInChildren<Transform>();

				for (int i = 0; i < machineButtonsContainerChildren.Length; i++)
				{
					Transform child = machineButtonsContainerChildren[i];

					if (child.gameObject != machineButtonsContainer && child.gameObject != machineInstantiationPoint)
					{
						Destroy(child.gameObject);
					}
				}

				// Two small slots share one column, and each large slot takes its own column;
				// columns beyond three add 250 each. For example, 5 small and 2 large give 2 + 1 +
				// 2 - 3 = 2 extra columns, so the length is 1000 + 500, and the next line adds 150
				// for 1650.
				int extraColumns = smallBlockCount / 2 + smallBlockCount % 2 + largeBlockCount - 3;
                scrollArea.ContentLength = 1000 + (extraColumns * 250);

				scrollArea.ContentLength += 150;
				// Reads this tab's saved position from the persistent data, so each tab reopens at
				// its last scroll position.
				machineButtonsContainer.transform.localPosition = _persistentData.tabTypeToContainerPositionDict[CurrentTabType];

			}
			
			/// <summary>
			/// The default window covers world x from 0 to 1200, roughly the visible part of the
			/// row.
			/// </summary>
			private void populateMachines()
			{
				populateMachines(0, 1200);
			}

			/// <summary>
			/// Walks the tab's machines with their block sizes and computes each slot's world
			/// position. It instantiates only unpopulated slots whose x lies strictly inside
			/// (startRange, endRage). It then applies download state, favorites, requirements,
			/// locks and competition marks, and raises onPageLoad.
			/// </summary>
			private void populateMachines(float startRange, float endRage)
			{
				// The point is a child of the container, so its world x moves as the user scrolls.
				// That makes the range test select the slots currently on screen.
				machineInstantiationPoint.transform.localPosition = machineInstantiationOriginalPoint;

				List<string> machinesList = tabProvider.getMachinesListForTab(CurrentTabType);
			    List<int> blockSizesList = tabProvider.getBlockSizesForTab(CurrentTabType);

				List<PandaSlotsLobbyMachineButton> machineButtons = new List<PandaSlotsLobbyMachineButton>();

				int index = 0;

				bool isSmallMachine = true;

				Vector3 machineButtonsContainerOrigPosition = machineButtonsContainer.transform.position;

				int i=0;
				
				foreach (string machineName in machinesList)
				{
				    // The block size list is indexed in step with the machine list, so it needs at
				    // least as many entries.
				    int machineSize = blockSizesList[index];
					
					Vector3 currentMachineInstantiationPoint = machineInstantiationPoint.transform.position;

					// A small slot with no partner goes 110 above the column point and waits. The
					// next entry, of any size, goes 110 below it and the column advances 250. A
					// large slot sits on the point and then advances the column. For example,
					// sizes [2,1,1] place the large slot at x0, then top and bottom slots at
					// x0+250.
					if (isSmallMachine)
					{
						if (machineSize == 1)
						{
							currentMachineInstantiationPoint += new Vector3(0, 110, 0);
							isSmallMachine= false;

						}
						else
						{
							machineInstantiationPoint.transform.position += new Vector3(250, 0,0);		
						}
					}
					else
					{
						currentMachineInstantiationPoint -= new Vector3(0, 110, 0);
						isSmallMachine = true;
						machineInstantiationPoint.transform.position += new Vector3(250, 0,0);
					}

					// Both bounds are exclusive. A slot created in an earlier pass is never
					// created again, even if it is back in range.
					if (alreadyPopulated[index] == false && startRange < currentMachineInstantiationPoint.x && currentMachineInstantiationPoint.x < endRage)
					{

						GameObject machineButtonPrefab = ResourceManager.sharedManager.LoadPrefab(machineName, LobbyTag);
						GameObject machineButton = Instantiate(machineButtonPrefab) as GameObject;

						// A "moregames" button gets the more-games click handler instead of acting
						// only as a machine.
						if (machineButton.name.Contains("moregames"))
						{
							UpdateMoreGamesButton(machineButton); 
						}
				
						machineButton.transform.position = currentMachineInstantiationPoint;
						var machineButtonComponent = machineButton.GetComponent<PandaSlotsLobbyMachineButton>();
						// Progressive jackpot buttons are registered with the PandaLobby component
						// on this object's parent.
						if (machineButtonComponent != null && machineButtonComponent.hasProgressiveJackpots)
						{
							transform.parent.GetComponent<PandaLobby>().setProgressiveJackpotForMachineButton(machineButton.
							GetComponent<PandaSlotsLobbyMachineButton>());
						}
						// Parenting to the container makes new buttons scroll with it and be
						// destroyed by the next clearMachines.
						machineButton.transform.parent = machineButtonsContainer.transform;
						
						if(machineButtonComponent!=null)
						{
							machineButtons.Add(machineButtonComponent);
							i++;
						}

						alreadyPopulated[index] = true;
					}

					index+=1;
				}
				// Buttons built for a stage that is still downloading get their downloading state
				// and last progress back.
				foreach (PandaSlotsLobbyMachineButton machineButton in machineButtons)
				{
					if (machineButton != null)
					{
						string stageName = machineButton.machineName;
						if (stageDownloadInfoDict.ContainsKey(stageName))
						{
							machineButton.setStageDownloadStatus(true);
							machineButton.setStageDownloadProgress(stageDownloadInfoDict[stageName].downloadProgress);
						}
					}
				}
				// Only the buttons created in this pass are passed in, while favorites, callbacks
				// and lock states are reapplied to every button in the dictionary.
				SetupMachineButtons(machineButtons);
				setupMachinesUsingRequirements(listOfRequirements);
				UpdateLockStates();

				SetupCompetitionMachines(tabProvider.getCompetitionMachines());
				if (onPageLoad != null)
					onPageLoad();
				
			}
			
			/// <summary>
			/// Keeps the newest more-games button so SetUIStatus and OnDestroy can reach it.
			/// </summary>
			void UpdateMoreGamesButton(GameObject buttonObject)
			{
				moreGamesButton = buttonObject.GetComponent<tk2dUIItem>();
				moreGamesButton.OnClick += onMoreGamesPress;
			}

			/// <summary>
			/// Adds the new buttons to the name dictionary, then rewires press callbacks and the
			/// favorite flag on all buttons. Assigning the callbacks with = instead of += means
			/// repeated passes do not stack handlers.
			/// </summary>
			private void SetupMachineButtons(List<PandaSlotsLobbyMachineButton> machineButtons)
			{
				
				
				foreach (PandaSlotsLobbyMachineButton machineButton in machineButtons)
				{
					string machineName = machineButton.machineName;
					if (!machineButtonsDictionary.ContainsKey(machineName))
					{
						machineButtonsDictionary.Add(machineName, new List<PandaSlotsLobbyMachineButton>());
					}
					machineButtonsDictionary[machineName].Add(machineButton);
				}

				List<string> favoriteMachines = new List<string>(tabProvider.getMachinesListForTab(eTabType.FAVORITES));
				
				foreach (List<PandaSlotsLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
				{
					foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonList)
					{
						machineButton.RequestTag = LobbyTag;

						// Each delegate captures its own button, so a press reports that exact
						// button, and the machine name comes from it.
						machineButton.onMachinePress = delegate(string name) { onMachineButtonPress(machineButton); };
                        
						machineButton.onMachineFavoritePress =
						delegate(string name, Lobby.eFavoriteMachineAction action) { onMachineFavoritePress(machineButton, action); };
			
						machineButton.IsFavoriteMachine = favoriteMachines.Contains(machineButton.machineName);
					}
				}
				// Only new buttons whose stage is not currently downloading are checked for the
				// download-needed badge.
				foreach (PandaSlotsLobbyMachineButton machineButton in machineButtons)
				{
					if (!stageDownloadInfoDict.ContainsKey(machineButton.machineName))
					{
						setDownloadIndicationForButton(machineButton);
					}
				}
			}

			/// <summary>
			/// Machine names that already carry a race indication. This keeps the indication from
			/// being instantiated again for the same name; clearMachines empties it.
			/// </summary>
			List<string> alreadyPlacedCompetitionMachines = new List<string>();

			/// <summary>
			/// Attaches a race indication to every instantiated button of each listed machine that
			/// has not been marked yet. A null array does nothing.
			/// </summary>
			void SetupCompetitionMachines(string[] machines)
			{
				if (machines != null)
				{
					GameObject activeCompetitionInfoPrefab = ResourceManager.sharedManager.LoadPrefab("ActiveCompetitionIndication");

					foreach (string machine in machines)
					{
						// Machines with no button on the page yet are skipped here and handled by
						// a later call, such as the one at the end of each populate pass.
						if (machineButtonsDictionary.ContainsKey(machine) && !alreadyPlacedCompetitionMachines.Contains(machine))
						{
							foreach (PandaSlotsLobbyMachineButton button in machineButtonsDictionary[machine])
							{
								var buttonTransform = button.transform;
								GameObject instantiatedIndication = Instantiate(activeCompetitionInfoPrefab) as GameObject;

								instantiatedIndication.transform.SetParent(buttonTransform, false);
								// New indications start hidden while the competition is inactive,
								// so they match the state last set by setCompetitionActive.
								if(!currentCompetitionState)
								{
									instantiatedIndication.SetActive(false);
								}

								// Recorded so setCompetitionActive can toggle them and
								// clearCompetitionIndications can destroy them.
								m_ActiveRaceIndiciations.Add(instantiatedIndication);

								alreadyPlacedCompetitionMachines.Add(machine);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Refreshes the timed-unlock overlay on each instantiated button. It runs on the
			/// featured machine manager's time updates and after lock states change.
			/// </summary>
			private void updateTimedUnlockedLayer()
			{

				foreach(string machine in machineButtonsDictionary.Keys)
				{
					int timeLeft = AppEnvironment.instance.featuredMachineManager.getTimeLeftForMachineUnlock(machine);
					foreach(PandaSlotsLobbyMachineButton lobbyMachine in machineButtonsDictionary[machine])
					{
						// The timed indication shows only for a claimed machine whose stage is not
						// open yet. Any other machine has it hidden with zero time.
						if(Array.Exists(AppEnvironment.instance.featuredMachineManager.unlockedClaimedMachines,
						                m=>m == machine))
						{
							if(LobbyPersistentData.instance.IsStageOpen(machine))
							{
								lobbyMachine.machineLockLayer.SetTimedUnlockIndication(false,timeLeft);
							}
							else
							{
								lobbyMachine.machineLockLayer.SetTimedUnlockIndication(true,timeLeft);
							}
						}
						else
						{
							lobbyMachine.machineLockLayer.SetTimedUnlockIndication(false,0);
						}
					}
				}
			}

			/// <summary>
			/// Wires the button and time-update handlers that OnDestroy later removes.
			/// </summary>
			void Start()
			{
				storeButtonGraphic = openStoreButton.GetComponentInChildren<tk2dSprite>().gameObject;

				AppEnvironment.instance.featuredMachineManager.onMachineTimeUpdate += updateTimedUnlockedLayer;

				openStoreButton.OnClick += onOpenStorePress;
				openPremiumStoreButton.OnClick += OnOpenPremiumStorePress;

				collectButton.OnCollectPress += onCollectPress;

				settingsButton.OnClick += onSettingsPress;

				competitionInfoButton.OnClick+=onCompetitionInfoPress;

				homeAllButton.OnClick+=onHomeAllButtonClick;

				// The race tab is not wired here; setCompetitionActive adds or removes its
				// handler.
				popularTabButton.OnClickUIItem+=onTabClick;
				allTabButton.OnClickUIItem+=onTabClick;
				recentTabButton.OnClickUIItem+=onTabClick;
				favoritesTabButton.OnClickUIItem+=onTabClick;

				if (m_FacecookConnectComponent != null)
				{
					m_FacecookConnectComponent.Create(onFbConnectButtonPress);
				}
			}

			void onCompetitionInfoPress()
			{
				OnCompetitionInfoPress.Invoke();
			}

			/// <summary>
			/// Instantiates the indication under the bottom bar and keeps it so
			/// destroyBonusCollectIndiciation can fade it out.
			/// </summary>
			public override void showBonusCollectIndiciation(string requestTag)
			{
				
				GameObject bonusCollectPrefab = ResourceManager.sharedManager.LoadPrefab("BonusCollectIndication",requestTag);
				GameObject bonusCollectIndication = Instantiate(bonusCollectPrefab) as GameObject;
				bonusCollectIndication.transform.SetParent(bottomBarObject.transform,false);

				m_BonusCollectIndicationObject = bonusCollectIndication;
			}

			/// <summary>
			/// Fades the indication's first SpriteRenderer over 0.5 and destroys the object only
			/// once the fade completes.
			/// </summary>
			public override void destroyBonusCollectIndiciation()
			{
				if (m_BonusCollectIndicationObject != null)
				{
					SpriteRenderer spriteRenderer = m_BonusCollectIndicationObject.GetComponentInChildren<SpriteRenderer>();

					GoTween fadeTween = spriteRenderer.Fade(0.5f, 0);
					fadeTween.setOnCompleteHandler(t =>
					{
                        Destroy(m_BonusCollectIndicationObject);
						
                    });
					Go.addTween(fadeTween);
				}
			}

            /// <summary>
            /// Keeps the array and marks the matching buttons that are already on the page.
            /// </summary>
            public override void setCompetitionMachinesByName(string[] machines)
			{
				this.competitionMachines = machines;
				SetupCompetitionMachines(machines);
			}

            /// <summary>
            /// Adds a download badge, parented to the button, only for stages that have an entry in
            /// STAGES_REQUIREMENTS and still need an asset bundle download.
            /// </summary>
            void setDownloadIndicationForButton(PandaSlotsLobbyMachineButton machineButton)
            {
                var machineName = machineButton.machineName;
                StageRequirements stageRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineName));
                if (stageRequirements != null && AssetBundleManager.instance.needToDownloadStage(stageRequirements))
                {
                    GameObject instantiatedIndication = Instantiate(downloadIndicationPrefab) as GameObject;
                    // Offset 7 up and 1.1 toward lower z from the button's position; stored on the
                    // button so it can manage the badge.
                    instantiatedIndication.transform.position = machineButton.transform.position + new Vector3(0, 7.0f, -1.1f);
                    instantiatedIndication.transform.parent = machineButton.transform;
                    machineButton.downloadIndication = instantiatedIndication;

                }
            }

            public override void clearCompetitionIndications()
			{
				foreach (GameObject go in m_ActiveRaceIndiciations)
				{
					Destroy(go);
				}
                m_ActiveRaceIndiciations.Clear();
			}
			
			public override void setCompetitionTimeLeft(string formattedTime)
			{
				competitionTimeLeftText.text = formattedTime;
			}

		    bool currentCompetitionState;

		    /// <summary>
		    /// Enables or disables the race tab and shows or hides every race indication. The new
		    /// state is remembered for indications created later.
		    /// </summary>
		    public override void setCompetitionActive(bool active)
			{
                if (active)
                {
                    // Removing the handler before adding it keeps repeated activations from
                    // subscribing onTabClick twice.
                    raceTabButton.OnClickUIItem -= onTabClick;
                    raceTabButton.OnClickUIItem += onTabClick;
                    raceTabDisableLayer.SetActive(false);
                }
                else
                {
                    // With the handler gone and the disable layer shown, race tab clicks do
                    // nothing.
                    raceTabButton.OnClickUIItem -= onTabClick;
                    raceTabDisableLayer.SetActive(true);
                }
			    foreach (GameObject go in m_ActiveRaceIndiciations)
			    {
			        // Indications destroyed by clearMachines compare equal to null in Unity and
			        // are skipped.
			        if (go != null)
			        {
			            go.SetActive(active);
			        }
			    }

                currentCompetitionState = active;
			}

		    /// <summary>
		    /// Leaves the race tab first, so the Popular page is rebuilt before the no-connection
		    /// popup and the tab lock.
		    /// </summary>
		    public override void setCompetitionNoConnectionState()
		    {
                if (CurrentTabType.Equals(eTabType.RACE))
                {
                    onTabClick(popularTabButton);
                    showRaceNoConnection();
                }

                setCompetitionActive(false);
		    }

            /// <summary>
            /// Same order as the no-connection case, but with the race-not-active popup.
            /// </summary>
            public override void setCompetitionOverState()
            {
                if (CurrentTabType.Equals(eTabType.RACE))
                {
                    onTabClick(popularTabButton);
                    showRaceNotActive();
                }

                setCompetitionActive(false);
            }

            public override void SetActiveFacebookConnectIncenative(bool isActive)
			{
				
			}

		    /// <summary>
		    /// Does nothing when no Facebook connect component is assigned.
		    /// </summary>
		    public void UpdateFacebookConnectState(bool isActive,Player player)
		    {
		        if (m_FacecookConnectComponent != null)
		        {

		            m_FacecookConnectComponent.UpdateState(isActive, player);
		        }
		    }

		    void onFbConnectButtonPress()
			{
				OnFacebookPress();
			}

			void onCollectPress()
			{
				OnCollectPress();
			}

			void onSettingsPress()
			{
				OnSettingsPress();
			}

			void onMoreGamesPress()
			{
				OnMoreGamesPress();
			}
			
			public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
			{
				this.listOfRequirements = listOfRequirements;
				setupMachinesUsingRequirements(listOfRequirements);
			}

			/// <summary>
			/// Gives every instantiated button whose stage has a requirement entry its locked
			/// string. A null list does nothing.
			/// </summary>
			private void setupMachinesUsingRequirements(List<StageRequirements> listOfRequirements)
			{
				if(listOfRequirements == null)
				{
					return;
				}

				var enumerator = new Dictionary<string, List<PandaSlotsLobbyMachineButton>>.KeyCollection.Enumerator();

				using ( enumerator = machineButtonsDictionary.Keys.GetEnumerator() )
				{
					while( enumerator.MoveNext() )
					{
						string machineName = enumerator.Current;
						foreach (PandaSlotsLobbyMachineButton button in machineButtonsDictionary[machineName])
						{	
							var stageName = button.machineName;	
							// Buttons without a requirement entry are left untouched.
							var requirements = listOfRequirements.Find(requirements1 => requirements1.stageName == stageName);
							if(requirements != null)
							{
								// The level requirement wins over the balance requirement; see
								// getLockedString.
								var reqString = getLockedString(requirements.requiredLevel, requirements.requiredBalance);
								button.init(reqString);
							}	
						}	
					}
				}
			}

		    /// <summary>
		    /// Applies the enabled state to the buttons currently instantiated. Buttons created
		    /// later are not affected by this call.
		    /// </summary>
		    public override void setStagesButtonEnabledStatus(bool isEnabled)
		    {
		        var enumerator = new Dictionary<string, List<PandaSlotsLobbyMachineButton>>.KeyCollection.Enumerator();

		        using (enumerator = machineButtonsDictionary.Keys.GetEnumerator())
		        {
		            while (enumerator.MoveNext())
		            {
		                string machineName = enumerator.Current;
		                foreach (PandaSlotsLobbyMachineButton button in machineButtonsDictionary[machineName])
		                {
		                    button.setButtonStatus(isEnabled);
		                }
		            }
		        }
		    }

			public override void runStageEnterAnimationSequence(Action onCompletion)
			{
				_inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
			}
			
			public override void runStageExitAnimationSequence(Action onCompletion)
			{
				_inOutAnimationController.RunStageExitAnimationSequence(onCompletion);
			}

			public override void setLevelProgress(int level, long progress)
			{
				guiLevelComponent.setScore(progress, level);
			}

			public override void setLevel(int level)
			{
				guiLevelComponent.setLevel(level);
			}


			Dictionary<string, bool> stageUnlockState = new Dictionary<string, bool>();

			/// <summary>
			/// The stored value is the locked flag, so true means locked. It is kept per stage and
			/// reapplied to all buttons, including ones built by later populate passes.
			/// </summary>
			public override void setStageLockState(string stageName, bool isLocked)
			{
				stageUnlockState[stageName] = isLocked;

				UpdateLockStates();
			}

			/// <summary>
			/// Pushes the stored lock state to every button that has an entry and then refreshes
			/// the timed-unlock overlays.
			/// </summary>
			void UpdateLockStates()
			{
				foreach (List<PandaSlotsLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
				{
					foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonList)
					{
						if (stageUnlockState.ContainsKey(machineButton.machineName))
						{
							machineButton.updateLockState(stageUnlockState[machineButton.machineName]);
						}
					}
				}
				
				updateTimedUnlockedLayer();
			}

            /// <summary>
            /// Stages with no recorded state count as locked.
            /// </summary>
            public bool isStageLocked(string stageName)
            {
                if (stageUnlockState.ContainsKey(stageName))
                {
                    return stageUnlockState[stageName];
                }
                return true;
            }

			public override void setCollectState(bool canCollect, string collectTimeString)
			{
				collectButton.Display(canCollect, collectTimeString);
				collectButton.setEnabled(canCollect);
			}

			/// <summary>
			/// The coin store indication shows only when the store can be displayed and a collect
			/// is available, and it replaces the store button's graphic while shown.
			/// </summary>
			public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakenCoinStoreBonusBefore)
			{
                if (CoinStoreManager.instance.canStoreBeDsiplayed && canCollect)
                {
                    // The start animation runs only on the change from hidden to shown, not on
                    // each call.
                    if (!coinStoreCollectIndication.activeSelf)
                    {
                        coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation>().runStartAnimation(hasTakenCoinStoreBonusBefore);
                        coinStoreCollectIndication.SetActive(true);
                    }

                    storeButtonGraphic.SetActive(false);
                }
                else
                {
                    coinStoreCollectIndication.SetActive(false);
				    storeButtonGraphic.SetActive(true);
                }
			}
			
			public override void disableCoinStoreCollectIndication()
			{
				coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation>().disableIndication();
			}
			

			public override void setBalance(long balance)
			{
 
                guiBalanceComponent.setBalance(balance, 1f);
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
				guiPremiumBalanceComponent.setBalance(balance, 1f);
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
			/// Flies 15 coins one after another from the collect button to the balance text.
			/// </summary>
			public override void shootCoinsAnimation()
			{
				int coinsCount = 15;
				float totalCoinsDuration = 1.5f;
				float singleCoinDuration = 0.9f * (totalCoinsDuration);

				// Each coin tween lasts 1.5 / 15 = 0.1, and each is followed by a delay of 0.5 ×
				// 1.35 / 15 = 0.045. The chain runs sequentially, so it takes about 15 × 0.145 =
				// 2.175 in all.
				float coinsInterval = (totalCoinsDuration/coinsCount);
				float singleCoinDelay = 0.5f * (singleCoinDuration/(float)coinsCount);

				GoTweenChain chain = new GoTweenChain();

				for (int i = 0; i < coinsCount; ++i)
				{
					// All 15 coin objects are created now but stay inactive until their own tween
					// begins.
					chain.append(getShootingCoinTween(collectButton.transform.position, balanceText.transform.position, coinsInterval, coinToShootPrefab));
					chain.appendDelay(singleCoinDelay);
				}
			
				chain.play();
			}

			/// <summary>
			/// Does nothing when balanceText is null, which OnDestroy sets.
			/// </summary>
			public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
			{
				//Animate the coins flying towards the balace tet
				if(balanceText != null)
				{
					// The start point is one unit lower in z than the source, and the target takes
					// that same z, so the coins travel at constant depth.
					Vector3 from = shootingSourcePosition - new Vector3(0,0,1);
					Vector3 to = new Vector3(balanceText.transform.position.x,balanceText.transform.position.y,from.z);
					Tools.ShootCoinsAt(from,to,1.0f,7,this);
				}
			}

			public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
			{
				if(premiumBalanceText != null)
				{
					Vector3 from = shootingSourcePosition - new Vector3(0,0,1);
					Vector3 to = new Vector3(premiumBalanceText.transform.position.x,premiumBalanceText.transform.position.y,from.z);
					Tools.ShootPremiumCoinsAt(from,to,1.0f,7,this);
				}
			}


			/// <summary>
			/// Builds one coin's flight tween. The coin stays hidden until the tween begins, and on
			/// completion it plays the hit sound and is destroyed.
			/// </summary>
			private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
			{
				var coin = Instantiate(prefab) as GameObject;
				coin.SetActive(false);
				coin.transform.position = fromPosition;

				GoTween tween = coin.transform.positionTo(duration, toPosition);

				tween.setOnBeginHandler(t =>
				{
					coin.SetActive(true);
				});

				tween.setOnCompleteHandler(t =>
				{
					SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
					DestroyImmediate(coin.gameObject);
				});

				return tween;
			}

          
         /// <summary>
         /// The count holder is hidden for zero or negative counts, but the text is updated in
         /// every case.
         /// </summary>
         public void setInboxMessagesCount(int count)
         {
             if (0 < count)
             {
                 inboxMessageCountHolder.SetActive(true);
             }
             else
             {
                 inboxMessageCountHolder.SetActive(false);
             }
             inboxTextComponent.text = count.ToString();
		 }

         /// <summary>
         /// Records the progress for a tracked stage, raises OnDownloadProgressChange and updates
         /// every instantiated button of that stage.
         /// </summary>
         public override void setStageDownloadProgress(string stageName, float progress)
         {
             if (stageDownloadInfoDict.ContainsKey(stageName))
             {
                 stageDownloadInfoDict[stageName].downloadProgress = progress;
             }
             if (OnDownloadProgressChange != null)
             {
                 OnDownloadProgressChange(stageName, progress);
             }

             if (machineButtonsDictionary.ContainsKey(stageName))
             {
                 foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                 {
                     // A button not yet in downloading state is switched over once progress is
                     // above zero, which covers buttons that missed onStageDownloadStarted.
                     if (!machineButton.isDownloading && 0 < progress)
                     {
                         machineButton.onStageDownloadStarted();
                     }
                     machineButton.setStageDownloadProgress(progress);
                 }
             }
         }

         /// <summary>
         /// Stops tracking the stage and raises OnDownloadComplete. On failure the buttons are told
         /// only after the failure popup closes; on success they are told at once.
         /// </summary>
         public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
         {

             if (stageDownloadInfoDict.ContainsKey(stageName))
             {
                 stageDownloadInfoDict.Remove(stageName);
             }

             if (OnDownloadComplete != null)
             {
                 OnDownloadComplete(stageName, downloadSucceeded);
             }
             // Buttons are looked up when the popup closes, so the ones on the page at that time
             // get the result.
             if (downloadSucceeded == false)
             {
                 ShowDownloadFailedPopup(() =>
                                         {
                                             if (machineButtonsDictionary.ContainsKey(stageName))
                                             {
                                                 foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                                                 {
                                                     machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
                                                 }
                                             }

                                         });
             }
             else if (machineButtonsDictionary.ContainsKey(stageName))
             {
                 foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                 {
                     machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
                 }
             }
         }

        /// <summary>
        /// Only failures act here: the lobby UI is re-enabled and the failure popup is shown with
        /// no close action.
        /// </summary>
        public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
        {
            if (!downloadSucceeded)
            {
                SetUIStatus(true);
                ShowDownloadFailedPopup(null);
            }
        }

        /// <summary>
        /// Instantiates the failure popup under this object and runs onClose, when given, after the
        /// popup reports that it has closed.
        /// </summary>
        void ShowDownloadFailedPopup(Action onClose)
        {
            GameObject popupGO = Instantiate(_downloadFailedPopupPrefab) as GameObject;

            popupGO.transform.parent = transform;

            Vector3 popupPosition = popupGO.transform.position;
            // Moving the popup 10 units lower in z separates it from the lobby content in depth.
            popupPosition.z -= 10;
            popupGO.transform.position = popupPosition;

            IDownloadFailedPopup popup = (IDownloadFailedPopup)popupGO.GetComponent(typeof(IDownloadFailedPopup));

            popup.Show(() =>
            {
                if (onClose != null)
                {
                    onClose();
                }
            });
                  
        }
         
        /// <summary>
        /// This lobby has no launch animation; the completion callback runs at once.
        /// </summary>
        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            onComplete();
        }
         
        public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
        {
        }


        /// <summary>
        /// Starts tracking the stage at progress 0 and switches its instantiated buttons into
        /// downloading state. Calling it again for a stage that is still tracked throws, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        public override void onStageDownloadStarted(string stageName)
         {
            StageDownloadInformation downloadInfo = new StageDownloadInformation();
            downloadInfo.downloadProgress = 0;
            downloadInfo.isDownloading = true;
            stageDownloadInfoDict.Add(stageName, downloadInfo);

            if (machineButtonsDictionary.ContainsKey(stageName))
             {
                 foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
                 {
                     machineButton.onStageDownloadStarted();
                 }
             }
         }

         /// <summary>
         /// Enables or disables the top-level buttons and every instantiated machine button
         /// together.
         /// </summary>
         public override void SetUIStatus(bool enabled)
         {
             openStoreButton.enabled = enabled;
             collectButton.setEnabled(enabled);
             settingsButton.enabled = enabled;
             if (moreGamesButton != null)
             {
                 moreGamesButton.enabled = enabled;
             }
             competitionInfoButton.enabled = enabled;
             foreach (List<PandaSlotsLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
             {
                 foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonList)
                 {
                     machineButton.setButtonStatus(enabled);
                 }
             }

         }

		public override void setStageDownloadStatus( string stageName, bool isDownloading )
		{
			if( machineButtonsDictionary.ContainsKey( stageName ) )
			{
				foreach( PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[ stageName ] )
				{
					machineButton.setStageDownloadStatus( isDownloading );
				}
			}
		}
			
		/// <summary>
		/// True only while a button for the stage is instantiated on the current page.
		/// </summary>
		public override bool ShouldEnterStageAfterDownload(string stageName)
		{
			if (machineButtonsDictionary.ContainsKey(stageName))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Saves the current tab and its scroll position before reporting the press, so the next
		/// Awake and clearMachines restore this view.
		/// </summary>
		private void onMachineButtonPress(PandaSlotsLobbyMachineButton machineButton)
		{
			if(m_currentTween != null)
				m_currentTween.complete();

			_persistentData.tabTypeToContainerPositionDict[CurrentTabType] = machineButtonsContainer.transform.localPosition;
			_persistentData.m_currentTabType = CurrentTabType;

			OnMachinePress(machineButton.machineName);
		}
		
		/// <summary>
		/// Forwards only actions that change membership, so adding an existing favorite or removing
		/// a missing one is ignored.
		/// </summary>
		private void onMachineFavoritePress(PandaSlotsLobbyMachineButton machineButton, Lobby.eFavoriteMachineAction action)
		{
			List<string> favoritesList = tabProvider.getMachinesListForTab(eTabType.FAVORITES);
			
			bool isFavoriteActionAndMachineIsNotInFavorites = action == Lobby.eFavoriteMachineAction.AddedMachineToFavorites && !favoritesList.Contains(machineButton.machineName);
			bool isAntiFavoriteActionAndMachineIsInFavorites = action == Lobby.eFavoriteMachineAction.RemovedMachineFromFavorites && favoritesList.Contains(machineButton.machineName); 
			
			if(isFavoriteActionAndMachineIsNotInFavorites || isAntiFavoriteActionAndMachineIsInFavorites)
			{
				OnMachineFavoritePress(machineButton.machineName);

				// On the Favorites tab the page is rebuilt, so a removed favorite disappears and
				// an emptied list shows the instructions.
				if(CurrentTabType == eTabType.FAVORITES)
				{
					clearMachines();
					populateMachines();
				}
			}
		}

		void onOpenStorePress()
		{
			OnOpenStore();
		}

		void OnOpenPremiumStorePress()
		{
			OnOpenPremiumStore();
		}

		/// <summary>
		/// Level takes precedence: level 5 gives "5". With level 0 and balance 50000, the balance
		/// formatted by Tools.getNumericFormatString is used. When both are 0 or less, the result
		/// is empty.
		/// </summary>
		protected override string getLockedString(int requiredLevel, long requiredBalance) 
		{	
			if(requiredLevel > 0)
			{
				return requiredLevel.ToString();	
			}

			if (requiredBalance > 0)
			{
				return Tools.getNumericFormatString(requiredBalance);
			}

			return string.Empty;
		}
		
		/// <summary>
		/// Removes the handlers wired in Awake and Start, and the race tab and more-games handlers
		/// if present. Clearing balanceText makes the shoot-coins-from-position methods do nothing
		/// afterwards.
		/// </summary>
		void OnDestroy()
		{
			AppEnvironment.instance.featuredMachineManager.onMachineTimeUpdate -= updateTimedUnlockedLayer;
			openStoreButton.OnClick -= onOpenStorePress;
			openPremiumStoreButton.OnClick -= OnOpenPremiumStorePress;

			collectButton.OnCollectPress -= onCollectPress;

			settingsButton.OnClick -= onSettingsPress;

			if (moreGamesButton != null)
			{
				moreGamesButton.OnClick -= onMoreGamesPress;
			}

			competitionInfoButton.OnClick-=onCompetitionInfoPress;

			scrollArea.OnScroll-=onScrollingAreaScroll;
            m_VideoPromotionBtn.OnClick -= onVideoAdBtnClicked;

            homeAllButton.OnClick-=onHomeAllButtonClick;

			popularTabButton.OnClickUIItem-=onTabClick;
			allTabButton.OnClickUIItem-=onTabClick;
			recentTabButton.OnClickUIItem-=onTabClick;
			favoritesTabButton.OnClickUIItem-=onTabClick;
			
			balanceText = null;
		}
        
        [SerializeField]
        private GameObject m_pandaRaceNotActivePrefab;
        
        [SerializeField]
        private GameObject m_pandaRaceNoInternetConnection;

        /// <summary>
        /// Race indications created by SetupCompetitionMachines; entries may already be destroyed,
        /// so readers must allow for null.
        /// </summary>
        List<GameObject> m_ActiveRaceIndiciations = new List<GameObject>();

        public void showRaceNotActive()
        {
            Instantiate(m_pandaRaceNotActivePrefab);
        }

        public void showRaceNoConnection()
        {
            Instantiate(m_pandaRaceNoInternetConnection);
        }
        #region VideoAd

        public Action OnVideoAdBtnClicked;
        public void showVideoPromotion()
        {
            m_VideoPromotionBtn.gameObject.SetActive(true);
        }

        public void hideVideoPromotion()
        {
            m_VideoPromotionBtn.gameObject.SetActive(false);
        }

        void onVideoAdBtnClicked()
        {
            if(OnVideoAdBtnClicked != null)
            {
                OnVideoAdBtnClicked();
            }
            
        }

        #endregion

        /// <summary>
        /// Returns progressive jackpot buttons from the current page only; slots not yet populated
        /// are not included.
        /// </summary>
        public List<PandaSlotsLobbyMachineButton> getMachineSettingsForProgressiveJackpotMachines()
        {
            List<PandaSlotsLobbyMachineButton> list = new List<PandaSlotsLobbyMachineButton>();
            foreach(string machine in machineButtonsDictionary.Keys)
            {
                foreach (PandaSlotsLobbyMachineButton button in machineButtonsDictionary[machine])
                {
                    if (button.hasProgressiveJackpots)
                    {
                        list.Add(button);
                    }
                }
            }
            return list;
        }

	    public override void OnShowDailyBonus(string resourceRequestTag, Player player, Action<long> onFBconnectDone, Action<long> onDailyBonusWin)
	    {

	    }

        /// <summary>
        /// World position of the video promotion button.
        /// </summary>
        public Vector3 getVideoButtonPosition()
        {
            return m_VideoPromotionBtn.gameObject.transform.position;
        }
	}
}
