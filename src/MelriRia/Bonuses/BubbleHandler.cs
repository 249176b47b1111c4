using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// A bubble of the bubble bonus. It rises until tapped (its button, or bubbleClick from auto
    /// play) or until it leaves the top of the screen, and then reports the pop once: state 1 for a
    /// plain bubble (scores its size), 2 for a gem or bomb (scores and counts to its combo), 3 for a
    /// time stopper (counts to its combo, no score), 0 for a bubble that floated away.
    /// </summary>
    public class BubbleHandler : MonoBehaviour
    {
        public BUBBLE_TYPE bubbleType;
        public float riseSpeed = 120f;

        private float m_TopY;
        private Action<BubbleHandler, int> m_OnPop;
        private bool m_Popped;

        public void Setup(float topY, Action<BubbleHandler, int> onPop)
        {
            m_TopY = topY;
            m_OnPop = onPop;
        }

        void Start()
        {
            GetComponentInChildren<tk2dUIItem>().OnClick += bubbleClick;
        }

        void Update()
        {
            transform.position += Vector3.up * riseSpeed * Time.deltaTime;
            if (transform.position.y > m_TopY)
            {
                pop(0);
            }
        }

        public void bubbleClick()
        {
            switch (bubbleType)
            {
                case BUBBLE_TYPE.GEM:
                case BUBBLE_TYPE.BOMB:
                    pop(2);
                    break;
                case BUBBLE_TYPE.FREEZE_TIME:
                    pop(3);
                    break;
                default:
                    pop(1);
                    break;
            }
        }

        private void pop(int state)
        {
            if (!m_Popped)
            {
                m_Popped = true;
                m_OnPop(this, state);
            }
        }
    }
}
