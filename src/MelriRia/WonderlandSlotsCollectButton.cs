/*
 * Drives a collect button that alternates with a countdown. Display is called repeatedly with
 * canCollect and the time text. previousState makes the fade transitions run only when the state
 * changes. While collectible, the particles play and the time is hidden; while waiting, the time
 * text shows. Progress fills show the collect count from AppEnvironment: they are rebuilt on Start
 * and advanced one by one after each collect.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class WonderlandSlotsCollectButton : MonoBehaviour
    {
        private static readonly int UNINITIALIZED_STATE = 0;
        private static readonly int CAN_COLLECT_STATE = 1;
        private static readonly int TIMER_STATE = 2;

        [SerializeField] private tk2dUIItem m_CollectButton;
        [SerializeField] private TextMeshPro timeText;
        [SerializeField] private GameObject coinPrefab;
        [SerializeField] private Transform coinInstantiationPoint;
        [SerializeField] private GameObject[] progressFills;

        private SpriteRenderer m_CollectSpriteRenderer;
        /// <summary>
        /// Holds which state the last Display call chose: 0 before any call, then 1 or 2.
        /// </summary>
        private int previousState = UNINITIALIZED_STATE;

        public System.Action OnCollectPress;

        private bool m_IsAnimated;
        public ParticleSystem[] collectParticleSystems;

        public Transform shootCoinsStartPos
        {
            get { return m_CollectButton.transform; }
        }

        private void Awake()
        {
            m_CollectButton.OnDown += onCollect;
            m_CollectSpriteRenderer = m_CollectButton.GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            setProgressionFills();
        }

        private void onCollect()
        {
            // The button stays disabled until a later Display or onStateChange re-enables it with
            // canCollect true.
            m_CollectButton.enabled = false;
            m_CollectButton.OnDown -= onCollect;
            // Progression is advanced before the callback, so the handler already sees the new
            // count; OnCollectPress is not null-checked and must be set.
            setNewCollectProgression();
            OnCollectPress();
            m_CollectButton.OnDown += onCollect;
        }

        public void Display(bool canCollect, string newTimeString)
        {
            // Only collect-to-timer, uninitialized-to-collect and timer-to-collect run the
            // transition. For example, a first Display(false, t) takes the else-if, and the branch
            // below then hides the button, since no fade-out is running.
            if (previousState == CAN_COLLECT_STATE && canCollect == false
                || previousState == UNINITIALIZED_STATE && canCollect == true
                || previousState == TIMER_STATE && canCollect == true)
            {
                onStateChange(canCollect);
            }
            else if (previousState == UNINITIALIZED_STATE)
            {
                m_CollectButton.gameObject.SetActive(true);
                m_CollectButton.enabled = canCollect;
            }

            if (canCollect)
            {
                foreach(ParticleSystem particle in this.collectParticleSystems)
                {
                    particle.Play();
                }

                timeText.gameObject.SetActive(false);
                previousState = CAN_COLLECT_STATE;
            }
            else
            {
                previousState = TIMER_STATE;
                foreach (ParticleSystem particle in this.collectParticleSystems)
                {
                    particle.Stop();
                }
                timeText.gameObject.SetActive(true);
                // While a fade-out runs, the button stays visible, and the fade's completion
                // handler hides it.
                if (m_IsAnimated == false)
                {
                    m_CollectButton.gameObject.SetActive(false);
                }
                timeText.text = newTimeString;
            }
        }

        /// <summary>
        /// First every fill goes transparent. Then, unless the progressive collect is completed,
        /// the first N fills fade in, where N is the progression. With 5 fills and a progression of
        /// 3, fills 0–2 fade in over 0.4 s; with a progression of 6, the guard lets none fade.
        /// </summary>
        private void setProgressionFills()
        {
            for (int i = 0; i < progressFills.Length; i++)
            {
                progressFills[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);
            }
            if (!AppEnvironment.instance.isProgressiveCollectCompleted())
            {
                for (int i = 0; i < getCollectProgression(); i++)
                {
                    if (progressFills.Length >= getCollectProgression())
                        Go.addTween(progressFills[i].GetComponent<SpriteRenderer>().Fade(0.4f, 1));
                }
            }
        }

        private void setProgressionNewFill()
        {
            // After a collect only the newest fill fades in: a progression of 4 lights index 3. A
            // progression of 0, or one past the fill count, falls back to a full rebuild.
            if (progressFills.Length >= getCollectProgression() && getCollectProgression() > 0)
            {
                Go.addTween(progressFills[getCollectProgression() - 1].GetComponent<SpriteRenderer>().Fade(0.4f, 1));
            }
            else
            {
                setProgressionFills();
            }
        }

        /// <summary>
        /// Becoming collectible fades the sprite in from transparent. Leaving that state lights the
        /// new fill and fades the sprite out over 0.5 s, and m_IsAnimated stops a second fade-out
        /// while one is running.
        /// </summary>
        private void onStateChange(bool canCollect)
        {
            m_CollectButton.gameObject.SetActive(true);
            m_CollectButton.enabled = canCollect;
            if (canCollect)
            {
                m_CollectSpriteRenderer.color = new Color(1, 1, 1, 0);
                Go.addTween(m_CollectSpriteRenderer.Fade(0.4f, 1));
            }
            else if (m_IsAnimated == false)
            {
                setProgressionNewFill();
                m_IsAnimated = true;
                m_CollectSpriteRenderer.color = new Color(1, 1, 1, 1);
                GoTween tween = m_CollectSpriteRenderer.Fade(0.5f, 0f);
                tween.setOnCompleteHandler((t) =>
                {
                    m_CollectButton.gameObject.SetActive(false);
                    m_IsAnimated = false;
                });
                Go.addTween(tween);
            }
        }

        private int getCollectProgression()
        {
            return AppEnvironment.instance.getCollectProgression();
        }

        private void setNewCollectProgression()
        {
            AppEnvironment.instance.setNewCollectProgression();
        }
    }
}
