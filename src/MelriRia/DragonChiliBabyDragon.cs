/*
 * Flies copies of chili symbols from their positions to the dragon's mouth, then plays chewing and
 * fire effects. ShootFlame starts a coroutine that builds one tween chain per chili and inserts
 * each at time zero of one flow, so all chilis move together. When the whole flow ends, the fire
 * sound, blink and flame particles start. Awake must run before any shot, since it caches the
 * particle system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
  public class DragonChiliBabyDragon : MonoBehaviour
  {

    public AudioClip fireBreathClip;

    public GameObject flameObject;
    public Transform mouthPositon;
    private ParticleSystem particleSystem;
    public tk2dSpriteAnimator animator;
    public RandomBlink myBlink;
    public AudioClip chewingAudio;
    private void Awake()
    {
      particleSystem = flameObject.GetComponent<ParticleSystem>();
    }

    public void ShootFlame(List<Symbol> chiliSymbols)
    {
      StartCoroutine(shootFlameRoutine(chiliSymbols));
    }

    private IEnumerator shootFlameRoutine(List<Symbol> chiliSymbols)
    {
      GoTweenFlow flameFlow = new GoTweenFlow();
      var chiliSymbolsClones = new List<GameObject>();
      foreach (Symbol chiliSymbol in chiliSymbols)
      {

        GoTweenChain chain = new GoTweenChain();

        var cloneChili = GameObject.Instantiate(chiliSymbol.gameObject, chiliSymbol.transform.position, chiliSymbol.transform.rotation) as GameObject;
        chiliSymbolsClones.Add(cloneChili);
        GoTween goTween = cloneChili.transform.positionTo(0.5f, mouthPositon.position);
        chain.append(goTween);
        // All clones exist before the flow plays, so the first clone to arrive destroys every
        // clone and clears the list. Later arrivals find the list empty but still replay the chew
        // animation and sound.
        goTween.setOnCompleteHandler(tween =>
        {
          foreach (GameObject clone in chiliSymbolsClones)
          {
            Destroy(clone.gameObject);
          }
          chiliSymbolsClones.Clear();
          animator.Play();
          SoundManager.sharedManager().playEffectAndBlockForInterval(chewingAudio, "DRAGON_CHEW", 0.1f);
        });
        // The 0.5 s move plus this 1.5 s delay makes each chain 2 s long, so the fire starts about
        // 2 s after the flow plays.
        chain.appendDelay(1.5f);
        flameFlow.insert(0, chain);
      }

      flameFlow.setOnCompleteHandler(tween =>
      {
        SoundManager.sharedManager().playEffect(fireBreathClip, null);
        myBlink.BlinkForSeconds(1f);
        particleSystem.Play();

      });
      flameFlow.play();

      // All the work happens in the first step; this yield only makes the method an iterator.
      yield return null;
    }
  }
}
