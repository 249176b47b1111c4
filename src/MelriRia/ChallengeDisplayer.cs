/*
 * Shows a trail challenge's progress bar on a slot machine, along with the screens that open from
 * it. Create builds the bar from a prefab, parents it under the machine and hands the constructor
 * data to the bar animator; Start then records which milestones were already reached. The
 * spin-start and spin-end hooks toggle isDuringSpin, which blocks clicking through to the
 * description screen while the reels run. DisplaySideExperience turns a challenge win into the
 * barAnimation coroutine. That coroutine either animates the bar or, for an end-screen win, opens
 * the completion screen and records newly completed milestones, which getStageDataByContext later
 * reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Of the ISideExperienceDisplayer members, the bet, swipe, follow-up, auto-spin, free-spin and
	/// win-gain hooks are empty here. Only the spin start and end hooks, win display, initial state
	/// and stage data do work.
	/// </summary>
	public class ChallengeDisplayer : MonoBehaviour, ISideExperienceDisplayer 
	{
		/// <summary>
		/// Never invoked in this class. It is only forwarded, to the map screen on click and to the
		/// completion screen's leaderboard setup.
		/// </summary>
		public System.Action OnFBConnect;

		private MachineSettings					m_MachineSettings;

		//CHALLENGE MEMBERS:
		private IChallengeProgressBarAnimator	m_BarAnimator;
		private ChallengeConstructorData		m_ChallengeConstructorData;
		private Player							m_player;
		private tk2dUIItem						challengeDisplayerButton;
		private string							m_MachineTag;
		private bool							m_isChallengeComplete;
		private System.Action					m_OnChallengeCompleteCallBack;
		private GameObject						m_parentGameObject;
		private long							m_PendingRewardSum;
		private int								m_PreviousAccumulated;

		/// <summary>
		/// Milestones already reached when Start ran. setCompletionStateForMilestones skips these,
		/// so only milestones reached afterwards count as completed.
		/// </summary>
		private bool didStartWithFirstMilestone;
		private bool didStartWithSecondMilestone;
		private bool didStartWithThirdMilestone;

		/// <summary>
		/// Milestones first reached during this session, reported by getStageDataByContext for
		/// START_TRAIL.
		/// </summary>
		private bool didCompleteFirstMilestone;
		private bool didCompleteSecondMilestone;
		private bool didCompleteThirdMilestone;

		/// <summary>
		/// True between DisplaySideExperienceOnSpinStart and DisplaySideExperienceOnSpinEnd; clicks
		/// on the bar are ignored while it is set.
		/// </summary>
		private bool	isDuringSpin;

		public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
		{
            
		}

		/// <summary>
		/// Loads the bar prefab by the data's prefabRequestTag, instantiates it, adds this
		/// component and fills its fields. The prefab must carry an IChallengeProgressBarAnimator,
		/// since that animator's Create is called straight away. On an active object, Awake runs
		/// inside AddComponent before any of these fields are set, so Awake must not read them.
		/// </summary>
		public static ISideExperienceDisplayer Create(	Player									player, 
														MachineSettings 						machine_settings,
														ChallengeConstructorData 				challengeConstructorData,
														string									machineTag,
														GameObject								parent,
														System.Action							onChallengeComplete)
		{
			GameObject challengeProgressBarPrefab				= ResourceManager.sharedManager.LoadPrefab("ChallengeProgressBarPrefab", challengeConstructorData.prefabRequestTag);
			GameObject challengeProgressBarObject 				= Object.Instantiate(challengeProgressBarPrefab) as GameObject;
			ChallengeDisplayer challengeProgressBarComponent	= challengeProgressBarObject.AddComponent<ChallengeDisplayer>();
			challengeProgressBarComponent.m_MachineTag 			= machineTag;
			challengeProgressBarComponent.m_parentGameObject 	= parent;
			challengeProgressBarComponent.m_OnChallengeCompleteCallBack = onChallengeComplete;
			// Parenting under the machine object makes the bar follow it and be destroyed along
			// with it.
			challengeProgressBarObject.transform.parent 		= parent.transform;

			challengeProgressBarComponent.m_MachineSettings 	= machine_settings;

			challengeProgressBarComponent.m_BarAnimator 		= challengeProgressBarObject.GetComponent<IChallengeProgressBarAnimator>();
			challengeProgressBarComponent.m_ChallengeConstructorData 	= challengeConstructorData;

			challengeProgressBarComponent.m_BarAnimator.Create(challengeConstructorData, machine_settings);
			challengeProgressBarComponent.m_player				= player;

			return challengeProgressBarComponent;
		}

		/// <summary>
		/// Only looks up a component on the same object, because Create has not yet assigned
		/// anything. Without a tk2dUIItem the bar simply has no click behaviour.
		/// </summary>
		private void Awake()
		{
			challengeDisplayerButton = GetComponent<tk2dUIItem>();
			if (challengeDisplayerButton != null)
			{
				challengeDisplayerButton.OnClick += ChallengeDisplayerButton_OnClick;
			}
		}

		/// <summary>
		/// Start runs after Create has returned, so the constructor data is set. Reading indexes 0
		/// to 2 means the data needs at least three milestones. Example: with targets 10, 20, 30
		/// and accumulated 20, the first and second milestones are marked as already reached.
		/// </summary>
		private void Start() {
			if (m_ChallengeConstructorData.targetMilestones[2].target <= m_ChallengeConstructorData.accumulated) {
				didStartWithThirdMilestone = true;
			}
			if (m_ChallengeConstructorData.targetMilestones[1].target <= m_ChallengeConstructorData.accumulated) {
				didStartWithSecondMilestone = true;
			}
			if (m_ChallengeConstructorData.targetMilestones[0].target <= m_ChallengeConstructorData.accumulated) {
				didStartWithFirstMilestone = true;
			}
		}

		private void ChallengeDisplayerButton_OnClick()
		{
			if(isDuringSpin)
			{
				return;
			}
			challengeDisplayerButton.GetComponent<PandaChallengeProgressBarAnimator>().playClick();

			GameObject challengeDescriptionScreen	= ResourceManager.sharedManager.LoadPrefab("ChallengeInMachineDescriptionScreen",
				m_ChallengeConstructorData.prefabRequestTag);
			GameObject challengeDescriptionObject	= Object.Instantiate(challengeDescriptionScreen) as GameObject;

			IChallengeDetailsDisplay challengeDetailsDisplay = challengeDescriptionObject.GetComponent(typeof(IChallengeDetailsDisplay)) as IChallengeDetailsDisplay;

			// Copies the bar's displayed value back into the shared data, so the description
			// screen shows the same count as the bar rather than an older one.
			m_ChallengeConstructorData.accumulated = m_BarAnimator.currentAccumlated;
			challengeDetailsDisplay.Display(m_ChallengeConstructorData, m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS, m_ChallengeConstructorData.prefabRequestTag);

			PandaTrailMapChallengeScreen mapChallengeScreen = challengeDescriptionObject.GetComponent<PandaTrailMapChallengeScreen>();

			// Only trail-map variants of the description prefab have this component. For them the
			// data is wrapped in PandaTrailChallengesData, the machine and lobby tags are copied
			// over, and the main button just closes the screen.
			if (mapChallengeScreen != null) {
				PandaTrailChallengesData trailChallengesData = new PandaTrailChallengesData(m_ChallengeConstructorData);
				trailChallengesData.machine = m_ChallengeConstructorData.challengeMachineTag;
				trailChallengesData.lobbyTag = m_ChallengeConstructorData.lobbyTag;
				mapChallengeScreen.setupScreenFromChallengeDetails(trailChallengesData, m_player, OnFBConnect);
				mapChallengeScreen.onMainButtonClick = delegate {
					mapChallengeScreen.Close();
				};
			}

			AnalyticsManager.sharedManager().reportEventWithStandardParameters(
				"TRAIL_DISPLAY_INTERACTION",
				new Dictionary<string, string>{ {"INTERACTION", "CLICKED_SIDE_BAR"} });
		}

		public void SetOnDisplayWinGain(System.Action<long> onWinGain)
		{

		}

		/// <summary>
		/// Subscribed as the completion screen's onBalanceRefresh handler. It needs a Machine
		/// component on the parent object.
		/// </summary>
		public void refreshBalance() {
			m_parentGameObject.GetComponent<Machine>().machineGUI.setBalance(m_player.getBalance(), 3f);
		}

		/// <summary>
		/// Started by DisplaySideExperience; calling onComplete ends the win display. The first
		/// yield delays all of the work by one frame.
		/// </summary>
		private IEnumerator barAnimation(ChallengeWin win, System.Action onComplete, bool stopSpinPressed)
		{
			yield return null;

			if(win.isEndScreenWin)
			{
				GameObject challengeCompleteScreen = ResourceManager.sharedManager.LoadPrefab("ChallengeCompleteScreen",
					m_ChallengeConstructorData.prefabRequestTag);
				GameObject challengeCompleteObject = Object.Instantiate(challengeCompleteScreen) as GameObject;
				IChallengeWinScreen screen = challengeCompleteObject.GetComponent<IChallengeWinScreen>();
				screen.setupLeaderboardForWinScreen(m_ChallengeConstructorData, m_player, OnFBConnect);

				SoundManager.sharedManager().stopSpinSound();

				// Reads the animator's current value directly, so it counts the milestones the bar
				// has reached by now.
				setCompletionStateForMilestones();

				screen.onBalanceRefresh += refreshBalance;

				m_ChallengeConstructorData.accumulated = m_BarAnimator.currentAccumlated;
				IChallengeDetailsDisplay challengeDetailsDisplay = challengeCompleteObject.GetComponentInChildren(typeof(IChallengeDetailsDisplay)) as IChallengeDetailsDisplay;

				ITrailMachineLockComponent iTrailMachineLockComponent = challengeCompleteObject.GetComponentInChildren(typeof(ITrailMachineLockComponent)) as ITrailMachineLockComponent;

				// The lock logic runs only when both components are found. If play must be
				// disabled, the details view is hidden and the screen locks play; otherwise the
				// details are shown and the lock view is hidden.
				if (iTrailMachineLockComponent != null && challengeDetailsDisplay != null) {
					iTrailMachineLockComponent.setPlayerDetails(m_player.getLevel(), m_player.getBalance());
					PandaTrailChallengesData trailChallengesData = new PandaTrailChallengesData(m_ChallengeConstructorData);
					trailChallengesData.machine = m_ChallengeConstructorData.challengeMachineTag;
					iTrailMachineLockComponent.setMachineComponent(trailChallengesData);

					if (iTrailMachineLockComponent.getShouldDisablePlay()) {
						challengeDetailsDisplay.getGameObject().SetActive(false);
						screen.lockMachinePlay();
					} else {
						challengeDetailsDisplay.Display(m_ChallengeConstructorData, m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS, m_ChallengeConstructorData.prefabRequestTag);

						iTrailMachineLockComponent.getGameObject().SetActive(false);
					}
				}

				// The first callback finishes the win display and adds the win amount to the shown
				// balance. The second runs the onChallengeComplete action given to Create.
				screen.Create(win, m_ChallengeConstructorData, delegate {
					onComplete();
					m_parentGameObject.GetComponent<Machine>().machineGUI.addToDisplayedBalance(win.getWinAmount());
				}, delegate {
					m_OnChallengeCompleteCallBack();
				});
			}
			else
			{
				// A win that completes the challenge waits for the bar animation before calling
				// onComplete. Any other win lets the bar keep animating while the spin flow moves
				// on.
				if(win.wasChallengeCompleted)
				{
					yield return StartCoroutine(m_BarAnimator.AnimateProgress(win, stopSpinPressed));
				}
				else
				{
					StartCoroutine(m_BarAnimator.AnimateProgress(win, stopSpinPressed));
				}
				onComplete();
			}
		}

		/// <summary>
		/// Flags a milestone only if it was not reached at Start and the bar has now reached it.
		/// Example: starting at 15 with targets 10, 20, 30 and the bar at 25, only
		/// didCompleteSecondMilestone is set.
		/// </summary>
		private void setCompletionStateForMilestones() {
			if (!didStartWithThirdMilestone && m_BarAnimator.currentAccumlated >= m_ChallengeConstructorData.targetMilestones[2].target) {
				didCompleteThirdMilestone = true;
			}

			if (!didStartWithSecondMilestone && m_BarAnimator.currentAccumlated >= m_ChallengeConstructorData.targetMilestones[1].target) {
				didCompleteSecondMilestone = true;
			}

			if (!didStartWithFirstMilestone && m_BarAnimator.currentAccumlated >= m_ChallengeConstructorData.targetMilestones[0].target) {
				didCompleteFirstMilestone = true;
			}
		}

		/// <summary>
		/// Only side-experience wins of type CHALLENGE_WIN start the coroutine; other side-win
		/// types are ignored and non-side wins are logged. onWinEnd always receives 0, while the
		/// completion-screen path adds its amount to the displayed balance itself.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
		{
			if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExpWin = (ISideExperienceWin)win;
				if(sideExpWin.getSideWinType() == SIDE_WIN_TYPE.CHALLENGE_WIN)
				{
					ChallengeWin challengeWin = (ChallengeWin)win;

					List<IChallengeSymbolData> list = challengeWin.GetSymbolsChallengeData();

					List<Symbol> symbols = new List<Symbol>();

					foreach(IChallengeSymbolData symbolData in list)
					{
						symbols.Add(symbolData.Symbol);
					}
					StartCoroutine(barAnimation(challengeWin, delegate {
						onWinEnd(0);
					}, isStopSpinPressed));
				}
			}
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
			isDuringSpin = true;
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {		}

		public void DisplaySideExperienceOnSpinEnd() {
			isDuringSpin = false;
		}

		/// <summary>
		/// Opens the challenge open screen under the machine and waits for its Go click.
		/// </summary>
		public void DisplayInitialState(ResultSet spinResult) 
		{
			ChallengeOpenScreen challengeOpenScreen = ChallengeOpenScreen.Create(m_ChallengeConstructorData, 
												m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS,
				m_ChallengeConstructorData.prefabRequestTag);

			challengeOpenScreen.transform.parent = m_parentGameObject.transform;

			challengeOpenScreen.onGoClick += onChallengeOpenScreenGoClick;
		}

		public void DisplayInitialState(CompositeResultSet compResultSet) 
		{
		}

		/// <summary>
		/// Shows the first-time screen at most once per lobbyTag: only when a screen name is set
		/// and the player has not seen it yet. It is marked as seen as soon as it opens. The next
		/// click on the bar destroys it, and the null check covers a screen that was already
		/// destroyed.
		/// </summary>
		private void onChallengeOpenScreenGoClick() 
		{
			if (m_ChallengeConstructorData.firstTimeExperienceScreenName != string.Empty && 
				!m_player.trailData.didPlayerSeeFirstTimeExpMachine(m_ChallengeConstructorData.lobbyTag)) 
			{
				GameObject firstTimeExpPrefab = ResourceManager.sharedManager.LoadPrefab(
					m_ChallengeConstructorData.firstTimeExperienceScreenName, m_ChallengeConstructorData.lobbyTag);
				GameObject firstTimeExp = Object.Instantiate(firstTimeExpPrefab) as GameObject;
				m_player.trailData.setFirstTimeExpMachineSeen(m_ChallengeConstructorData.lobbyTag);

				challengeDisplayerButton.OnClick += delegate { 
					if (firstTimeExp != null) {
						Destroy(firstTimeExp);
					}
				};
			}
		}

		/// <summary>
		/// The win must be an ISideExperienceWin, because it is cast without a check. Returns true
		/// only for CHALLENGE_WIN.
		/// </summary>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			ISideExperienceWin sideExpWin = (ISideExperienceWin)win;
			if(sideExpWin.getSideWinType() == SIDE_WIN_TYPE.CHALLENGE_WIN)
			{
				return true;
			}
			return false;
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		
		public void OnMachineExit()
		{
			
		}

		/// <summary>
		/// Only START_TRAIL gets data: the three session completion flags plus the challenge id.
		/// Every other context gets null.
		/// </summary>
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			if (context == MachineStageDataContext.START_TRAIL) {
				ChallengeStageResponse challengeStageResponse = 
					new ChallengeStageResponse(didCompleteFirstMilestone,
												didCompleteSecondMilestone,
												didCompleteThirdMilestone,
												m_ChallengeConstructorData.id);
				return challengeStageResponse;
			}
			return null;
		}

		public bool shouldDisableQuickSpin { get; set; }
		public bool shouldDisableStopSpin { get; set; }

		#region SwipeDisplayer Methods
		public void onBetUpPressed() {

		}

		public void onBetDownPressed() {

		}

		public void onMaxBetPressed() {

		}
		#endregion

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
            
        }
	}
}
