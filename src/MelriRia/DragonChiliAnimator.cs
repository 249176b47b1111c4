using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
  /// <summary>
  /// This class is responsible to play the required animations for the dragons
  /// </summary>
  public class DragonChiliAnimator : MonoBehaviour
  {
    public GameObject reelsBackground;
    public GameObject warnningSign;
    public List<DragonChiliBabyDragon> babyDragons = new List<DragonChiliBabyDragon>();
    public DragonChiliBabyDragon bigDragon;

    /// <summary>
    /// This class represent the data the class need in order to play the animations
    /// </summary>
    public class DragonChiliAnimatorData
    {
      /// <summary>
      /// Gets the chili's symbol.
      /// </summary>
      /// <value>
      /// The chili symbol.
      /// </value>
      public Symbol chiliSymbol { get; private set; }

      /// <summary>
      /// Gets the index of the dragon that handles the chili.
      /// </summary>
      /// <value>
      /// The dragon index.
      /// </value>
      public int dragonIndex { get; private set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="DragonChiliAnimatorData"/> class.
      /// </summary>
      /// <param name="dragonIndex">The dragon index.</param>
      /// <param name="chiliSymbol">The chili symbol.</param>
      public DragonChiliAnimatorData(int dragonIndex, Symbol chiliSymbol)
      {
        this.dragonIndex = dragonIndex;
        this.chiliSymbol = chiliSymbol;
      }
    }
    private SpriteRenderer warnningSignSpriteRendere;

    private void Awake()
    {
      warnningSignSpriteRendere = warnningSign.GetComponent<SpriteRenderer>();
      // Starts the warning sign fully transparent while keeping its tint, so it can be faded in
      // later without a visible flash.
      warnningSignSpriteRendere.color = new Color(warnningSignSpriteRendere.color.r, warnningSignSpriteRendere.color.g, warnningSignSpriteRendere.color.b, 0);
    }
    /// <summary>
    /// Display a fire breath animation for each of the given baby dragons.
    /// </summary>
    /// <param name="babyDragonIndexes">The baby dragons and their chili symbols.</param>
    /// <param name="onAnimationComplete">Invoked once the animations are done.</param>
    public void DisplayBabyDragonFireAnimations(List<DragonChiliAnimatorData> babyDragonIndexes, System.Action onAnimationComplete)
    {
      // Each entry fires only the baby dragon at its index, so dragonIndex must be within
      // babyDragons or this throws.
      foreach (var dragonPair in babyDragonIndexes)
      {
        babyDragons[dragonPair.dragonIndex].ShootFlame(new List<Symbol> { dragonPair.chiliSymbol });
      }

      // The completion callback runs after a fixed 3 second wait, not when the flames end, so
      // longer flame timings would finish after the callback.
      StartCoroutine(waitAnimation(onAnimationComplete));
    }

    /// <summary>
    /// Gathers every chili into one list so the single big dragon pulls them all in at once.
    /// </summary>
    public void DisplayBigDragonFireAnimation(List<DragonChiliAnimatorData> babyDragonIndexes, System.Action onAnimationComplete)
    {
      List<Symbol> chilisSymbol = new List<Symbol>();
      foreach (DragonChiliAnimatorData dragonPair in babyDragonIndexes)
      {
        chilisSymbol.Add(dragonPair.chiliSymbol);
      }

      // The shake is delayed 2 seconds so it lands roughly when the big dragon's flame bursts,
      // after the chilis reach its mouth.
      GoTweenChain chain = new GoTweenChain();
      GoTween shake2 = reelsBackground.transform.shake(1.0f, new Vector3(10, 10), GoShakeType.Position);
      chain.appendDelay(2f);
      chain.append(shake2);
      chain.play();

      bigDragon.ShootFlame(chilisSymbol);
      StartCoroutine(waitAnimation(onAnimationComplete));
    }

    private IEnumerator waitAnimation(System.Action onWaitEnd)
    {
      yield return new WaitForSeconds(3.0f);
      onWaitEnd();
    }
    /// <summary>
    /// Hides the baby dragons first so they are off screen while the big dragon rises.
    /// </summary>
    public void PlayBigDragonEntrence(System.Action onComplete)
    {
      HideLittleDragons();
      showBigDragon(() =>
      {
        onComplete();
      });
    }
    void showBigDragon(System.Action onComplete)
    {
      // The shake and the rise both last 3 seconds, so the reels stop shaking as the dragon
      // arrives.
      GoTween shake = reelsBackground.transform.shake(3.0f, new Vector3(20, 20), GoShakeType.Position);
      // Relative move: the big dragon rises 250 units from wherever it stands, so entrance and
      // exit must stay paired or it drifts.
      GoTween tween = bigDragon.transform.positionTo(3, new Vector3(0, 250, 0), true);
      tween.setOnCompleteHandler((completedTween) =>
      {
        onComplete();
      });
    }

    void HideBigDragon(System.Action onComplete)
    {
      GoTween shake = reelsBackground.transform.shake(3.0f, new Vector3(20, 20), GoShakeType.Position);
      // Mirrors the entrance with a relative drop of 250 units, returning it to its start only if
      // the entrance ran once before.
      GoTween tween = bigDragon.transform.positionTo(3, new Vector3(0, -250, 0), true);
      tween.setOnCompleteHandler((completedTween) =>
      {
        onComplete();
      });
    }

    void HideLittleDragons()
    {
      foreach (var babyDragon in babyDragons)
      {
        // Relative moves of 250 units; hiding and showing must alternate or the baby dragons drift
        // off their places.
        babyDragon.transform.positionTo(1, new Vector3(0, -250, 0), true);
      }
    }

    void ShowLittleDragons()
    {
      foreach (var babyDragon in babyDragons)
      {
        babyDragon.transform.positionTo(1, new Vector3(0, 250, 0), true);
      }
    }

    public void PlayBigDragonExit(System.Action onComplete)
    {
      HideBigDragon(() =>
      {

        // The baby dragons come back only after the big dragon has finished sinking, so both never
        // show at once.
        ShowLittleDragons();
        onComplete();
      });
    }

  }

}
