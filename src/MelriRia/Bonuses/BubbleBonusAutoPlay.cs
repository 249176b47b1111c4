/*
 * Simulates a player during the bubble bonus. Each frame it adds the elapsed time, and once
 * m_TapDelay seconds have passed it resets the timer and clicks one random bubble whose world y is
 * at or below 750. It reads the controller's bubbleList directly, so each tap sees the bubbles the
 * controller has added or removed since the last one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
    [RequireComponent(typeof(BubbleBonusController))]
    public class BubbleBonusAutoPlay : MonoBehaviour
    {
        private BubbleBonusController m_BonusController;
        private List<BubbleHandler> m_Bubbles;
        private List<BubbleHandler> m_VisibleBubbles;

        public float m_TapDelay = 0.2f;

        private float m_TimeSinceLastTap = 0f;

        void Awake()
        {
            m_BonusController = GetComponent<BubbleBonusController>();
            m_Bubbles = m_BonusController.bubbleList;
            // The capacity is only a starting size; the list grows if more bubbles appear later.
            m_VisibleBubbles = new List<BubbleHandler>(m_Bubbles.Count);
        }

        // Use this for initialization
        void Start()
        {

        }

        void updateVisibleBubbles()
        {
            m_VisibleBubbles.Clear();
            foreach (BubbleHandler bubble in m_Bubbles)
            {
                // Bubbles above 750 in world y are never picked.
                if (bubble.transform.position.y <= 750f)
                {
                    m_VisibleBubbles.Add(bubble);
                }
            }
        }

        void takeAction()
        {
            updateVisibleBubbles();
            if (m_VisibleBubbles.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any index from 0 to
                // Count - 1 can be chosen.
                BubbleHandler bubble = m_VisibleBubbles[Random.Range(0, m_VisibleBubbles.Count)];
                bubble.bubbleClick();
            }
        }

        // Update is called once per frame
        void Update()
        {
            m_TimeSinceLastTap += Time.deltaTime;
            if (m_TimeSinceLastTap >= m_TapDelay)
            {
                // Resetting to zero means at most one tap per frame and leftover time is dropped:
                // with a 0.2 delay and 0.15 s frames, taps fire at 0.30 s, 0.60 s and so on.
                m_TimeSinceLastTap = 0f;
                takeAction();
            }
        }
    }
}
