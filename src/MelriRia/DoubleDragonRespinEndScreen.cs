/*
 * Plays the reward screen shown when the respin feature ends, as one coroutine that runs in
 * stages. First the plates animate in, then the frame and text fade in while the amount counts up
 * with coin particles and sounds. Last, the close button pops in and then pulses. Create must be
 * called once after Awake has run, because the count-up writes through m_Text, which Awake
 * resolves. A tap on the background completes whichever tween flow is current, which skips that
 * stage.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class DoubleDragonRespinEndScreen : MonoBehaviour
	{
		[SerializeField] private GameObject m_RewardTextObject;
		[SerializeField] private tk2dSprite m_MiddlePlateSprite;
		[SerializeField] private tk2dSprite m_LeftPlateSprite;
		[SerializeField] private tk2dSprite m_RightPlateSprite;
		[SerializeField] private tk2dSprite m_FrameSprite;
		[SerializeField] private tk2dSprite m_WinTextSprite;
		[SerializeField] private tk2dSprite m_Button;
		[SerializeField] private tk2dUIItem m_BgButton;
		[Space(10)]
		[SerializeField] private AudioClip m_Metal1Sound;
		[SerializeField] private AudioClip m_Metal2Sound;
		[SerializeField] private AudioClip m_Metal3Sound;
		[SerializeField] private AudioClip m_OpenSound;
		[SerializeField] private AudioClip m_CoinsSound;
		[SerializeField] private AudioClip m_BtnAppearSound;
		[Space(10)] [SerializeField] private ParticleSystem m_ParticleCoins;

		private ITextComponent m_Text;
		/// <summary>
		/// Holds the flow of the current stage so the background tap can complete it; it is null
		/// before the first flow and after the last stage.
		/// </summary>
		private GoTweenFlow m_CurrentTweens;

		private long m_RewardText;
		/// <summary>
		/// Transparent white, used as the start color of every fade-in so the tween to Color.white
		/// only raises alpha.
		/// </summary>
		private Color m_TransperentColor = new Color(1f, 1f, 1f, 0f);

		/// <summary>
		/// Pressing the button closes the Screen component first and then invokes on_close, so
		/// on_close must be non-null.
		/// </summary>
		public void Create(long win, System.Action on_close)
		{
			m_Button.GetComponent<tk2dUIItem>().OnClick += (() =>
				{
					GetComponent<Screen>().Close();
					on_close.Invoke();
				});

			StartCoroutine(entryAnimationRoutine(win));
		}

		/// <summary>
		/// LongTweenProperty drives this property by its name "rewardText" during the count-up, so
		/// each step of the tween reformats the label through Tools.getNumericFormatString.
		/// </summary>
		public long rewardText
		{
			get { return m_RewardText; }
			set
			{
				m_Text.text = Tools.getNumericFormatString(value);
				m_RewardText = value;
			}
		}


		void Awake()
		{
			// Resolved here so the rewardText setter has a target before Create starts the
			// count-up.
			m_Text = m_RewardTextObject.GetComponent<ITextComponent>();
			m_BgButton.GetComponent<tk2dUIItem>().OnClick += () =>
			{
				if (m_CurrentTweens != null)
				{
					m_CurrentTweens.complete();
				}
			};
		}

		private void Start()
		{
		}

		private IEnumerator waitRoutine(float seconds)
		{
			yield return new WaitForSeconds(seconds);
		}

		/// <summary>
		/// Time is advanced in fixed 0.1 s steps rather than measured, so a duration of 2 gives 20
		/// plays of the coin clip.
		/// </summary>
		private IEnumerator coinSoundRoutine(float duration)
		{
			float time = 0;
			while (time < duration)
			{
				SoundManager.sharedManager().playEffect(m_CoinsSound);
				time += 0.1f;
				yield return new WaitForSeconds(0.1f);
			}
		}

		/// <summary>
		/// Runs three flows in turn and waits for each one to complete, then starts an idle pulse
		/// on the button.
		/// </summary>
		private IEnumerator entryAnimationRoutine(long win)
		{
			// Init
			m_CurrentTweens = null;

			// Setup
			m_Button.gameObject.SetActive(false);
			m_RewardTextObject.gameObject.SetActive(false);
			m_MiddlePlateSprite.gameObject.SetActive(false);
			m_LeftPlateSprite.gameObject.SetActive(false);
			m_RightPlateSprite.gameObject.SetActive(false);
			m_FrameSprite.gameObject.SetActive(false);
			m_WinTextSprite.gameObject.SetActive(false);
			SoundManager.sharedManager().playEffect(m_OpenSound);

			yield return new WaitForSeconds(0.5f);
			// A single config that fades to opaque white, reused for the plate, frame, win text
			// and button.
			var w_colorConfig = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.white));

			m_CurrentTweens = new GoTweenFlow();
			m_CurrentTweens.insert(0f, new GoTween(m_MiddlePlateSprite, 0.5f, w_colorConfig, t => { }));
			var plateScaleTween = m_MiddlePlateSprite.transform.scaleTo(0.5f, 1);
			plateScaleTween.setOnCompleteHandler(t => { SoundManager.sharedManager().playEffect(m_Metal1Sound); });
			m_MiddlePlateSprite.gameObject.SetActive(true);
			m_LeftPlateSprite.gameObject.SetActive(true);
			m_RightPlateSprite.gameObject.SetActive(true);
			plateScaleTween.easeType = GoEaseType.ExpoInOut;
			m_CurrentTweens.insert(0f, plateScaleTween);
			// The end positions are read before the 700-unit offsets below are applied, so each
			// side plate slides back to where it was placed in the scene.
			var leftSpriteTween = m_LeftPlateSprite.transform.localPositionTo(0.5f,
				m_LeftPlateSprite.transform.localPosition);
			leftSpriteTween.easeType = GoEaseType.ExpoInOut;
			leftSpriteTween.setOnCompleteHandler(t => { SoundManager.sharedManager().playEffect(m_Metal2Sound); });
			// The middle plate starts at 0, the left plate at 0.5 and the right plate at 1, and
			// each runs 0.5 s, so the first flow lasts about 1.5 s. Each tween plays its own metal
			// clip on completion.
			m_CurrentTweens.insert(0.5f, leftSpriteTween);
			var rightSpriteTween = m_RightPlateSprite.transform.localPositionTo(0.5f,
				m_RightPlateSprite.transform.localPosition);
			rightSpriteTween.setOnCompleteHandler(t => { SoundManager.sharedManager().playEffect(m_Metal3Sound); });
			rightSpriteTween.easeType = GoEaseType.ExpoInOut;
			m_CurrentTweens.insert(1f, rightSpriteTween);

			// Start values are set after the tweens are built and before play: the middle plate
			// scales from 3 down to 1 and fades in from alpha 0.
			m_MiddlePlateSprite.transform.localScale = new Vector3(3, 3, 1);
			m_MiddlePlateSprite.color = m_TransperentColor;
			m_LeftPlateSprite.transform.localPosition -= new Vector3(700, 0);
			m_RightPlateSprite.transform.localPosition += new Vector3(700, 0);

			m_CurrentTweens.play();

			yield return StartCoroutine(m_CurrentTweens.waitForCompletion());

			m_WinTextSprite.gameObject.SetActive(true);
			m_FrameSprite.gameObject.SetActive(true);

			m_FrameSprite.color = m_TransperentColor;
			m_WinTextSprite.color = m_TransperentColor;

			m_RewardTextObject.gameObject.SetActive(true);

			m_CurrentTweens = new GoTweenFlow();

			m_CurrentTweens.insert(0f, m_WinTextSprite.GetComponent<Renderer>().material.colorTo(0.5f, Color.white));
			m_CurrentTweens.insert(0.5f, new GoTween(m_FrameSprite, 1f, w_colorConfig, t => { }));
			m_CurrentTweens.insert(0f, new GoTween(m_WinTextSprite, 1f, w_colorConfig, t => { }));

			// One duration drives both the count-up tween and the coin sound loop, so the two end
			// together.
			float rewardDuration = 2;

			var rewardTweenConfig = new GoTweenConfig();
			rewardTweenConfig.addTweenProperty(new LongTweenProperty("rewardText", win));
			// The completion handler assigns win directly, so the label ends on the exact amount.
			GoTween rewardTween = new GoTween(this, rewardDuration, rewardTweenConfig, tween => { rewardText = win; });
			m_CurrentTweens.insert(0f, rewardTween);

			m_CurrentTweens.play();

			m_ParticleCoins.Play();
			StartCoroutine(coinSoundRoutine(rewardDuration));

			yield return StartCoroutine(m_CurrentTweens.waitForCompletion());

			m_ParticleCoins.Stop();

			SoundManager.sharedManager().playEffect(m_BtnAppearSound);

			m_Button.color = m_TransperentColor;
			m_Button.gameObject.SetActive(true);

			m_CurrentTweens = new GoTweenFlow();
			m_CurrentTweens.insert(0f, new GoTween(m_Button, 0.5f, w_colorConfig, t => { }));
			var btnScaleTween = m_Button.transform.scaleTo(0.5f, 1);
			btnScaleTween.easeType = GoEaseType.BackOut;
			m_CurrentTweens.insert(0f, btnScaleTween);

			m_Button.transform.localScale = new Vector3(3, 3, 1);

			m_CurrentTweens.play();

			yield return StartCoroutine(m_CurrentTweens.waitForCompletion());

			// The final pulse repeats without end, ping-ponging the button scale between 1 and 1.2
			// over 1 s. It is not put in m_CurrentTweens, so a background tap cannot complete it.
			var btnConfig = new GoTweenConfig();
			btnConfig.iterations = -1;
			btnConfig.easeType = GoEaseType.SinusoidalInOut;
			btnConfig.loopType = GoLoopType.PingPong;
			btnConfig.scale(new Vector3(1.2f, 1.2f, 1));
			btnScaleTween = Go.to(m_Button.transform, 1f, btnConfig);

			// Cleared so that later background taps have no flow to complete.
			m_CurrentTweens = null;
			yield break;
		}
	}
}
