/*
 * One selectable race car. When tapped it reports its index through OnCarSelected, and it can play
 * start or selection animations whose callbacks fire after fixed delays, or show a free-spins
 * label. The Animator stays frozen at speed 0 until an animation is requested, while a looping
 * shake tween started in Awake keeps the car sprite moving.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class HotRoadRacingCar : MonoBehaviour
    {
        public Action<int> OnCarSelected;

        [SerializeField]
        private SpriteRenderer m_CarGraphics;

        [SerializeField]
        private SpriteRenderer m_FreeSpinsWonGraphics;

        [SerializeField]
        private TMPro.TextMeshPro m_FreeSpinsWonText;

        [SerializeField]
        private AudioClip m_CarSoundEffect;

        private Animator m_CarAnimator;
        private tk2dUIItem m_CarButton;
        /// <summary>
        /// Set by Setup and passed to OnCarSelected; it stays 0 until Setup runs.
        /// </summary>
        private int m_Index;

        private void Awake()
        {
            m_FreeSpinsWonGraphics.gameObject.SetActive(false);

            m_CarButton = gameObject.GetComponent<tk2dUIItem>();
            m_CarAnimator = gameObject.GetComponent<Animator>();

            m_CarButton.OnClick += onCarClicked;
            // Speed 0 holds the car still until playCarAnimation or playSelectionAnimation sets it
            // to 1.
            m_CarAnimator.speed = 0;

            // A random amplitude per axis and a random tween length give each car its own endless
            // jitter.
            var xShake = UnityEngine.Random.Range(0.1f, 2f);
            var yShake = UnityEngine.Random.Range(0.1f, 2f);
            var delay = UnityEngine.Random.Range(0.1f, 2f);

            var configuration = new GoTweenConfig();
            var shake = new ShakeTweenProperty(new Vector3(xShake, yShake), GoShakeType.Position, 1, true);
            configuration.addTweenProperty(shake);
            // -1 iterations loops the shake forever, restarting from the beginning each time.
            configuration.iterations = -1;
            configuration.loopType = GoLoopType.RestartFromBeginning;

            Go.to(m_CarGraphics.transform, delay, configuration);
        }

        public void Setup(int index)
        {
            m_Index = index;
        }

        private void onCarClicked()
        {
            if (OnCarSelected != null)
            {
                OnCarSelected(m_Index);
            }
        }

        public void playCarAnimation(float startDelay, Action onComplete)
        {
            // The car starts after startDelay and onComplete runs 4 s after that, so the whole
            // sequence takes startDelay + 4 s.
            StartCoroutine(waitAndExecute(startDelay, () =>
            {
                m_CarAnimator.Play("HotRoadCarStartAnimation");
                m_CarAnimator.speed = 1;

                SoundManager.sharedManager().PlayEffect(m_CarSoundEffect, UnityEngine.Random.Range(0.5f, 1.5f));
                StartCoroutine(waitAndExecute(4f, onComplete));
            }));
        }

        public void playSelectionAnimation(Action onComplete)
        {
            SoundManager.sharedManager().playEffect(m_CarSoundEffect);

            m_CarAnimator.Play("CarSelectionAnimation");
            m_CarAnimator.speed = 1;

            // onComplete runs after a fixed 1.5 s, whatever the length of the clip or animation.
            StartCoroutine(waitAndExecute(1.5f, onComplete));
        }

        public void ShowFreeSpinsWonText(int freeSpins)
        {
            m_FreeSpinsWonGraphics.gameObject.SetActive(true);
            m_FreeSpinsWonText.text = freeSpins.ToString();
        }

        /// <summary>
        /// Keeps the current RGB of the graphic and the text and replaces only the alpha; for
        /// example, 0.5 makes both half transparent.
        /// </summary>
        public void ShowFreeSpinsWonTextFaded(int freespins, float fadeAmount)
        {
            ShowFreeSpinsWonText(freespins);
            m_FreeSpinsWonGraphics.color = new Color(m_FreeSpinsWonGraphics.color.r, m_FreeSpinsWonGraphics.color.g, m_FreeSpinsWonGraphics.color.b, fadeAmount);
            m_FreeSpinsWonText.color = new Color(m_FreeSpinsWonText.color.r, m_FreeSpinsWonText.color.g, m_FreeSpinsWonText.color.b, fadeAmount);
        }

        /// <summary>
        /// Delayed callback that skips a null action, shared by both animation methods. It runs as
        /// a coroutine on this MonoBehaviour, so it stops if the object is deactivated or
        /// destroyed.
        /// </summary>
        private IEnumerator waitAndExecute(float duration, System.Action onComplete)
        {
            yield return new WaitForSeconds(duration);

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
