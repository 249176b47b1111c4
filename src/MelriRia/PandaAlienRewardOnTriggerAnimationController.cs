/*
 * Animates the reward side experience around a ship placed on the reels. The first trigger spawns
 * the ship over the first result symbol and completes at once. A later trigger plays the ship's
 * exit, a fly-over and a background shake, then opens the picking screen. The screen's completion
 * leads into either a respins popup or a win animation before the caller's onComplete runs.
 * spaceShipIsSet and m_Reel carry the ship between calls, and init must supply the machine before
 * a later trigger uses the background.
 */
using System;
using System.Collections;
using UnityEngine;
using Utils;

namespace MelriRia
{

    public class PandaAlienRewardOnTriggerAnimationController : MonoBehaviour, IRerwardOnTriggerAnimationController
    {
        [SerializeField]
        private GameObject pickingScreenPrefab;
        [SerializeField]
        private GameObject stickyWild;
        [SerializeField]
        private GameObject spaceShipFlyFBX;
        [SerializeField]
        private GameObject spaceShipWinFBX;
        [SerializeField]
        private GameObject m_RespinPopupPrefab = null;

        public AudioClip m_flyingEffect;
        public AudioClip m_SpaceShipWinSoundEffect;
        public AudioClip m_RespinsSpinSoundEffect;
        public AudioClip m_RespinPopUpSoundEffect;
        public AudioClip m_WonRespinsSound;
        public AudioClip m_WonSound;

        private GameObject m_MachineBackground;
        private PandaAlienMiddleWild spaceShip;
        private Reel m_Reel;
        private AudioSource m_RespinsLoop;
        /// <summary>
        /// True while a ship instance is out for the current experience. It is cleared when a
        /// non-respin reward hands the ship to its reel, so the next first trigger spawns a new
        /// one.
        /// </summary>
        private bool spaceShipIsSet = false;

        /// <summary>
        /// There are three cases. A first trigger without a ship spawns one. Any later trigger runs
        /// the full sequence, which reads the spaceShip and m_Reel set by an earlier first trigger.
        /// A first trigger while a ship already exists only completes.
        /// </summary>
        public void runRewardAnimation(ISideExperienceResultData sideExperienceResultData, Action onComplete)
        {
            RewardOnTriggerSideExperienceResultData resultData = (RewardOnTriggerSideExperienceResultData)sideExperienceResultData;
            if (resultData.experienceTriggeredForFirstTime && !spaceShipIsSet)
            {               
                SoundManager.sharedManager().playEffect(m_WonRespinsSound);
                SoundManager.sharedManager().crossInBackgroundMusic(m_RespinsSpinSoundEffect);
                spaceShip = Instantiate(stickyWild).GetComponent<PandaAlienMiddleWild>();
                spaceShip.transform.SetParent(transform);
                // The ship sits at the first result symbol's position, pushed 4.22 along z. Its
                // reel is kept so the ship can be handed over later.
                spaceShip.transform.position = resultData.Symbols[0].Symbol.transform.position + new Vector3(0, 0, 4.22f);
                m_Reel = resultData.Symbols[0].Reel;
                onComplete();
                spaceShipIsSet = true;
            }
            else if (!resultData.experienceTriggeredForFirstTime)
            {
                StartCoroutine(spaceShipAnimationCoroutine(resultData, onComplete));
            }
            else
            {
                onComplete();
            }
        }

        public void init(GameObject machine)
        {
            // The name has no slash, so FindChild looks only at direct children, and "Background"
            // must be an immediate child of the machine.
            m_MachineBackground = machine.transform.FindChild("Background").gameObject;
        }

        IEnumerator spaceShipAnimationCoroutine(RewardOnTriggerSideExperienceResultData resultData, 
            Action i_onComplete)
        {
            SoundManager.sharedManager().StopSecondryBackgroundMusic();
            if (m_flyingEffect != null)
            {
                SoundManager.sharedManager().playEffect(m_flyingEffect);
            }
            
            yield return StartCoroutine(spaceShip.playSpaceShipAnimation());
            GameObject spaceShipGameObject =  Instantiate(spaceShipFlyFBX);
            // After the ship's own 1.5 s exit, 1.5 s pass before the background shake and 0.7 s
            // more before the picking screen, about 3.7 s in all.
            yield return new WaitForSeconds(1.5f);
            m_MachineBackground.transform.shake(3, new Vector3(0f, 5f));
            yield return new WaitForSeconds(0.7f);
            // Once the pick finishes, this wrapper destroys the fly-over object and runs the
            // reward-specific animation, which finally calls i_onComplete.
            Action onComplete = () =>
            {
                Destroy(spaceShipGameObject);
                spaceShipWinAnimation(resultData,i_onComplete);
            };
            
            GameObject pickingScreenObj = Instantiate(pickingScreenPrefab);
            SoundManager.sharedManager().playEffect(m_WonSound);
            pickingScreenObj.transform.SetParent(transform,true);
            PandaAlienPickingScreen pickingScreen = pickingScreenObj.GetComponent<PandaAlienPickingScreen>();
            pickingScreen.SetupScreen(resultData.Reward, resultData.RewardAmount ,onComplete);

            // For non-respin rewards the ship is given to the stored reel and the flag is cleared.
            // For respins the ship stays, so later triggers reuse it.
            if ((resultData.Reward.type != RewardOnTriggerSideExperience.RewardType.RESPINS))
            { 
                m_Reel.addReelObject(spaceShip.transform.gameObject); 
                spaceShipIsSet = false;
            }
            // Reset runs right after the screen is set up, so the ship is shown and fades back in
            // while the picking screen is still open.
            spaceShip.Reset();
        }

        private void spaceShipWinAnimation(RewardOnTriggerSideExperienceResultData resultData, Action onComplete)
        {
            if (resultData.Reward.type  == RewardOnTriggerSideExperience.RewardType.RESPINS)
            {              
                StartCoroutine(displayRespinsRewardCoroutine(resultData, onComplete));
            }
            else
            {
                SoundManager.sharedManager().crossInSpinSound();
                StartCoroutine(playSpaceShipWinAnimation(onComplete));
            }
        }

       /// <summary>
       /// onComplete fires 2 s in, while the win object lingers 4 s longer before it is destroyed,
       /// so whatever follows overlaps its tail.
       /// </summary>
       private IEnumerator playSpaceShipWinAnimation(Action onComplete)
       {
            SoundManager.sharedManager().playEffect(m_SpaceShipWinSoundEffect);
            var winAnimation = Instantiate(spaceShipWinFBX);
            winAnimation.transform.SetParent(transform);
            yield return new WaitForSeconds(2);
            onComplete();
            yield return new WaitForSeconds(4);
            Destroy(winAnimation);
       }

        /// <summary>
        /// The popup shows the reward's Value as the spin count and always plays the first-spin
        /// animation. It is removed 0.3 s after that animation ends.
        /// </summary>
        private IEnumerator displayRespinsRewardCoroutine(RewardOnTriggerSideExperienceResultData resultData, 
            Action onComplete)
        {
            SoundManager.sharedManager().playEffect(m_RespinPopUpSoundEffect);
            SoundManager.sharedManager().crossInBackgroundMusic(m_RespinsSpinSoundEffect);
            GameObject popup = Instantiate(m_RespinPopupPrefab);
            popup.transform.parent = transform;
            RespinPopup respinPopup = popup.GetComponent<RespinPopup>();
            respinPopup.numOfSpinsLeft = resultData.Reward.Value;
            yield return StartCoroutine(respinPopup.runFirstSpinAnimation());
            yield return new WaitForSeconds(0.3f);
            Destroy(popup);
            onComplete();
        }

    }
}
