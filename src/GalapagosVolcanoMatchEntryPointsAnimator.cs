/*
 * Drives the volcano's reactions during a slot match: scatter and bonus wins play an eruption with
 * a small shake, and line wins that add up past set multiples of the bet trigger win banners.
 * runWinLinesAnimation adds each spin's line win to a running total, divides it by the bet and,
 * when the multiple reaches a tier, plays a shake and flies a sprite banner across three points
 * with a sound. resetEntryPointsData clears the total and the per-tier flags and returns the
 * volcano to NONE, and a tier can fire again only after that reset. Each shake or eruption
 * coroutine returns the volcano to NONE after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

/// <summary>
/// Awake fetches this controller with GetComponent and every animation uses it without a null
/// check, so the attribute keeps it present.
/// </summary>
[RequireComponent(typeof(VolcanoAnimationController))]
public class GalapagosVolcanoMatchEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
{
    /// <summary>
    /// Prefab instantiated once per banner; it must carry a SpriteRenderer, whose sprite is
    /// replaced by the tier's sprite.
    /// </summary>
    public GameObject m_WinScreenEntry;

    /// <summary>
    /// The banner tweens to the first stop point, then the second, then the finish point, and is
    /// destroyed there.
    /// </summary>
    public GameObject m_WinScreenFinishPoint;
    public GameObject m_WinScreenFirstStopPoint;
    public GameObject m_WinScreenSecondStopPoint;

    public AudioClip m_GreatSound;
    public AudioClip m_AwesomeSound;
    public AudioClip m_SuperbSound;

    public Sprite m_GreatSprite;
    public Sprite m_AwesomeSprite;
    public Sprite m_SuperbSprite;

    VolcanoAnimationController mAnimationController;

    /// <summary>
    /// Sum of line wins since the last resetEntryPointsData; tiers are judged on this total, not on
    /// a single spin.
    /// </summary>
    long totalLineWin;

    /// <summary>
    /// Latches so each tier's banner plays at most once between resets.
    /// </summary>
    bool wasGreatPlayed;
    bool wasAwesomePlayed;
    bool wasSuperbPlayed;
    bool wasBonanzaPlayed;

    /// <summary>
    /// Always reports false and ignores assignments.
    /// </summary>
    public bool ShouldAnimateOnScatterSpin
    {
        set {}
        get { return false; }
    }

    void Awake()
    {
        mAnimationController = GetComponent<VolcanoAnimationController>();
    }

    void Start()
    {
    }

    public void runScatterWinAnimation()
    {
        StartCoroutine(runScatterCoroutine());
    }

    public void runBonusWinAnimation()
    {
        StartCoroutine(runBonusCoroutine());
    }

    public void runJackpotWinAnimation()
    {
    }

    public void runScatterSpinAnimation()
    {
    }

    public void onWinCoroutineStart()
    {
    }

    public void beforeAllLinesShow()
    {
    }

    public void runWinLinesAnimation(ISpinResult spinResult)
    {
        totalLineWin += spinResult.lineWinAmount;
        // Integer division: a total of 6,000 on a bet of 100 gives 60, which lands in the Great
        // tier; a bet of zero throws DivideByZeroException.
        long winInBets = totalLineWin / spinResult.bet;

        // Tiers are the half-open ranges 50 to 124, 125 to 199 and 200 upward; because the total
        // only grows, a jump from 40 to 210 bets plays only Superb and skips the lower banners.
        if (50 <= winInBets && winInBets < 125 && wasGreatPlayed == false)
        {
            wasGreatPlayed = true;
            StartCoroutine(runSmallShakeCoroutine());
            StartCoroutine(runWinScreenAnimation(m_GreatSprite, m_GreatSound));
        }

        if (125 <= winInBets && winInBets < 200 && wasAwesomePlayed == false)
        {
            wasAwesomePlayed = true;
            StartCoroutine(runSmallShakeCoroutine());
            StartCoroutine(runWinScreenAnimation(m_AwesomeSprite, m_AwesomeSound));
        }

        if (200 <= winInBets && wasSuperbPlayed == false)
        {
            wasSuperbPlayed = true;
            StartCoroutine(runSmallShakeCoroutine());
            StartCoroutine(runWinScreenAnimation(m_SuperbSprite, m_SuperbSound));
        }
    }

    //IEntryPointsAnimator implementation
    public void resetEntryPointsData()
    {
        totalLineWin = 0;
        mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);

        wasGreatPlayed = false;
        wasAwesomePlayed = false;
        wasSuperbPlayed = false;
        wasBonanzaPlayed = false;
    }

    //Animations

    IEnumerator runBonusCoroutine()
    {
        // Both animations are requested in the same frame, then NONE is played one second later.
        mAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
        mAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_SMALL);
        yield return new WaitForSeconds(1);
        mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    IEnumerator runSmallShakeCoroutine()
    {
        mAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_SMALL);
        yield return new WaitForSeconds(1);
        mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    IEnumerator runBigShakeCoroutine()
    {
        mAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_BIG);
        yield return new WaitForSeconds(1);
        mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    IEnumerator runScatterCoroutine()
    {
        mAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
        mAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_SMALL);
        yield return new WaitForSeconds(1);
        mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    IEnumerator runBigWingCoroutine()
    {
        mAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
        yield return new WaitForSeconds(1);
        mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    IEnumerator runWinScreenAnimation(Sprite sprite, AudioClip clip)
    {
        // A new instance is made per call and destroyed when its chain ends, so banners from calls
        // in quick succession can be on screen together.
        GameObject winScreen = GameObject.Instantiate(m_WinScreenEntry) as GameObject;
        winScreen.GetComponent<SpriteRenderer>().sprite = sprite;

        var tweenChain = new GoTweenChain();

        var moveConfig = new GoTweenConfig();
        moveConfig.setEaseType(GoEaseType.SineOut);

        // Enter leg: 0.2 s to the first stop point with sine-out easing.
        PositionTweenProperty positionProperty = new PositionTweenProperty(m_WinScreenFirstStopPoint.transform.position, false, false);

        moveConfig.addTweenProperty(positionProperty);

        var enterTween = new GoTween(winScreen.transform, 0.2f, moveConfig, tween =>
        {
        });

        // Then 0.5 s to the second stop and 0.2 s out to the finish; the chain plays the legs in
        // append order, 0.9 s in all.
        var floatTween = winScreen.transform.positionTo(0.5f, m_WinScreenSecondStopPoint.transform.position, false);

        var exitTween = winScreen.transform.positionTo(0.2f, m_WinScreenFinishPoint.transform.position, false);

        tweenChain.append(enterTween);
        tweenChain.append(floatTween);
        tweenChain.append(exitTween);
        tweenChain.play();

        // The sound starts together with the chain, not when it ends.
        SoundManager.sharedManager().playEffectFromClip(clip);

        // Waiting for the whole chain keeps the banner alive until its exit leg has finished.
        yield return StartCoroutine(tweenChain.waitForCompletion());
        Destroy(winScreen);
    }

    public void runBigWinAnimation(IWin win)
    {
    }
}
