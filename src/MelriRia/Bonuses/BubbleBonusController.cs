/*
 * Runs a timed bubble-popping bonus round. Awake shows the starting score and time, registers
 * callbacks on the BubbleSpawner and hooks the play and autoplay buttons. Either button hides the
 * start layer and starts the countdown, spawning and looping music. The spawner reports each pop
 * through bubblePop, which scores the bubble, counts per-type combos and replaces the bubble. The
 * spawner also pauses and resumes the clock through a shared counter. When the countdown ends, the
 * screen closes and the callbacks given to StartBonus receive the final score.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
    [RequireComponent(typeof(Screen))]
    public class BubbleBonusController : AbstractBonus
    {
        private AudioSource audioSource;
        
		public const int DEBUG_MODE = 1;
		/// <summary>
		/// Assigned in Awake, so it refers to the most recently awakened controller.
		/// </summary>
		public static BubbleBonusController instance;

        public GameObject bubbleSpawner;
        public tk2dUIItem playButton;
        public tk2dUIItem autoplayButton;
        public GameObject autoplayIndicationSprite;

        /// <summary>
        /// Running total shown in winText; updateScore adds to it, and the final value goes to
        /// onBonusEnd.
        /// </summary>
        private int score = 0;
        private int bombCounter = 0;
        private int timeCounter = 0;
        private int gemCounter = 0;

        /// <summary>
        /// Number of combo-qualifying pops of each type needed for a combo; each matching counter
        /// above resets to zero when it reaches its threshold.
        /// </summary>
        private int BOMB_COMBO = 5;
        private int TIME_STOPPER_COMBO = 4;
        private int GEM_COMBO = 4;

        /// <summary>
        /// Score added when the matching combo fires.
        /// </summary>
        private int BOMB_COMBO_WIN = 50;
        private int TIME_STOPPER_COMBO_WIN = 50;
        private int GEM_COMBO_WIN = 50;

        /// <summary>
        /// Seconds left; Timer counts it down and displays it through updateTime.
        /// </summary>
        private int time = 30;
        /// <summary>
        /// bubblePop removes each popped bubble from this list, and the autoplay component reads
        /// the same list instance.
        /// </summary>
        public List<BubbleHandler> bubbleList = new List<BubbleHandler>();
        
        public GameObject winText;
        public GameObject timeText;
        public GameObject startLayer;
        public GameObject comboLabel;
        public GameObject comboText;
        public GameObject comboWinText;

		public AudioClip bombFuseSound;
		public AudioClip bombExplodeSound;
		public AudioClip gemBonusSound;
		public AudioClip tickTockSound;
		public AudioClip comboSound;
		public AudioClip bubblePopSound;
		public AudioClip backgroundMusic;

        public ParticleSystem coinFountainParticle;
        public GameObject bubblePopParticle;

        private BubbleSpawner bubbleSpawnerScript;
        private Action<int> onBonusEnd;
        private Screen myScreen;

        /// <summary>
        /// Number of pauses in effect; the clock counts down only while this is zero.
        /// </summary>
        public int timePauseCount = 0;
        /// <summary>
        /// Number of combos shown within the last two seconds; only the removal coroutine that
        /// brings it back to zero fades the label, so combos close together keep it on screen.
        /// </summary>
        private int comboCount = 0;

        private bool m_AutoPlay = false;

        public bool isAutoPlay
        {
            get
            {
                return m_AutoPlay;
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Pads single digits: 7 gives "00:07", 25 gives "00:25".
        /// </summary>
        private string timeToStr(int time)
        {
            if (time >= 10)
                return "00:" + time.ToString();
            else
                return "00:0" + time.ToString();
        }

        /// <summary>
        /// Also called with 0 in Awake, so the label shows the starting total before play.
        /// </summary>
        public void updateScore(int scoreToAdd)
        {
            score += scoreToAdd;
            winText.GetComponent<TMPro.TextMeshPro>().text = score.ToString();
        }

        /// <summary>
        /// Only bomb, freeze-time and gem types count; other types leave every counter unchanged.
        /// For example, the fifth qualifying bomb pop makes bombCounter equal BOMB_COMBO (5),
        /// resets it to 0, shows "BOMB MASTER" with "+50" and adds 50 to the score.
        /// </summary>
        public void updateComboData(BUBBLE_TYPE bubbleType)
        {
            bool updateCombo = false;
            switch (bubbleType)
            {
                case BUBBLE_TYPE.BOMB:
                    ++bombCounter;
                    if (BOMB_COMBO == bombCounter)
                    {
                        bombCounter = 0;
                        comboText.GetComponent<tk2dTextMesh>().text = "BOMB MASTER";
                        comboWinText.GetComponent<tk2dTextMesh>().text = "+" + BOMB_COMBO_WIN;
                        updateCombo = true;
                        updateScore(BOMB_COMBO_WIN);
                    }
                    break;
                case BUBBLE_TYPE.FREEZE_TIME:
                    ++timeCounter;
                    if (TIME_STOPPER_COMBO == timeCounter)
                    {
                        timeCounter = 0;
                        comboText.GetComponent<tk2dTextMesh>().text = "TIME WIZARD";
                        comboWinText.GetComponent<tk2dTextMesh>().text = "+" + TIME_STOPPER_COMBO_WIN;
                        updateCombo = true;
                        updateScore(TIME_STOPPER_COMBO_WIN);
                    }
                    break;
                case BUBBLE_TYPE.GEM:
                    ++gemCounter;
                    if (GEM_COMBO == gemCounter)
                    {
                        gemCounter = 0;
                        comboText.GetComponent<tk2dTextMesh>().text = "GEM HUNTER";
                        comboWinText.GetComponent<tk2dTextMesh>().text = "+" + GEM_COMBO_WIN;
                        updateCombo = true;
                        updateScore(GEM_COMBO_WIN);
                    }
                    break;
            }

            if (updateCombo)
            {
                // Stopping before Play restarts the coin fountain from the beginning if an earlier
                // combo left it running.
                coinFountainParticle.Stop();

                comboCount++;
                Debug.Log("----------- COMBOCOUNT IS " + comboCount);
                comboLabel.SetActive(true);

                SoundManager.sharedManager().playEffect(comboSound);
                coinFountainParticle.Play();
                StartCoroutine(comboRemoveLayer());
            }
        }

        /// <summary>
        /// Builds a flow but does not start it. The flow fades the alpha of color and color2 to
        /// zero over one second on the first three tk2dTextMesh children of comboLabel, all
        /// inserted at time 0 so they fade together. comboLabel must have at least three such
        /// children. The target RGB is taken from the first child only.
        /// </summary>
        GoTweenFlow fadeComboLayer()
        {
            GoTweenConfig fadeConfig = new GoTweenConfig();

            ColorTweenProperty colorP = new ColorTweenProperty("color", new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color.r,
                                                                                  comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color.g,
                                                                                  comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color.b,
                                                                                  0), false);
            ColorTweenProperty color2P = new ColorTweenProperty("color2", new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color2.r,
                                                                                  comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color2.g,
                                                                                  comboLabel.GetComponentsInChildren<tk2dTextMesh>()[0].color2.b,
                                                                                  0), false);

            fadeConfig.addTweenProperty(colorP);
            fadeConfig.addTweenProperty(color2P);

            GoTweenFlow tweenFlow = new GoTweenFlow();

            for (int i = 0; i < 3; ++i)
            {
                GoTween fadeTween = new GoTween(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i], 1.0f, fadeConfig);
                tweenFlow.insert(0, fadeTween);
            }

            // Alpha is set back to 1 before the label is hidden, so it is visible again the next
            // time a combo activates it.
            tweenFlow.setOnCompleteHandler(x =>
                {
                    for (int i = 0; i < 3;++i )
                    {
                        comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color = new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color.r,
                                                                                                                                                                    comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color.g,
                                                                                                                                                                    comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color.b, 1);

                        comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2 = new Color(comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2.r,
                                                                                                                                                                    comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2.g,
                                                                                                                                                                    comboLabel.GetComponentsInChildren<tk2dTextMesh>()[i].color2.b, 1);
                    }
                
                    coinFountainParticle.Stop();

                    comboLabel.SetActive(false);
                });

            return tweenFlow;
        }

        IEnumerator comboRemoveLayer()
        {
            // Each combo starts one of these coroutines. After two seconds it decrements
            // comboCount, and only the one that brings it to zero starts the fade.
            yield return new WaitForSeconds(2f);
            comboCount--;
            if (0 == comboCount)
            {
                GoTweenFlow tweenFlow = fadeComboLayer();
                tweenFlow.play();
            }
        }

        public void updateTime(int timeToDisp)
        {
            timeText.GetComponent<TMPro.TextMeshPro>().text = timeToStr(timeToDisp);
        }

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            // Only the end callback is kept. Calling this again adds another handler, and every
            // added handler receives the final score.
            this.onBonusEnd += onBonusEnd;
        }

        void Awake()
        {
            myScreen = GetComponent<Screen>();
            instance = this;
            updateScore(0);
            updateTime(time);

            bubbleSpawnerScript = bubbleSpawner.GetComponent<BubbleSpawner>();

            // These callbacks are registered in Awake, before either button can start spawning.
            bubbleSpawnerScript.setActionTimePause(setTimePause);
            bubbleSpawnerScript.setActionTimeResume(setTimeResume);
            bubbleSpawnerScript.setActionControllerPopBubble(bubblePop);
            bubbleSpawnerScript.setOnBubbleCreated(onBubbleCreated);


            playButton.OnClick += OnPlay;
            autoplayButton.OnClick += OnAutoPlay;
        }

        public void OnPlay()
        {
            m_AutoPlay = false;
            gameStart();
        }

        /// <summary>
        /// Shared by both buttons; the only difference between modes is m_AutoPlay and the added
        /// autoplay component.
        /// </summary>
        void gameStart()
        {
            startLayer.SetActive(false);
            StartCoroutine(Timer());
            BubbleSpawner.instance.BeginSpawn();
            startBkMusic();
        }

        void onBubbleCreated(BubbleHandler bubble)
        {
            if (m_AutoPlay)
            {
                // In autoplay, the bubble's tk2dUIItem is disabled so touches cannot pop it, and
                // only the autoplay component's clicks do.
                bubble.GetComponentInChildren<tk2dUIItem>().enabled = false;
            }
        }

        public void OnAutoPlay()
        {
            m_AutoPlay = true;
            if (autoplayIndicationSprite)
            {
                autoplayIndicationSprite.SetActive(true);
            }
            // The autoplay component's Awake runs when it is added and captures bubbleList from
            // this controller on the same object.
            gameObject.AddComponent<BubbleBonusAutoPlay>();
            gameStart();
        }

        public void popBubbleParticle(BubbleHandler bubble)
        {
            Vector3 v3 = new Vector3(bubble.transform.position.x, bubble.transform.position.y, bubble.transform.position.z - 100);
            GameObject particleObject = Instantiate(bubblePopParticle, v3, Quaternion.identity) as GameObject;
            particleObject.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// The state decides the effects. At 0 or below, the bubble is only removed. 1 scores and
        /// plays the pop sound. 2 also counts toward a combo. 3 counts toward a combo without score
        /// or sound. Any positive state spawns the pop particle. The score added is the integer
        /// value of the bubble's type. In every case the bubble is removed, destroyed and replaced.
        /// </summary>
        void bubblePop(BubbleHandler bubble, int state)
        {
            if (state > 0)
            {
                if (state != 3)
                {
                    SoundManager.sharedManager().playEffect(bubblePopSound);
                    updateScore((int)bubble.bubbleType);
                }

                if (state == 2 || state == 3)
                {
                    updateComboData(bubble.bubbleType);
                }

                popBubbleParticle(bubble);
            }

            bubbleList.Remove(bubble);
            Destroy(bubble.gameObject);
            bubbleSpawnerScript.CreateRandomBubble();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Each pause must be matched by a setTimeResume call for the clock and music to continue.
        /// </summary>
        public void setTimePause()
        {
            timePauseCount++;
            stopBkMusic();
        }

        public void setTimeResume()
        {
            timePauseCount--;
            // Music restarts only when the last pause ends; two pauses followed by one resume
            // leave the count at 1 and the music off.
            if (0 == timePauseCount)
            {
                startBkMusic();
            }
        }

        public void startBkMusic()
        {
            // The AudioSource is created the first time music starts and is reused after that.
            if (!audioSource)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            
            audioSource.clip = backgroundMusic;
            audioSource.loop = true;
            audioSource.Play();
        }

        public void stopBkMusic()
        {
            // Needs startBkMusic to have run first, because audioSource is only created there.
            audioSource.Stop();
        }

        /// <summary>
        /// A paused iteration still waits one second without decrementing, so pauses lengthen the
        /// round. Starting from 30 with no pauses, the first decrement happens at once and time
        /// reaches 0 after 29 seconds. The loop exits at 30 s and the screen closes at 31 s.
        /// </summary>
        IEnumerator Timer()
        {
            while (time > 0)
            {
                if (0 == timePauseCount)
                {
                    --time;
                    updateTime(time);
                }
                yield return new WaitForSeconds(1.0f);
            }

            yield return new WaitForSeconds(1.0f);

            SoundManager.sharedManager().crossInSpinSound();
            // The final score is passed on only after the screen has finished closing.
            myScreen.Close(() => { onBonusEnd(score); });
        }
    }
}
