using System.Collections;
using System;
using UnityEngine;

/**
 *  Displays a winning reward resulting from passing a challenge.
 */
namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class PandaChallengeCompleteScreen : MonoBehaviour, IChallengeWinScreen
	{	
		[SerializeField]
		private	GameObject m_TitleTextObject;	
		[SerializeField]
		private GameObject m_CahllengeCompleteObject;
		[SerializeField]
		private	GameObject m_RewardObject;
		[SerializeField]
		private	GameObject m_RewardTextObject;
		[SerializeField]
		private	GameObject m_FillMask;
		[SerializeField]
		private	GameObject m_TargetStarTextObject;
		[SerializeField]
		private	ParticleSystem m_RewardGainParticles;
		[SerializeField]
		private GameObject m_TargetOneStarObject;
		[SerializeField]
		private GameObject m_TargetTwoStarObject;
		[SerializeField]
		private GameObject m_TargetThreeStarObject;
		[SerializeField]
		private PandaTrailLeaderBoard leaderBoard;
		[SerializeField]
		private AudioClip winScreenSound;
		private ITextComponent m_RewardText;
		private ITextComponent m_TargetStarText;
		private ITextComponent m_TitleText;
		
		[SerializeField]
		private tk2dUIItem m_ResumeButton;
		[SerializeField] 
		private tk2dUIItem m_ExitButton;
		
		private Screen m_Screen;
		private Action m_OnClose;
		private Action m_OnCloseExit;
		private GameObject m_animatedStar;
		private Vector3 originalChallengeTitlePosition;
		
		/**
		 *  DisplayedReward
		 *  
		 *  Purpose: Simple get/set accessor for reward amount display.
		 *  
		 *  @return - Reward currently displayed. 
		 */
		public long DisplayedReward
		{
			get
			{
				return m_DisplayedReward;
			}
	
			set
			{
				m_DisplayedReward = value;
				m_RewardText.text = Tools.getNumericFormatString(m_DisplayedReward);
			}
		}
		
		public Action onBalanceRefresh { get; set; }
		
		private long m_DisplayedReward;
		private long m_Reward;
		private long m_Target;
		private int m_Accumulated;
		
		//----------------
		//  Unity Methods
		//----------------
		
		/**
		 *  Awake
		 */
		private void Awake()
		{
			m_Screen = GetComponent<Screen>();
			m_RewardText = m_RewardTextObject.GetComponent<ITextComponent>();
			m_TitleText = m_TitleTextObject.GetComponent<ITextComponent>();
			m_TargetStarText = m_TargetStarTextObject.GetComponent<ITextComponent>();
			originalChallengeTitlePosition = m_CahllengeCompleteObject.transform.localPosition;
			// The header starts 300 units above its resting position.
			// challengeCompleteHeaderAnimation tweens it down to the stored position.
			m_CahllengeCompleteObject.transform.localPosition = new Vector3(originalChallengeTitlePosition.x,originalChallengeTitlePosition.y+300,originalChallengeTitlePosition.z);
		}

		/**
		 *  Start
		 */
		private void Start()
		{
			Vector3 FillMaskLocalPosition = m_FillMask.transform.localPosition;
			// Start runs after Create has set m_Accumulated and m_Target. With m_Target at zero
			// the ratio would not be a number.
			FillMaskLocalPosition.x = positionFromProgress(m_Accumulated);
			m_FillMask.transform.localPosition = FillMaskLocalPosition;
			// All entry animations wait until the screen has finished sliding in.
			m_Screen.onFinishSlideIn += onScreenSlideFinished;
		}

		//-------------- New Functions --------------
		/**
		 *  Create
		 *  
		 *  Purpose: Creates the screen for display.
		 *  Called by Challenge object after being instantiated.
		 *  This populates the aesthetic data with the appropriate information from the progress bar data.
		 *  
		 *  @param win - reference to win.
		 *  @param data - datasheet for challenge, for assest population.
		 *  @param onClose - action to run on close of the window.
		 *  
		 */
		public void Create(ChallengeWin win, ChallengeConstructorData data, Action onClose, Action onCloseExit)
		{
			//set up variabbles
			m_Accumulated = win.accumulated;
			m_Target = win.target;
			
			//set delegates
			m_ResumeButton.OnClick += onResumeButtonClick;
			// These handlers are added on every call, so calling Create more than once would run
			// Close and the callbacks more than once per click.
			m_ExitButton.OnClick += onExitButtonClick;
			
			m_OnCloseExit = onCloseExit;
			m_OnClose = onClose;
			
			//assign reward
			m_Reward = win.getWinAmount();
			
			//set text for star meter
			setTextForAccumulation(data);
			
			//check which star has been earned and run animation
			//first star
			if(data.targetMilestones[0].target <= m_Accumulated)
			{
				m_TargetOneStarObject.SetActive(true);
				m_animatedStar = m_TargetOneStarObject;
			}
			else
			{
				m_TargetOneStarObject.SetActive(false);
			}
			
			//second star
			if(data.targetMilestones[1].target <= m_Accumulated)
			{
				m_TargetTwoStarObject.SetActive(true);
				m_animatedStar = m_TargetTwoStarObject;
			}
			else
			{
				m_TargetTwoStarObject.SetActive(false);
			}
			
			//third star
			if(data.targetMilestones[2].target <= m_Accumulated)
			{
				m_TargetThreeStarObject.SetActive(true);
				m_animatedStar = m_TargetThreeStarObject;
			}
			else
			{
				m_TargetThreeStarObject.SetActive(false);
			}
			
			// The newest star is hidden here so starAnimationCoroutine can fade and scale it in.
			// Lower stars stay visible.
			m_animatedStar.SetActive(false);
			
			//set titles
			m_TitleText.text = data.title;
		}
		
		/**
		 *  onResumeButtonClick
		 *  
		 *  Purpose: Closes the challenge window and activates resume call back.
		 */
		private void onResumeButtonClick()
		{
			m_Screen.Close();
			// The screen is closed before the callback runs. The callback is not null-checked, so
			// Create must have been called first.
			m_OnClose();
		}
		
		/**
		 *  onExitButtonClick
		 *  
		 *  Purpose: Closes the challenge window and activates exit call back.
		 */
		private void onExitButtonClick()
		{
			m_Screen.Close();
			m_OnCloseExit();
		}
		
		/**
		 *  positionFromProgress
		 *  
		 *  purpose: Calculates the placement on the bar for the progress indicator.
		 *  
		 *  @param - the count of symbols collected for the challenge.
		 *  @return - the position along the bar.
		 */
		private float positionFromProgress(int accumulated)
		{	//three bars to target sized from -211 to 211
			// The ratio is clamped to 0..1. For example, 15 of 20 gives -211 + 0.75 × 422 = 105.5.
			return -211f + Mathf.Clamp01((float)accumulated/(float)m_Target) * 422f;	
		}
						
		/**
		 *  OnDestroy
		 *  
		 *  Produpose: For cleanup. Kill all tweens from GoKit.
		 */
		private void OnDestroy()
		{
			// Tweens created in fountainRoutine target this component, so they are killed with it.
			Go.killAllTweensWithTarget(this);
		}
		
		/**
		 *  lockMachinePlay
		 *  
		 *  purpose: For locking out challenge machine from being played immediately.
		 *  	In challenge win case this is done to make sure the player has to spin before receiving another win.
		 */
		public void lockMachinePlay()
		{
			m_ResumeButton.gameObject.SetActive(false);
			// Hides Resume and shifts Exit halfway toward it. If the buttons are 200 units apart,
			// Exit moves 100 units.
			Vector3 distance = (m_ExitButton.gameObject.transform.position - m_ResumeButton.gameObject.transform.position);
			Vector3 oldPosition = m_ExitButton.gameObject.transform.position;
			m_ExitButton.transform.position = new Vector3(oldPosition.x-distance.x/2,oldPosition.y,oldPosition.z);
		}
		
		/**
		 *  setupLeaderboardForWinScreen
		 *  
		 *  Purpose: Interface implementation.  Initializes leaderboard model for display
		 *  	on the win screen.
		 *  
		 *  @param m_ChallengeConstructorData - Challenge that was won.
		 *  @param m_player - Player data
		 *  @param onFBConnect - Facebook connect button delegate.
		 */
		public void setupLeaderboardForWinScreen(ChallengeConstructorData m_ChallengeConstructorData, Player m_player,Action onFBConnect)
		{
			PandaTrailChallengesData challengeModel = new PandaTrailChallengesData(m_ChallengeConstructorData);
			challengeModel.machine = m_ChallengeConstructorData.challengeMachineTag;
			challengeModel.lobbyTag = m_ChallengeConstructorData.lobbyTag;
			leaderBoard.setupLeaderBoard(challengeModel,m_player,onFBConnect);
		}

		//
		//Entry animation functions
		//
		
		/**
		 *  onScreenSlideFinished
		 *  
		 *  Purpose: Result of finishing the slide in animation. Starts the actual entry animation content.
		 */
		private void onScreenSlideFinished()
		{
			StartCoroutine(entryRoutine());
            // This header animation also runs at the start of entryRoutine, so it plays twice in
            // parallel at first.
            StartCoroutine(challengeCompleteHeaderAnimation());
		}

		/**
		 *  entryRoutine
		 *  
		 *  Purpose: The entry animation contains most of the win screen's visible juice.
		 */
		private IEnumerator entryRoutine()
		{
            //start entry animation for header
			yield return StartCoroutine(challengeCompleteHeaderAnimation());
            SoundManager.sharedManager().playEffect(winScreenSound);
			yield return StartCoroutine(starAnimationCoroutine());
			// The count-up starts only after the header, the sound and the star animation have
			// finished.
			yield return StartCoroutine(fountainRoutine());
		}

        private IEnumerator starAnimationCoroutine()
		{
			// The star starts transparent at five times its size, then shrinks to normal size
			// while fading in over 0.9 seconds.
			m_animatedStar.GetComponent<tk2dSprite>().color = new Color(1,1,1,0);
			m_animatedStar.transform.localScale = new Vector3(5,5,1);
			m_animatedStar.SetActive(true);
            var scaleTween = m_animatedStar.transform.scaleTo(0.9f, Vector3.one);
            scaleTween.easeType = GoEaseType.BackInOut;
            Go.addTween(scaleTween);
            Go.addTween(m_animatedStar.GetComponent<tk2dSprite>().Fade(0.9f, 1));
			yield return new WaitForSeconds(0.9f);
			m_animatedStar.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds(0.6f);
			m_animatedStar.GetComponentInChildren<ParticleSystem>().Play();
 		}		

        /**
		 *  challengeCompleteHeaderAnimation
		 *  
		 *  Purpose: Centralized routine for resuing the entry animation.  Called by both the slide-in handler and the entry routine.
		 */
		private IEnumerator challengeCompleteHeaderAnimation()
        {
            m_CahllengeCompleteObject.transform.localScale = new Vector3(5f, 5f, 1f);
            Go.addTween(m_CahllengeCompleteObject.transform.localPositionTo(.3f, originalChallengeTitlePosition));
            Go.addTween(m_CahllengeCompleteObject.transform.scaleTo(.3f, Vector3.one));
            yield return new WaitForSeconds(.3f);
            // These two scale tweens run at the same time on the same transform.
            Go.addTween(m_CahllengeCompleteObject.transform.scaleTo(.15f, new Vector3(1.15f, 1.15f)));
            Go.addTween(m_CahllengeCompleteObject.transform.scaleTo(.15f, Vector3.one));
            yield return new WaitForSeconds(.3f);
			m_CahllengeCompleteObject.GetComponentInChildren<MaterialAnimator>().Play();
		}

        /**
		 *  fountainRoutine
		 *  
		 *  Purpose: Set of animation that causes the payout to increment upward with particle accent.
		 */
		private IEnumerator fountainRoutine()
		{
			// The balance is refreshed just before the reward count-up starts.
			if(onBalanceRefresh != null)
				onBalanceRefresh();
			
			DisplayedReward = 0;
			
			var tweenConfig = new GoTweenConfig();
			// Tweens the DisplayedReward property by name, so its setter updates the text on every
			// frame. Renaming the property would break this.
			var tweenProperty = new LongTweenProperty("DisplayedReward",m_Reward);
			tweenConfig.addTweenProperty(tweenProperty);
			tweenConfig.setEaseType(GoEaseType.CircOut);
			var pathTween = new GoTween(this, 3f, tweenConfig, (AbstractGoTween tween) => {
				m_RewardGainParticles.Stop();
			});
			pathTween.setOnBeginHandler ((AbstractGoTween t) => {
				m_RewardGainParticles.Play();
			});
			Go.addTween(pathTween);
			yield break;
		}
		
		/**
		 *  setTextForAccumulation
		 *  
		 *  Purpose: For setting star meter text.
		 *  
		 *  @param - data about the challenge
		 */
		private void setTextForAccumulation(ChallengeConstructorData data)
		{
			int target = 0;
			if(m_Accumulated >= data.targetMilestones[2].target) 
			{
				target = data.targetMilestones[2].target-data.targetMilestones[1].target;
			}
			else if(m_Accumulated >= data.targetMilestones[1].target)
			{
				target = data.targetMilestones[1].target-data.targetMilestones[0].target;
			}
			else 
			{
				target = data.targetMilestones[0].target;
			}
			
			// Both sides show the size of the segment just completed. For example, with milestones
			// 10, 25 and 50 and 30 collected, it shows 15/15.
			m_TargetStarText.text = target+"/"+target;
		}
	}
}
