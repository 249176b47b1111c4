using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// script for level up scrreen of mini games.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class RhinoLevelUpScreen : AbstarctLevelUpScreen
	{
		/// <summary>
		/// Both the full-screen button and the close button dismiss the popup.
		/// </summary>
		public tk2dUIItem screenButton;
		public tk2dUIItem closeButton;

		// members of text components
		private ITextComponent levelText;
		private ITextComponent rewardText;
		public GameObject levelTextObject;
		public GameObject rewardTextObject;

		private int displayedLevel;		// display level.
		private long displayedBonusAmount;	// displayed bonus amount.

		//place holder objects
		public GameObject maxBetObject;
		public GameObject rewardPlaceHolder;

		// objects of each sub group
		private GameObject newMexBetUI;
		private GameObject rewardUI;

		public GameObject atmosphereParticleEffect;

		private bool levelAnimationCompleted = false;

		private GoTweenChain levelUpTween;

		private float baseTweenDuration = 0.75f;	// base duration for tweening bonus amount.

		#region properties
		public int displayedLevelProp {
			get { return displayedLevel; }
			set {
				displayedLevel = value;
				// The stored level is zero-based relative to what is shown: the label prints value
				// + 1.
				levelText.text = Tools.getNumericFormatString(value + 1);
			}
		}

		public long displayedBonusAmountProp
		{
			get { return displayedBonusAmount;}
			set{ rewardText.text = Tools.getNumericFormatString(value);
				displayedBonusAmount = value;
			}
		}
		#endregion

		/// <summary>
		/// Clears the reference on teardown.
		/// </summary>
		void OnDestroy() {

			atmosphereParticleEffect = null;
		}


		void Start ()
		{

			screen = GetComponent<Screen>();
			screenButton.OnClick += onClose;
			closeButton.OnClick += onClose;

		}
		
		
		/// <summary>
		/// close this pop up.
		/// </summary>
		void onClose ()
		{

			screen.Close(()=>{
				// invoke the callback.
				onCloseCallback();
				
			});

		}
		
		/// <summary>
		/// Must be called before the screen is shown; it resolves the text components used by the
		/// property setters.
		/// </summary>
		public override void Construct(int newLevel,long bonusAmount,OnClose onCloseCallback)
		{

			//assig text component.
			initTextAndUIMembers();
			
			//assign the member values.
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			this.onCloseCallback = onCloseCallback;
			displayedBonusAmountProp = bonusAmount;

			// Storing newLevel - 1 makes the label read newLevel, because the setter adds one;
			// e.g. newLevel 12 stores 11 and shows "12".
			displayedLevelProp = newLevel - 1;

			// remove new max bet ui if this level does not have any new unlock.
			if(!LevelComponent.hasBetUnlock(newLevel))
				removeNewMaxBetUI ();	

		}
		
		/// <summary>
		/// remove new max bet orror ui.
		/// </summary>
		void removeNewMaxBetUI ()
		{
			newMexBetUI.SetActive(false);
			// Moves the reward group into the slot the max-bet group leaves empty, so no gap
			// remains.
			rewardUI.transform.position = rewardPlaceHolder.transform.position;
		}
		
		void initTextAndUIMembers()
		{

			levelText = (ITextComponent)levelTextObject.GetComponent(typeof(ITextComponent));
			rewardText = (ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent));
			// The groups are the parents of the text and max-bet objects, so hiding or moving them
			// affects the whole group.
			newMexBetUI = maxBetObject.gameObject.transform.parent.gameObject;
			rewardUI = rewardText.gameObject.transform.parent.gameObject;
		}


	}
}
