/*
 * Plays a staggered lightning sequence. After 0.5 s the animation layer turns on and bolts 0, 2
 * and 4 start. Bolt 1 follows 0.25 s later, then bolts 3 and 0 after another 0.25 s. lightnings
 * needs at least five entries, each with a tk2dSpriteAnimator.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia 
{
    public class TornadoSlotsSwappingSymbolAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject[] lightnings;

        [SerializeField] private GameObject animationLayer;

        public IEnumerator runLightningAnimation()
        {
            yield return new WaitForSeconds(0.5f);
            animationLayer.SetActive(true);
            lightnings[0].GetComponent<tk2dSpriteAnimator>().Play();
            lightnings[2].GetComponent<tk2dSpriteAnimator>().Play();
            lightnings[4].GetComponent<tk2dSpriteAnimator>().Play();

            yield return new WaitForSeconds(0.25f);
            lightnings[1].GetComponent<tk2dSpriteAnimator>().Play();

            yield return new WaitForSeconds(0.25f);
            lightnings[3].GetComponent<tk2dSpriteAnimator>().Play();

            lightnings[0].GetComponent<tk2dSpriteAnimator>().Play();
        }
    }
}
