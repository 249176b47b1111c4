/*
 * Plays the second-strike side experience on a frame of 60 slots laid around the reels.
 * DisplaySideExperience chooses the animation speed and starts routine, which pops symbols into
 * random free slots and runs a highlight lap that stops on a chosen slot. On a win,
 * frameSymbolFlyToTargetRoutine flies the winning frame symbols onto their reel symbols, and
 * routine then turns those reel symbols into the winning symbol. m_MachineSettings is set only in
 * Create, so Create must run before any display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class SecondStrikeDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		[SerializeField] private SpriteRenderer m_FrameSprite;
        [SerializeField] private SpriteRenderer m_FrameHightLightSprite;
        [SerializeField] private tk2dSpriteAnimator m_SymbolTransformAnimation;
        [SerializeField] private tk2dSpriteAnimator m_BingoWinAnimation;
        [SerializeField] private tk2dSprite m_BingoFrameSymbol;
        [SerializeField] private Vector3 m_BingoSymbolsStartingPos;
        [SerializeField] private Vector3 m_BingoSymbolsDeltaPos;
		[SerializeField] private AudioClip m_WinSound;
        [SerializeField] private AudioClip m_LoseSound;
        [SerializeField] private AudioClip m_SymbolFlySound;
        [SerializeField] private AudioClip m_RunSound;
		
        private MachineSettings m_MachineSettings;
        /// <summary>
        /// Scales every duration in the routines; DisplaySideExperience sets it before each run.
        /// </summary>
        private float m_AnimationTimeMultiplier = 1.0f;

        /// <summary>
        /// Total slot count; getPositionForFrameIndex maps each index below this onto one side of
        /// the frame.
        /// </summary>
        private static readonly int BINGO_FRAME_SLOTS_COUNT = 60;

        private int m_CurrentFrameHightLightSlot;

        public SecondStrikeDisplayer() : base()
		{
		}
		
		private void Awake()
        {
            // Keeps the frame hidden until a win is displayed.
            m_FrameSprite.gameObject.SetActive(false);	
		}

        /// <summary>
        /// Returns null when no displayer exists under the machine, and in that case no settings
        /// are stored.
        /// </summary>
        public static ISideExperienceDisplayer Create(Machine machine, MachineSettings machineSettings)
		{
            SecondStrikeDisplayer secondStrikeDisplayer = machine.GetComponentInChildren<SecondStrikeDisplayer>();
            if (secondStrikeDisplayer != null)
            {
                secondStrikeDisplayer.m_MachineSettings = machineSettings;
            }

            return secondStrikeDisplayer;
        }

        /// <summary>
        /// Walks the frame perimeter as a 20-by-12 grid of steps: slots 0-10 on the column at x 0,
        /// 11-30 on the row at y 11, 31-40 on the column at x 19, and 41-59 on the row at y 0. For
        /// example, slot 35 maps to the start plus 19 x-steps and 6 y-steps.
        /// </summary>
        private Vector3 getPositionForFrameIndex(int index)
        {
            // Wraps indices of 60 and above, which lets the highlight tween count past 59 to make
            // a full lap.
            index = index % BINGO_FRAME_SLOTS_COUNT;

            if (index < 11)
            {
                return m_BingoSymbolsStartingPos + new Vector3(0, m_BingoSymbolsDeltaPos.y * index, 0);
            }

            if (index < 31)
            {
                return m_BingoSymbolsStartingPos + new Vector3(m_BingoSymbolsDeltaPos.x * (index - 11), m_BingoSymbolsDeltaPos.y * 11);
            }

            if (index < 41)
            {
                return m_BingoSymbolsStartingPos + new Vector3(m_BingoSymbolsDeltaPos.x * 19, m_BingoSymbolsDeltaPos.y * (41 - index));
            }

            if (index < 60)
            {
                return m_BingoSymbolsStartingPos + new Vector3(m_BingoSymbolsDeltaPos.x * (60 - index), 0);
            }

            return Vector3.zero;
        }

        /// <summary>
        /// The highlight tween finds this property by the string "frameHightLightSlot", so a rename
        /// must also update that string.
        /// </summary>
        public int frameHightLightSlot {
            get
            {
                return m_CurrentFrameHightLightSlot;
            }
            set
            {
                m_CurrentFrameHightLightSlot = value;
                // Places the highlight 0.05 further along z than the slot position.
                m_FrameHightLightSprite.transform.position = getPositionForFrameIndex(m_CurrentFrameHightLightSlot) + new Vector3(0, 0, 0.05f);
            }
        }

        private IEnumerator routine(SecondStrikeWin win, System.Action<long> onWinEnd)
        {
            // Any winning symbol other than the losing type counts as a win.
            bool did_won = win.data.winningSymbol != SecondStrikeSideExperience.LOSING_SYMBOL_TYPE;

            m_FrameSprite.gameObject.SetActive(true);
            // Starts fully transparent so the fade below goes from 0 to 1.
            m_FrameSprite.color = new Color(1, 1, 1, 0);
            
            GoTween fade_tween = m_FrameSprite.Fade(0.5f * m_AnimationTimeMultiplier, 1);
            Go.addTween(fade_tween);

            yield return StartCoroutine(fade_tween.waitForCompletion());

            List<tk2dSprite> dummy_frame_symbols = new List<tk2dSprite>();
            List<tk2dSprite> winning_frame_symbols = new List<tk2dSprite>();

            // Pool of free slots; each slot is removed when used, so no two frame symbols share a
            // slot.
            List<int> frame_slots = new List<int>(SecondStrikeDisplayer.BINGO_FRAME_SLOTS_COUNT);
            for (int i = 0; i < SecondStrikeDisplayer.BINGO_FRAME_SLOTS_COUNT; i++)
            {
                frame_slots.Add(i);
            }

            int target_slot = 0;

            GoTweenFlow tween_group = new GoTweenFlow();

            // Starting at -1 places the winning symbol before the other symbols.
            for (int i = -1; i < win.data.otherSymbols.Length; i++)
            {
                int symbol = 0;

                if (i == -1)
                {
                    symbol = win.data.winningSymbol;
                }
                else
                {
                    symbol = win.data.otherSymbols[i];
                }

                if (symbol == SecondStrikeSideExperience.LOSING_SYMBOL_TYPE)
                {
                    continue;
                }

                // Random.Range on ints excludes its upper bound, so +1 makes MAX_WIN_COUNT
                // reachable.
                int count = Random.Range(SecondStrikeSideExperience.MIN_WIN_COUNT, SecondStrikeSideExperience.MAX_WIN_COUNT+1);
                if (symbol == win.data.winningSymbol)
                {
                    // The winning symbol gets exactly one frame copy per reel symbol it will
                    // transform.
                    count = win.data.symbolData.Length;
                }

                string sprite_name = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS) symbol)[0];

                for (int j = 0; j < count; j++)
                {
                    // Always leaves one slot free, which the losing path picks as the highlight
                    // target.
                    if (frame_slots.Count == 1)
                    {
                        break;
                    }

                    int si = Random.Range(0, frame_slots.Count);
                    int slot = frame_slots[si];
                    frame_slots.RemoveAt(si);

                    Vector3 pos = getPositionForFrameIndex(slot);

                    tk2dSprite frame_symbol = GameObject.Instantiate(m_BingoFrameSymbol);
                    frame_symbol.transform.parent = transform;
                    frame_symbol.transform.position = pos;

                    frame_symbol.SetSprite(sprite_name);

                    if (win.data.winningSymbol == symbol)
                    {
                        winning_frame_symbols.Add(frame_symbol);
                        // Ends up as the slot of the last winning copy placed, and the highlight
                        // stops there.
                        target_slot = slot;
                    }
                    else
                    {
                        dummy_frame_symbols.Add(frame_symbol);
                    }

                    GoTween scale_tween = frame_symbol.transform.scaleFrom(0.3f * m_AnimationTimeMultiplier, new Vector3(0, 0, 1));
                    scale_tween.easeType = GoEaseType.BackOut;

                    // Every scale tween is inserted at time 0, so all symbols pop in together.
                    tween_group.insert(0, scale_tween);
                }
            }

            tween_group.play();

            yield return StartCoroutine(tween_group.waitForCompletion());

            if (!did_won)
            {
                // On a loss, the highlight stops on a slot left empty.
                target_slot = frame_slots[Random.Range(0, frame_slots.Count)];
            }
            

            yield return new WaitForSeconds(1 * m_AnimationTimeMultiplier);

            m_FrameHightLightSprite.gameObject.SetActive(true);

            frameHightLightSlot = 0;
            // Tweens from 0 to target plus 60, so the highlight makes one full lap before
            // stopping; for target 25 it counts 0 to 85, and the modulo wraps 60-85 back to 25.
            GoTweenConfig hightlight_config = new GoTweenConfig().addTweenProperty(new IntTweenProperty("frameHightLightSlot", target_slot + BINGO_FRAME_SLOTS_COUNT));
            GoTween highlight_tween = Go.to(this, 3f * m_AnimationTimeMultiplier, hightlight_config);
            highlight_tween.easeType = GoEaseType.SineInOut;
            highlight_tween.play();

            AudioSource loop_run_sound = SoundManager.sharedManager().PlayEffectLooped(m_RunSound);
            yield return StartCoroutine(highlight_tween.waitForCompletion());
            SoundManager.sharedManager().StopEffectLooped(loop_run_sound);

            if (!did_won)
            {
                SoundManager.sharedManager().playEffect(m_LoseSound);
                yield return new WaitForSeconds((1* m_AnimationTimeMultiplier));
            }

            // Stores the wrapped value, since the tween left the field at target plus 60.
            frameHightLightSlot = target_slot;

            m_FrameHightLightSprite.gameObject.SetActive(false);

            List<string> winning_symbol_sprites = null;

            if (did_won)
            {
                SoundManager.sharedManager().playEffect(m_WinSound);

                List<Coroutine> symbol_frame_coroutines = new List<Coroutine>();
                winning_symbol_sprites = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS) win.data.winningSymbol);

                for (int i = 0; i < win.data.symbolData.Length; i++)
                {
                    SecondStrikeSymbolData symbol_data = win.data.symbolData[i];
                    // Reads the winning copies from the end, so the copy under the highlight flies
                    // first; this needs at least symbolData.Length winning copies.
                    tk2dSprite frame_symbol = winning_frame_symbols[winning_frame_symbols.Count-i-1];

                    // Runs on the frame symbol, and the 0.75-step delay below staggers the
                    // flights.
                    Coroutine symbol_coroutine = frame_symbol.StartCoroutine(frameSymbolFlyToTargetRoutine(frame_symbol, symbol_data.symbol));
                    symbol_frame_coroutines.Add(symbol_coroutine);

                    yield return new WaitForSeconds(0.75f * m_AnimationTimeMultiplier);
                }

                foreach (Coroutine symbol_coroutine in symbol_frame_coroutines)
                {
                    // Waits until every flight has finished before cleaning up.
                    yield return symbol_coroutine;
                }
            }

            foreach (tk2dSprite symbol in dummy_frame_symbols)
            {
                GameObject.Destroy(symbol.gameObject);
            }

            GoTween frame_out_tween = m_FrameSprite.Fade(0.5f * m_AnimationTimeMultiplier, 0);
            Go.addTween(frame_out_tween);
            yield return StartCoroutine(frame_out_tween.waitForCompletion());

            m_FrameSprite.gameObject.SetActive(false);

            if (did_won)
            {
                foreach (SecondStrikeSymbolData symbol_data in win.data.symbolData)
                {
                    // Swaps each reel symbol to the winning symbol; setting the color to white
                    // restores the alpha that the flight faded to 0.
                    symbol_data.symbol.setSymbol(win.data.winningSymbol, winning_symbol_sprites, m_MachineSettings.HEIGHT_CONFIGURATION);
                    symbol_data.symbol.sprite.color = Color.white;
                }
            }

            foreach (tk2dSprite symbol in winning_frame_symbols)
            {
                GameObject.Destroy(symbol.gameObject);
            }

            // Reports a win amount of zero.
            onWinEnd(0);
        }

        /// <summary>
        /// Plays a burst at the frame symbol and scales it down with a bounce, then starts a
        /// transform effect on the target reel symbol. It then moves and scales the frame symbol
        /// onto the target while the target fades out. Each effect destroys itself when its clip
        /// ends.
        /// </summary>
        private IEnumerator frameSymbolFlyToTargetRoutine(tk2dSprite symbol, Symbol target_symbol)
        {
            tk2dSpriteAnimator bingo_win_animator = GameObject.Instantiate(m_BingoWinAnimation);
            bingo_win_animator.transform.parent = transform;
            bingo_win_animator.transform.position = symbol.transform.position + new Vector3(0, 0, -0.1f);
            bingo_win_animator.Play();
            bingo_win_animator.StartCoroutine(destroyAnimationOnCompleteClip(bingo_win_animator, bingo_win_animator.DefaultClip));

            GoTween first_scale_in_tween = symbol.transform.scaleTo(0.5f * m_AnimationTimeMultiplier, new Vector3(0.6f, 0.6f, 1.0f));
            first_scale_in_tween.easeType = GoEaseType.BounceOut;
            first_scale_in_tween.play();

            yield return symbol.StartCoroutine(first_scale_in_tween.waitForCompletion());

            tk2dSpriteAnimator frame_animator = GameObject.Instantiate(m_SymbolTransformAnimation);
            frame_animator.transform.parent = transform;
            frame_animator.transform.position = target_symbol.transform.position + new Vector3(0, 0, -0.2f);
            frame_animator.Play();

            frame_animator.StartCoroutine(destroyAnimationOnCompleteClip(frame_animator, frame_animator.DefaultClip));

            // Moves the symbol 0.2 along negative z for the flight and undoes this at the end; the
            // target position keeps this z so only x and y move.
            symbol.transform.Translate(new Vector3(0, 0, -0.2f));

            GoTweenFlow tweens = new GoTweenFlow();

            Vector3 tween_target_pos = target_symbol.transform.position;
            tween_target_pos.z = symbol.transform.position.z;

            GoTween frame_symbol_pos_tween = symbol.transform.positionTo(0.5f * m_AnimationTimeMultiplier, tween_target_pos);
            GoTween frame_symbol_scale_tween = symbol.transform.scaleTo(0.5f * m_AnimationTimeMultiplier, 1);
            
            tweens.insert(0, frame_symbol_pos_tween);
            // Position, scale and fade all start at time 0 in the flow and run together.
            tweens.insert(0, frame_symbol_scale_tween);

            GoTween fade_out_tween = target_symbol.sprite.Fade(0.3f  * m_AnimationTimeMultiplier, 0);
            fade_out_tween.easeType = GoEaseType.BackIn;
            tweens.insert(0, fade_out_tween);

            tweens.play();

            SoundManager.sharedManager().playEffect(m_SymbolFlySound);

            yield return symbol.StartCoroutine(tweens.waitForCompletion());

            symbol.transform.Translate(new Vector3(0, 0, 0.2f));
        }

        private IEnumerator destroyAnimationOnCompleteClip(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
        {
            // Waits at least one end of frame before the first check, then polls every frame until
            // the clip stops, and then destroys the animator's object.
            do
            {
                yield return new WaitForEndOfFrame();

            } while (animator.IsPlaying(clip));

            GameObject.Destroy(animator.gameObject);
        }

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
        {

        }
		
		public void SetOnDisplayWinGain(System.Action<long> onWinGain)
        {

        }

        #region ISideExperienceDisplayer implementation

        public void DisplaySideExperience (IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
        {
            // Any other win type makes this cast throw.
            SecondStrikeWin ssw = (SecondStrikeWin) win;
            if (ssw.winPosition == SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY ||
                ssw.winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
            {
                if (isStopSpinPressed)
                {
                    // Pressing stop spin shortens every step to three quarters of its length.
                    m_AnimationTimeMultiplier = 0.75f;
                }
                else
                {
                    m_AnimationTimeMultiplier = 1f;
                }
                StartCoroutine (routine (ssw, onWinEnd));
            }
            else
            {
                // For other positions, ends the win at once with zero.
                onWinEnd(0);
            }
        }

        public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd ()
        {
        }

        public void DisplayInitialState (ResultSet spinResult)
        {
        }

        public void DisplayInitialState (CompositeResultSet compResultSet)
        {
        }

        public bool hasSideExperienceToDisplay (IWin win)
        {
            // The && means the cast runs only for side-experience wins.
            return win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType () == SIDE_WIN_TYPE.SECOND_STRIKE_WIN;
        }

        public bool shouldPromptProgressLossOnExit ()
        {
            return false;
        }

        public IStageData getStageDataByContext (MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit ()
        {
        }

        public void onBetUpPressed ()
        {
        }

        public void onBetDownPressed ()
        {
        }

        public void onMaxBetPressed ()
        {
        }

        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue {
            get {
                return null;
            }
            set {
            }
        }

        public bool shouldDisableQuickSpin {
            get {
                return false;
            }
        }

        public bool shouldDisableStopSpin {
            get {
                return false;
            }
        }

        public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
        {
        }

        #endregion
    }
}
