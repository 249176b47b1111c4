/*
 * Tracks one trail challenge through a slot machine's spin pipeline and pays out its milestone
 * rewards. The constructor picks an IChallenge implementation by challenge type and seeds it with
 * the saved score. The spin hooks (after calculation, after cascade, and at flying-sack or bonus
 * end) let that challenge rescore from the result, then call updateChallengeProgress. That method
 * compares the new score with m_PreviousAccumulated, adds ChallengeResultData to the result set,
 * credits the player for every milestone crossed, saves locally, notifies the server and reports
 * analytics. Most other ISideExperience members do nothing or return fixed values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class ChallengeManager : ISideExperience
	{
		/// <summary>
		/// Set by the latest progress update that crossed a milestone. canCompleteExperience reads
		/// it and Reset clears it.
		/// </summary>
		private bool m_PendingChallengeComplete;
		private long m_challengeWin;
		private string m_machineTag;
		private eChallengeType m_ChallengeType;
		private eChallengeRewardType	m_challengeRewardType;
		private ChallengeProgressionData data;
		private IChallenge m_Challenge;
		/// <summary>
		/// Score seen at the last progress update. A milestone pays only when its target lies above
		/// this value and at or below the new score.
		/// </summary>
		private int		m_PreviousAccumulated;
		/// <summary>
		/// Summed reward from the last update that increased the score. It is credited to the
		/// player immediately; this copy feeds the result data and analytics.
		/// </summary>
		private long	m_PendingReward;
		private IPlayer m_Player;
		/// <summary>
		/// Copy of the data's milestones used for rewards. updateChallengeReportId reads the data's
		/// own array instead.
		/// </summary>
		private List<ChallengeConstructorData.ChallengeTargetMilestone>	m_TargetMilestones;
		private int m_ActiveTargetMilestoneIndex;
		private ChallengeMangerOdds challengeMangerOdds = new ChallengeMangerOdds();
		/// <summary>
		/// Created with null; saveProgression writes the challenge state through it.
		/// </summary>
		private ChallengeSavedStateController	m_ChallengeProgressController;

		private string challengeId;
		private string trailId;
		private ChallengeConstructorData challengeData;

		private float regularStageRewardFactor;

		/// <summary>
		/// Tuning values for CalculateReward. The bronze, silver and gold percentages apply to
		/// milestone indexes 0, 1 and 2.
		/// </summary>
		private const float ADVENTURE_MODE_REWARD_LEVEL_LINEAR_FACTOR = .02f;
		private const float ADVENTURE_MODE_REWARD_LEVEL_EXP_FACTOR = 3f;
		private const float ADVENTURE_MODE_REWARD_LEVEL_BASE_VALUE = 500f;
		private const float ADVENTURE_MODE_BRONZE_CHALLENGE_REWARD_PERCENTAGE = 0.2f;
		private const float ADVENTURE_MODE_SILVER_CHALLENGE_REWARD_PERCENTAGE = 0.3f;
		private const float ADVENTURE_MODE_GOLD_CHALLENGE_REWARD_PERCENTAGE = 0.5f;

		public void setPlayer(IPlayer player)
		{
			m_Player = player;
		}

		/// <summary>
		/// Each challenge type gets either a fresh ChallengeProgressionData or the whole
		/// constructor data. Both the challenge's score and m_PreviousAccumulated start from the
		/// saved value, so earlier progress is not paid again.
		/// </summary>
		public ChallengeManager(ChallengeConstructorData challengeData, string machineTag, IPlayer player)
		{
			m_Player = player;
			m_ChallengeProgressController = new ChallengeSavedStateController(null);

			m_machineTag = machineTag;
			m_TargetMilestones	= new List<ChallengeConstructorData.ChallengeTargetMilestone>(challengeData.targetMilestones);
			challengeId = challengeData.id;
			m_challengeWin		= challengeData.ChallengeReward;

			m_ChallengeType	= challengeData.ChallengeType;
			m_challengeRewardType	= challengeData.ChallengeRewardType;
			regularStageRewardFactor = challengeData.regularStageRewardFactor;

			ChallengeProgressionData challengeProgressionData = new ChallengeProgressionData();

			switch(challengeData.ChallengeType)
			{ 
			case eChallengeType.BIG_WIN_CHALLENGE:
				m_Challenge = new BigWinChallenge(challengeData.target, BIG_WIN_TYPE.BIG_WIN, challengeProgressionData);
				break;
			case eChallengeType.MEGA_WIN_CHALLENGE:
				m_Challenge = new BigWinChallenge(challengeData.target, BIG_WIN_TYPE.MEGA_WIN, challengeProgressionData);
				break;
			case eChallengeType.ULTRA_WIN_CHALLENGE:
				m_Challenge = new BigWinChallenge(challengeData.target, BIG_WIN_TYPE.ULTRA_WIN, challengeProgressionData);
				break;
			case eChallengeType.BONUS_SCORE_CHALLENGE:
				m_Challenge = new BonusScoreChallenge(challengeData.target, challengeProgressionData);
				break;
			case eChallengeType.GENIE_CHALLENGE:
				m_Challenge = new GenieChallenge(challengeData.target, challengeProgressionData);
				break;
			case eChallengeType.FLYING_SACK_CHALLENGE:
				m_Challenge = new FlyingSackChallenge(SackWinType.SMALL, challengeData.target, challengeProgressionData);
				break;
			case eChallengeType.FLYING_DIAMOND_CHALLENGE:
				m_Challenge = new FlyingSackChallenge(SackWinType.BIG, challengeData.target, challengeProgressionData);
				break;
			case eChallengeType.SYMBOL_COLLECTION_CHALLENGE:
				m_Challenge = new SymbolCollectionChallenge(challengeData);
				break;
			case eChallengeType.WINNING_SPINS_CHALLENGE:
				m_Challenge = new WinningSpinsChallenge(challengeData);
				break;
			case eChallengeType.WIN_WITH_WILD_CHALLENGE:
				m_Challenge = new WinWithWildChallenge(challengeData);
				break;
			case eChallengeType.WINNING_STREAKS_CHALLENGE:
				m_Challenge = new WinningStreaksChallenge(challengeData);
				break;
			default:
				break;
			}
			m_Challenge.accumulated = challengeData.accumulated;
			m_PreviousAccumulated = challengeData.accumulated;
			trailId = challengeData.lobbyTag;
			this.challengeData = challengeData;
			updateChallengeReportId();
		}

		public void setCompositeActiveMachines(int[] activeMachinesIDs) {
			
		}

		public bool IsChallengeComplete
		{
			get
			{ 
				return m_PendingChallengeComplete;
			}
		}

		public long ChallengeReward
		{
			get
			{ 
				return m_challengeWin;
			}
		}





		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

		/// <summary>
		/// Sets the analytics challenge_id to the id plus the 1-based index of the first unreached
		/// milestone. Example: id c, targets 10, 20, 30 and score 15 give c_2. Once every milestone
		/// is reached, no suffix is added.
		/// </summary>
		private void updateChallengeReportId() {
			string challengeReport = this.challengeId;
			int activeMilestone = -1;

			for (int i = 0; i < challengeData.targetMilestones.Length; i++) {
				if (m_Challenge.accumulated < challengeData.targetMilestones[i].target) {
					activeMilestone = i;
					break;
				}
			}
			if (activeMilestone >= 0) {
				challengeReport += "_" + (activeMilestone + 1).ToString();
			}
			AnalyticsManager.sharedManager().setSharedParameter("challenge_id", challengeReport);
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
		}

		public void handleSpinResult(ISpinResult result) 
		{
		}

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}



		public void onGambleEnd(long gambleWin, long gambleBet)
		{

		}

		public void handleResultSet(ResultSet result)
		{
		}

		/// <summary>
		/// Stores the score in the player's trail data, and the completion flag and score through
		/// the saved-state controller.
		/// </summary>
		public void saveProgression()
		{
			m_Player.trailData.setTrailChallengeAccumulatedScore(challengeId, trailId, m_Challenge.accumulated);
			m_ChallengeProgressController.SaveChallengeState(challengeId, m_Challenge.IsChallengeComplete, m_Challenge.accumulated);
		}

		public virtual void sendUpdatePlayerChallengeDataToServer() 
		{
			TrailData.sendUpdatePlayerChallengeDataToServer(m_Player, challengeId, trailId, m_Challenge.accumulated);
		}

		#region ISideExperience Methods
		public void OnBeforeResultSetOddsGeneration()
		{
		}

		public bool canCompleteExperience()
		{
			return m_PendingChallengeComplete;
		}

		public bool canCompleteExperienceInCascade()
		{
			return true;
		}

		public long getReward() {
			return 0;
		}

		public void SetOddsData(List<OddsData> oddsData)
		{
		}

		/// <summary>
		/// Clears only the pending values from the last update; the score and m_PreviousAccumulated
		/// are kept.
		/// </summary>
		public void Reset() {
			m_PendingReward = 0;
			m_PendingChallengeComplete = false;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
		}

		/// <summary>
		/// The challenge scores the spin first, so the progress check sees the updated score.
		/// </summary>
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			m_Challenge.handleSpinAfterCalculation(resultSet, spentTotalBet, stickyWilds, winAmount, totalBet);

			updateChallengeProgress(resultSet);
		}

		void updateChallengeProgress(ResultSet resultSet) {
			// If the score did not rise, nothing is added, saved, paid or reported.
			if (m_PreviousAccumulated < m_Challenge.accumulated) {
				bool challengeComplete = false;
				long calculatedReward = 0;
				int milestoneTarget = 0;

				// Every milestone crossed in this one update pays. Example: going from 5 to 25
				// with targets 10, 20, 30 crosses indexes 0 and 1, sums both rewards and leaves
				// milestoneTarget at 20.
				for (int targetIndex = 0; targetIndex < m_TargetMilestones.Count; targetIndex++) 
				{
					if (m_TargetMilestones[targetIndex].target <= m_Challenge.accumulated)
					{
						if (m_PreviousAccumulated < m_TargetMilestones[targetIndex].target)
						{
							challengeComplete = true;

							calculatedReward += CalculateReward(m_TargetMilestones[targetIndex].reward, targetIndex, m_Player, regularStageRewardFactor);
							milestoneTarget = m_TargetMilestones[targetIndex].target;
						}
					}
				}

				m_PendingReward = calculatedReward;
				resultSet.AddSideExperienceResultData(new ChallengeResultData(challengeComplete, m_ChallengeType, m_PendingReward, m_Challenge.accumulated, milestoneTarget));

				// Saving and the server update happen on every rise in score, not only when a
				// milestone is completed.
				m_PreviousAccumulated = m_Challenge.accumulated;
				m_PendingChallengeComplete = challengeComplete;
				saveProgression();
				sendUpdatePlayerChallengeDataToServer();

				if(challengeComplete)
				{
					// The reward goes straight into the balance here; getReward returns 0.
					m_Player.addBalance(m_PendingReward);
					int milestoneCompleted = 0;
					// Maps milestoneTarget back to its index; if two targets are equal, the later
					// index wins.
					for (int j = 0; j < m_TargetMilestones.Count; j++) {
						if (m_TargetMilestones[j].target == milestoneTarget) {
							milestoneCompleted = j;
						}
					}

					AnalyticsManager.sharedManager().ReportSpin(m_PendingReward, 1, 0, "N/A", "challenge_complete", "N/A", 0);

					AnalyticsManager.sharedManager().reportEventWithStandardParameters(
						"TRAIL_CHALLENGE_COMPLETE", 
						new Dictionary<string, string>{ {"CHALLENGE_COMPLETED", challengeId},
						{"CHALLENGE_MILESTONE_COMPLETED", milestoneCompleted.ToString()}, 
						{"CHALLENGE_MILESTONE_REWARD", m_PendingReward.ToString()}});
				}

				updateChallengeReportId();

			}
		}

		/// <summary>
		/// The stageIndex argument receives a milestone's reward field. Example: at level 0,
		/// levelFactor is (ln 1 + 1)^3 = 1, and stageIndex 0 gives 500 × 1 × (9 + 6) = 7500.
		/// Milestone 1 takes 30%, which is 2250, rounded down to 2200, then scaled by the factor.
		/// Milestone indexes above 2 get 0%.
		/// </summary>
		public static long CalculateReward(int stageIndex, int milestone_index, IPlayer player, float calculationRewardFactor) {
			float percentageOfFlatReward = 0;
			switch (milestone_index) {
			case 0:
				percentageOfFlatReward = ADVENTURE_MODE_BRONZE_CHALLENGE_REWARD_PERCENTAGE;
				break;
			case 1:
				percentageOfFlatReward = ADVENTURE_MODE_SILVER_CHALLENGE_REWARD_PERCENTAGE;
				break;
			case 2:
				percentageOfFlatReward = ADVENTURE_MODE_GOLD_CHALLENGE_REWARD_PERCENTAGE;
				break;
			default:
				break;
			}

			float levelFactor = Mathf.Pow(Mathf.Log(player.getLevel() * ADVENTURE_MODE_REWARD_LEVEL_LINEAR_FACTOR + 1f) + 1f, ADVENTURE_MODE_REWARD_LEVEL_EXP_FACTOR);
			float targetFlatReward = ADVENTURE_MODE_REWARD_LEVEL_BASE_VALUE * levelFactor * ((9 * (stageIndex + 1)) + 6);
			float targetPrecentageReward = targetFlatReward * percentageOfFlatReward;
			// Dividing by 100, casting to long and multiplying back drops any remainder below a
			// hundred.
			long target = (long)(targetPrecentageReward / 100f) * 100;
			return (long)(target * calculationRewardFactor);
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
		{
		}

		public bool hasFollowUpSpin()
		{
			return false;
		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			// Cascades rescore the challenge, so one spin can cross several milestones across
			// successive calls.
			m_Challenge.HandleSpinResultAfterCascade(resultSet, cascadedSymbols);

			updateChallengeProgress(resultSet);
		}

		public void addSideExperienceInitialData(ResultSet resultSet)
		{
		}

		public int GetAdditionalFreeSpins()
		{
			return 0;
		}

		public void OnAddedFreeSpins(int freeSpins) {
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return challengeMangerOdds;
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
		{
			// Flying-sack and bonus endings score through their own challenge hooks, then run the
			// same progress check.
			m_Challenge.handleSpinResultOnFlyingSackEnd(spinResult);
			updateChallengeProgress(spinResult.resultSet);
		}

		public void OnAddBonusToSpinResult(ISpinResult spinResult)
		{
			m_Challenge.handleSpinResultOnBonusEnd(spinResult);
			updateChallengeProgress(spinResult.resultSet);
		}

		public void onSpinEnded(ISpinResult spinResult) {
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
			return false;
		}

		public long getNewBet(long bet) {
			return 0;
		}

		public void onMachineExit() {

		}

		public void onApplicationPause(bool isApplicationPaused) {

		}
		#endregion
	}
}
