/*
 * Animates the wild multiplier feature on three wild sprites (x1, x2, x3). OnSpinStartEvent starts
 * a loop that keeps moving a highlight from sprite to sprite; OnSpinEndEvent clears the shared
 * m_ShouldAnimateWildReel flag, waits for m_WildReelRunning to drop, steps the highlight to the
 * sprite for the won multiplier and flashes it, and for multipliers above 1 swaps each affected
 * symbol for a multiplier badge before calling onComplete. m_WildReelIndex is shared by the loop
 * and the stop step, which is why the stop waits for the loop to finish.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class RedRidingHoodWildMultiplierAnimationController : MonoBehaviour , IWildMultiplierSideExperienceAnimationController
    {
        /// <summary>
        /// Each highlight step runs two tween flows of this length, so one step takes about 0.1 s.
        /// </summary>
        private static readonly float WILD_REEL_ITERATION_TIME = 0.05f;
        /// <summary>
        /// Number of wild sprites; every index step wraps modulo this.
        /// </summary>
        private static readonly int REEL_SIZE = 3;

        [SerializeField]
        private GameObject m_DoubleWildMultiplierPrefab;
        [SerializeField]
        private GameObject m_TripleWildMultiplierPrefab;
        [SerializeField]
        private GameObject m_GlareSpritePrefab;
        [SerializeField]
        private tk2dSprite m_ReelWildSpriteX1;
        [SerializeField]
        private tk2dSprite m_ReelWildSpriteX2;
        [SerializeField]
        private tk2dSprite m_ReelWildSpriteX3;
        [SerializeField]
        private SpritesHolder m_ReelStopHighLigtPrefab;
        [SerializeField]
        private AudioClip m_TransformSound;
        [SerializeField]
        private AudioClip m_ReelStopSound;

        private MachineSettings m_MachineSettings;
      
        private tk2dSprite[] m_ReelWildSprites;
        /// <summary>
        /// Set by wildReelAnimation and cleared by mainAnimation; the loop checks it only between
        /// steps, so a stop lets the current step finish.
        /// </summary>
        private bool m_ShouldAnimateWildReel;
        /// <summary>
        /// Index of the sprite currently shown large and white; it starts at 0, the x1 sprite.
        /// </summary>
        private int m_WildReelIndex;
        /// <summary>
        /// True from the loop's first step until the loop exits; mainAnimation polls it so its own
        /// steps never overlap a running loop step.
        /// </summary>
        private bool m_WildReelRunning;

        /// <summary>
        /// The array is filled in order (x1, x2, x3), so index 0 is the x1 sprite, matching
        /// wildReelIndexForMultiplier, which maps multiplier 1 to index 0.
        /// </summary>
        private void Awake()
        {
            this.m_ReelWildSprites = new tk2dSprite[REEL_SIZE];
            this.m_ReelWildSprites[0] = this.m_ReelWildSpriteX1;
            this.m_ReelWildSprites[1] = this.m_ReelWildSpriteX2;
            this.m_ReelWildSprites[2] = this.m_ReelWildSpriteX3;
        }

        public void SetMachineSettings(MachineSettings settings)
        {
            this.m_MachineSettings = settings;
        }      

        public void OnSpinEndEvent(WildMultiplierSideExperienceWin win, System.Action onComplete)
        {
            this.StartCoroutine(this.mainAnimation(win, onComplete));
        }

        public void OnSpinStartEvent()
        {
            this.StartCoroutine(this.wildReelAnimation());
        }

        private IEnumerator mainAnimation(WildMultiplierSideExperienceWin win, System.Action onComplete)
        {
            // Clearing the flag first ends the loop after its current step; without the wait
            // below, both coroutines would advance m_WildReelIndex at the same time.
            this.m_ShouldAnimateWildReel = false;
            while (this.m_WildReelRunning)
            {
                yield return new WaitForEndOfFrame();
            }
            
            // Steps forward to the target sprite and starts the highlight flash, which is not
            // awaited here.
            yield return this.StartCoroutine(this.wildReelAnimationStop(this.wildReelIndexForMultiplier(win.sharedMultiplier)));
            // A multiplier of 1 only stops on the x1 sprite; symbols are transformed only for 2
            // and above.
            if (win.sharedMultiplier > 1L)
            {
                yield return this.StartCoroutine(this.transformAnimation(win));
            }
   
            // Runs once every awaited step has finished; the highlight flash may still be playing
            // at this point.
            onComplete();
        }

        /// <summary>
        /// Maps a multiplier to a sprite index: 1 gives 0, 2 gives 1, and any other value,
        /// including 0 or values above 3, gives 2.
        /// </summary>
        private int wildReelIndexForMultiplier(long multiplier)
        {
            switch (multiplier)
            {
                case 1L:
                    return 0;
                case 2L:
                    return 1;
                default:
                    return 2;
            }
        }        

        private IEnumerator wildReelAnimation()
        {
            // A repeated start while the flag is set skips the loop and just ends, so it does not
            // start a second loop beside the running one.
            if (!this.m_ShouldAnimateWildReel)
            {
                this.m_ShouldAnimateWildReel = true;
                while (this.m_ShouldAnimateWildReel)
                {
                    this.m_WildReelRunning = true;
                    yield return this.StartCoroutine(this.wildReelIterationAnimation());                    
                }
                this.m_WildReelRunning = false;
            }
            yield return null;
        }

        /// <summary>
        /// Advances the highlight by exactly one sprite: the first flow grows the next sprite to
        /// 1.2 and tints it white while the current one shrinks to 1 and turns gray, then the index
        /// moves and a second flow sets the new index large and white and its successor small and
        /// gray; e.g. from index 2 the next index is (2 + 1) % 3 = 0.
        /// </summary>
        private IEnumerator wildReelIterationAnimation()
        {
            GoTweenConfig color_white_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.white));
            GoTweenConfig color_gray_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.gray));
            color_white_config.easeType = GoEaseType.SineInOut;
            color_gray_config.easeType = GoEaseType.SineInOut;

            GoTweenFlow tween_group = new GoTweenFlow();

            int next_index = (this.m_WildReelIndex + 1) % REEL_SIZE;
            GoTween scale_tween = this.m_ReelWildSprites[next_index].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1.2f);
            scale_tween.easeType = GoEaseType.SineInOut;
            tween_group.insert(0f, scale_tween);
            
            tween_group.insert(0f, new GoTween(this.m_ReelWildSprites[next_index], WILD_REEL_ITERATION_TIME, color_white_config, t => { }));

            scale_tween = this.m_ReelWildSprites[this.m_WildReelIndex].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1f);
            scale_tween.easeType = GoEaseType.SineInOut;
            tween_group.insert(0f, scale_tween);
            tween_group.insert(0f, new GoTween(this.m_ReelWildSprites[this.m_WildReelIndex], WILD_REEL_ITERATION_TIME, color_gray_config, t => { }));

            tween_group.play();

            yield return this.StartCoroutine(tween_group.waitForCompletion());
            tween_group.destroy();
            this.m_WildReelIndex = next_index;

            next_index = (this.m_WildReelIndex + 1) % REEL_SIZE;            
            tween_group = new GoTweenFlow();

            scale_tween = this.m_ReelWildSprites[next_index].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1f);
            scale_tween.easeType = GoEaseType.SineInOut;
            tween_group.insert(0f, scale_tween);
            tween_group.insert(0f, new GoTween(this.m_ReelWildSprites[next_index], WILD_REEL_ITERATION_TIME, color_gray_config, t => { }));
            
            scale_tween = this.m_ReelWildSprites[this.m_WildReelIndex].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1.2f);
            scale_tween.easeType = GoEaseType.SineInOut;
            tween_group.insert(0f, scale_tween);
            tween_group.insert(0f, new GoTween(this.m_ReelWildSprites[this.m_WildReelIndex], WILD_REEL_ITERATION_TIME, color_white_config, t => { }));

            tween_group.play();

            yield return this.StartCoroutine(tween_group.waitForCompletion());            
        }

        /// <summary>
        /// Runs whole steps until the highlight sits on the target; e.g. from index 0 to target 2
        /// it takes two steps, about 0.2 s, and if it is already there no step runs.
        /// </summary>
        private IEnumerator wildReelAnimationStop(int target_reel_index)
        {
            while (this.m_WildReelIndex != target_reel_index)
            {                
                yield return this.StartCoroutine(this.wildReelIterationAnimation());
            }

            // Started, not awaited, so mainAnimation moves on while the flash plays.
            this.StartCoroutine(this.reelHighLightAnimation(target_reel_index));
            yield return null;
        }

        /// <summary>
        /// Flashes the stopped sprite using the prefab's first two sprites and first particle
        /// system, then destroys the instance; the prefab must hold at least two sprites and one
        /// particle system.
        /// </summary>
        private IEnumerator reelHighLightAnimation(int target_reel_index)
        {
            SpritesHolder highlight_object = Object.Instantiate(this.m_ReelStopHighLigtPrefab);
            // Parented beside the wild sprite with worldPositionStays false, so the prefab's local
            // offsets apply under that parent.
            highlight_object.transform.SetParent(this.m_ReelWildSprites[target_reel_index].transform.parent, false);
            tk2dSprite glowStar = highlight_object.sprites[0];
            tk2dSprite yellowTwinkleRenderer = highlight_object.sprites[1];
            glowStar.color = new Color(1f, 1f, 1f, 0f);
            GoTweenFlow glowStarTweenFlow = new GoTweenFlow();
            // The glow star fades to alpha 0.7 over 0.5 s and back to 0 from 0.5 s to 1 s, while
            // rotating -90 degrees relative to its start over 1 s.
            glowStarTweenFlow.insert(0f, glowStar.Fade(0.5f, 0.7f));
            glowStarTweenFlow.insert(0.5f, glowStar.Fade(0.5f, 0f));
            glowStarTweenFlow.insert(0f, glowStar.gameObject.transform.localRotationTo(1f, new Vector3(0f, 0f, -90f), true));
            yellowTwinkleRenderer.color = new Color(1f, 1f, 1f, 0f);
            GoTweenChain twinkleChain = new GoTweenChain();
            // The twinkle waits 0.75 s, fades in over 0.23 s, holds 0.2 s and fades out over 0.23
            // s, ending at about 1.41 s, after the glow star's 1 s flow.
            twinkleChain.appendDelay(0.75f);
            twinkleChain.append(yellowTwinkleRenderer.Fade(0.23f, 1f));
            twinkleChain.appendDelay(0.2f);
            twinkleChain.append(yellowTwinkleRenderer.Fade(0.23f, 0f));
            glowStarTweenFlow.play();
            twinkleChain.play();
            SoundManager.sharedManager().playEffect(this.m_ReelStopSound);
            yield return StartCoroutine(twinkleChain.waitForCompletion());
            // Destruction waits until the particle system has no live particles, so emitted
            // particles are not cut off.
            while (highlight_object.particles[0].particleCount > 0) {
                yield return new WaitForEndOfFrame();
            }
            DestroyObject(highlight_object.gameObject);
        }

        /// <summary>
        /// Two awaited phases over the win's symbols: each symbol shrinks to zero width and height
        /// with a BackIn ease while a glare spawned on it fades and grows to 1.5 over 1 s, then a
        /// multiplier badge grows from zero to full size on each symbol; with no symbols nothing
        /// happens.
        /// </summary>
        private IEnumerator transformAnimation(WildMultiplierSideExperienceWin win)
        {
            if(win.getSymbolsSideExperienceData().Count > 0)
            {            
                GoTweenFlow scale_tweens = new GoTweenFlow();
                foreach (WildMultiplierSideExperienceSymbolData sym_data in win.getSymbolsSideExperienceData())
                {
                    // Scaling to (0, 0, 1) hides the symbol while keeping its z scale at 1.
                    GoTween scale_tween = sym_data.symbol.gameObject.transform.scaleTo(0.5f, new Vector3(0f, 0f, 1f));
                    scale_tween.easeType = GoEaseType.BackIn;

                    GameObject glare_object = Object.Instantiate(this.m_GlareSpritePrefab);                
                    // Handed to the symbol's reel object, then placed on the symbol's world
                    // position.
                    sym_data.reelObject.addReelObject(glare_object);
                    glare_object.transform.position = sym_data.symbol.gameObject.transform.position;
                    GoTweenFlow glare_flow = new GoTweenFlow();
                    GoTween glare_fade = glare_object.GetComponent<tk2dSprite>().Fade(1f ,0f);
                    GoTween glare_scale = glare_object.transform.scaleTo(1f, 1.5f);                     
                    glare_flow.insert(0f, glare_fade).insert(0f, glare_scale);
                    // The glare flow plays on its own and is not awaited; only the symbol shrink
                    // is.
                    glare_flow.play();

                    scale_tweens.insert(0f, scale_tween);
                }

                scale_tweens.play();                
                SoundManager.sharedManager().playEffect(m_TransformSound);
                yield return StartCoroutine(scale_tweens.waitForCompletion());

                scale_tweens.destroy();
                scale_tweens = new GoTweenFlow();
                foreach (WildMultiplierSideExperienceSymbolData sym_data in win.getSymbolsSideExperienceData())
                {
                    GameObject multiplier_object;
                    // Only multipliers above 1 reach here, so 2 gets the double badge and every
                    // higher value the triple one.
                    if (win.sharedMultiplier == 2L)
                    {
                        multiplier_object = Object.Instantiate(this.m_DoubleWildMultiplierPrefab);
                    }
                    else
                    {
                        multiplier_object = Object.Instantiate(this.m_TripleWildMultiplierPrefab);
                    }

                    sym_data.reelObject.addReelObject(multiplier_object);
                    multiplier_object.transform.position = sym_data.symbol.gameObject.transform.position;
                    // Starting at zero width and height lets the BackOut tween grow the badge with
                    // a slight overshoot before settling at full size.
                    multiplier_object.transform.localScale = new Vector3(0f, 0f, 1f);
                    GoTween scale_tween = multiplier_object.transform.scaleTo(0.5f, Vector3.one);
                    scale_tween.easeType = GoEaseType.BackOut;
                    scale_tweens.insert(0f, scale_tween);
                }

                scale_tweens.play();
                yield return StartCoroutine(scale_tweens.waitForCompletion());

                foreach (WildMultiplierSideExperienceSymbolData sym_data in win.getSymbolsSideExperienceData())
                {
                    // With the badges in place, the symbols are put back to full scale.
                    sym_data.symbol.transform.localScale = Vector3.one;
                }
            }

            yield return null;
        }
    }
}
