/*
 * Shows a respin-count popup. It plays a sound, spawns the popup under this object and runs one of
 * three popup animations chosen by the remaining count. It then destroys the popup 0.3 s later and
 * calls onComplete.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{

    public class PandaAlienRespinIndication : MonoBehaviour, IRespinsLeftIndicationAnimator
    {

        [SerializeField]
        private GameObject m_RespinPopupPrefab = null;

        public AudioClip m_RespinsPopupSoundEffect;

        public void RunRespinIndicationAnimation(RespinsLeftResultData respinsData, System.Action onComplete)
        {
            StartCoroutine(RunRespinIndicationAnimationCoroutine(respinsData, onComplete));
        }

        private IEnumerator RunRespinIndicationAnimationCoroutine(RespinsLeftResultData respinsData, System.Action onComplete)
        {
            SoundManager.sharedManager().playEffect(m_RespinsPopupSoundEffect);
            // Setting the parent through transform.parent keeps the popup's world position.
            GameObject popup = Instantiate(m_RespinPopupPrefab);
            popup.transform.parent = transform;
            RespinPopup respinPopup = popup.GetComponent<RespinPopup>();
            respinPopup.numOfSpinsLeft = respinsData.NumOfRespinsLeft;
            // One remaining respin takes precedence. A first respin with a count of 1 still plays
            // the last-spin animation.
            if (respinsData.NumOfRespinsLeft == 1)
            {
                yield return StartCoroutine(respinPopup.runLastSpinAnimation());
            }
            else if (respinsData.IsFirstRespin)
            {
                yield return StartCoroutine(respinPopup.runFirstSpinAnimation());
            }
            else
            {
                yield return StartCoroutine(respinPopup.runSpinsLeftAnimation());
            }

            yield return new WaitForSeconds(0.3f);
            Destroy(popup);
            onComplete();
        }
    }
}
