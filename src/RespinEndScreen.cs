using MelriRia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the respin total counting up. The first button tap skips the count, and the next tap
/// closes the screen.
/// </summary>
[RequireComponent(typeof(MelriRia.Screen))]
public class RespinEndScreen : MonoBehaviour {
    /// <summary>
    /// Must match the name of winAmountProperty, because the Go tween sets that property by name.
    /// </summary>
    private const string WIN_AMOUNT_PROPERTY = "winAmountProperty";

    #region EXPOSED_FIELDS

    /// <summary>
    /// Button used to close the screen - if clicked, it'll close the screen earlier (won't wait until it finishes its normal timeouts)
    /// </summary>
    public tk2dUIItem m_CloseButton;
    /// <summary>
    /// Collect button used to close the screen - if clicked, it'll close the screen earlier (won't wait until it finishes its normal timeouts)
    /// </summary>
    public tk2dUIItem m_CollectButton;
    /// <summary>
    /// Text mesh element for the win amount
    /// </summary>
    public TMPro.TextMeshPro winAmountText;
    /// <summary>
    /// Position to move the win amount text to after it clears the frame (I wanted to save the reference to the exact place the amount looks good)
    /// </summary>
    public Transform transformToMoveWinAmountTo;

    public AudioClip winClip;

    public GameObject tigerAnimationObject;

    #endregion

    #region PRIVATES

    private GoTweenChain chain;
    private bool wasAnimationSkipped = false;
    private long winAmountToTweenTo;
    private MelriRia.Screen screen = null;
    #endregion

    #region Public Methods

    /// <summary>
    /// Play the animations
    /// </summary>
    /// <param name="winAmount"></param>
    public void runScreenAnimation(long winAmount) {
        // The count-up starts only when this is called; Start only runs the tiger animation and
        // the close timer.
        StartCoroutine(runWinAmountAnimation(winAmount));
    }

    #endregion

    #region Unity Methods

    void Start() {
        // Plays the tiger 4 times, 1s apart, starting after 0.5s.
        StartCoroutine(runTigerAnimation(4));
        screen = GetComponent<MelriRia.Screen>();
        // The count-up finishes 5.4s after Start if runScreenAnimation is called right away.
        StartCoroutine(delayExitFromScreen());

        winAmountToTweenTo = 0;
    }

    #endregion

    #region Private Methods

    public System.Action onWinClose;
    private void onCloseButtonClick() {
        m_CloseButton.OnClick -= onCloseButtonClick;
        m_CollectButton.OnClick -= onCloseButtonClick;

        screen.Close(() => {
            if (onWinClose != null)
                onWinClose();
        });
    }


    /// <summary>
    /// Delay for a few seconds and then close
    /// </summary>
    /// <returns></returns>
    IEnumerator delayExitFromScreen() {
        // 5.4s is the 1s sound delay plus the 0.4s move plus the 4s count, so taps start closing
        // the screen once the count is done.
        yield return new WaitForSeconds(5.4f);

        // If the player skipped, the handlers were already switched; switching again would add
        // onCloseButtonClick twice.
        if (!wasAnimationSkipped) {
            fixOnClickEventsForScreenClose();
        }
    }

    #region Win Amount Property

    public long winAmountProperty {
        get {
            return winAmountToTweenTo;
        }
        // Each value set during the tween also refreshes the displayed text.
        set {
            winAmountToTweenTo = value;
            string formattedTime = Tools.getNumericFormatString(winAmountToTweenTo);
            winAmountText.text = formattedTime;
        }
    }

    /// <summary>
    /// Run the animation to show a specific way according to that big win screen
    /// </summary>
    /// <param name="winAmount"></param>
    /// <returns></returns>
    IEnumerator runWinAmountAnimation(long winAmount) {
        // The spin sound fades out over the 1s wait before the win clip plays.
        SoundManager.sharedManager().stopSpinSound(1);
        yield return new WaitForSeconds(1);
        SoundManager.sharedManager().playEffect(winClip);

        chain = new GoTweenChain();
        GoTween moveDownTween = winAmountText.transform.positionTo(0.4f, transformToMoveWinAmountTo.position);

        GoTweenConfig config = new GoTweenConfig();
        LongTweenProperty tweenProp = new LongTweenProperty(WIN_AMOUNT_PROPERTY, winAmount);
        config.addTweenProperty(tweenProp);

        // Counts from the current value, 0 after Start, up to winAmount over 4 seconds.
        GoTween tweenWinAmountUp = new GoTween(this, 4, config, (AbstractGoTween tweenRef) => { });

        chain.append(moveDownTween);
        chain.append(tweenWinAmountUp);
        chain.play();

        //subscribe to buttons clicks to stop the animation
        m_CloseButton.OnClick += onFirstCloseClickSkip;
        m_CollectButton.OnClick += onFirstCloseClickSkip;
    }

    /// <summary>
    /// In case the user wants to skip the animation
    /// </summary>
    void onFirstCloseClickSkip() {
        // Completing the chain jumps the text to its final position and the full amount.
        chain.complete();

        wasAnimationSkipped = true;
        fixOnClickEventsForScreenClose();
    }

    /// <summary>
    /// We're changing the event from "Skip the animation" to "Close the screen here" 
    /// </summary>
    private void fixOnClickEventsForScreenClose() {
        // Removing handlers that were never added does nothing, so this is safe to call before the
        // count-up subscribes.
        m_CloseButton.OnClick -= onFirstCloseClickSkip;
        m_CollectButton.OnClick -= onFirstCloseClickSkip;

        m_CloseButton.OnClick += onCloseButtonClick;
        m_CollectButton.OnClick += onCloseButtonClick;
    }
    #endregion

    IEnumerator runTigerAnimation(int iterations) {
        yield return new WaitForSeconds(0.5f);

        tk2dSpriteAnimator animator = tigerAnimationObject.GetComponent<tk2dSpriteAnimator>();
        for (int i = 0; i < iterations; i++) {
            animator.Play();
            yield return new WaitForSeconds(1f);
        }
    }

    #endregion
}
