/*
 * Opens and closes a content panel with tweens when its toggle button is clicked. Opening
 * activates the panel, scales it up over 0.24 s, and shrinks the arrow, flips it 180 degrees and
 * grows it back. m_IsInTransition blocks further toggles until onOpen or onClose, set as the panel
 * tween's completion handler, clears it. The arrow's own scale-animation component is disabled
 * while these tweens run and re-enabled when they finish.
 */
using System;

using UnityEngine;

namespace MelriRia
{
public class BonanzaSlidingMenu : MonoBehaviour
{
  // Private members
  bool m_IsActive = false;
  bool m_IsInTransition = false;

  // Public members
  public tk2dSprite       arrowSprite;
  public GameObject       contentHolderObject;
  public tk2dUIItem       toggleButton;
  
  void Start()
  {
    toggleButton.OnClick += this.Toggle;

    // Starts collapsed, with scale zero and the panel inactive, to match m_IsActive being false.
    contentHolderObject.transform.localScale = Vector3.zero;
    contentHolderObject.SetActive(false);
  }

  void Update()
  {
  }

  public void Toggle()
  {
    // A click during a running transition is dropped, not queued.
    if(m_IsInTransition == true)
    {
      return;
    }

    m_IsInTransition = true;

    if(m_IsActive == false)
    {
      // The panel must be active before it grows so the tween is visible. On closing, it is
      // deactivated only in onClose.
      contentHolderObject.SetActive(true);
      animateOpen(onOpen);
    }
    else
    {
      animateClose(onClose);
    }
  }

  void animateOpen(System.Action<AbstractGoTween> onFinish)
  {
    GoTweenFlow flow = new GoTweenFlow();

    // container animation
    GoTween containerTween = Go.to(contentHolderObject.transform, .24f, new GoTweenConfig()
    .scale(Vector3.one));

		// a bonanza trail menu script is manipulating the arrow children. its a mess of conflicting scripts get rid of them.
		arrowSprite.GetComponent<BonanzaTrailBottomMenuScaleAnimation>().enabled = false;

    // arrow animation
    GoTweenChain arrowTweenChain = new GoTweenChain();
    // The two arrow halves of 0.12 s each add up to the panel's 0.24 s. The flip happens while the
    // arrow is at scale zero, so the rotation itself is not seen.
    GoTween arrowCloseTween = Go.to(arrowSprite.transform, .12f, new GoTweenConfig()
    .scale(Vector3.zero)
    .setOnCompleteHandler((t) =>
    {
      arrowSprite.transform.Rotate(new Vector3(0f, 0f, 180f));
    }));

    GoTween arrowOpenTween = Go.to(arrowSprite.transform, .12f, new GoTweenConfig()
    .scale(Vector3.one));

    arrowTweenChain
      .append(arrowCloseTween)
      .append(arrowOpenTween);

    containerTween.setOnCompleteHandler(onFinish);

    Go.addTween(containerTween);
    arrowTweenChain.play();
  }
  
  void animateClose(System.Action<AbstractGoTween> onFinish)
  {
    GoTweenFlow flow = new GoTweenFlow();

    // container animation
    GoTween containerTween = Go.to(contentHolderObject.transform, .24f, new GoTweenConfig()
    .scale(Vector3.zero));

		// a bonanza trail menu script is manipulating the arrow children. its a mess of conflicting scripts get rid of them.
		arrowSprite.GetComponent<BonanzaTrailBottomMenuScaleAnimation>().enabled = false;

    // arrow animation
    GoTweenChain arrowTweenChain = new GoTweenChain();
    GoTween arrowCloseTween = Go.to(arrowSprite.transform, .12f, new GoTweenConfig()
    .scale(Vector3.zero)
    .setOnCompleteHandler((t) =>
    {
      arrowSprite.transform.Rotate(new Vector3(0f, 0f, 180f));
    }));

    GoTween arrowOpenTween = Go.to(arrowSprite.transform, .12f, new GoTweenConfig()
    .scale(Vector3.one));

    arrowTweenChain
      .append(arrowCloseTween)
      .append(arrowOpenTween);

    containerTween.setOnCompleteHandler(onFinish);

    Go.addTween(arrowCloseTween);
    arrowTweenChain.play();
  }

  void onOpen(AbstractGoTween tween)
  {
    m_IsInTransition = false;

    m_IsActive = true;

    //continue arrow animation
    arrowSprite.GetComponent<BonanzaTrailBottomMenuScaleAnimation>().enabled = true;

    Debug.Log("onOpen");
  }
  
  void onClose(AbstractGoTween tween)
  {
    m_IsInTransition = false;

    m_IsActive = false;

    //continue arrow animation
    arrowSprite.GetComponent<BonanzaTrailBottomMenuScaleAnimation>().enabled = true;

    // Deactivating here, after the shrink completes, matches the collapsed state set in Start.
    contentHolderObject.SetActive(false);

    Debug.Log("onClose");
  }
}
}
