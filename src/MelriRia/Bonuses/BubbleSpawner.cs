using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Fills the bubble bonus with bubbles: BeginSpawn puts bubblesOnScreen of them below the screen
    /// and each pop asks for a new one. A bubble is drawn from bubblePrefabs (in PREFORDER order) by
    /// the weights below, joined to the controller's list and handed to onBubbleCreated. Pops go on
    /// to the controller; a popped time stopper also pauses the clock for FREEZE_SECONDS.
    /// </summary>
    public class BubbleSpawner : MonoBehaviour
    {
        private const float FREEZE_SECONDS = 3f;
        // Per PREFORDER: four small bubbles, medium, big, gem, sand clock, bomb.
        private static readonly int[] BUBBLE_WEIGHTS = { 10, 10, 10, 10, 8, 6, 2, 2, 3 };

        public static BubbleSpawner instance;

        public List<GameObject> bubblePrefabs;
        public int bubblesOnScreen = 12;
        public float minX = 60f;
        public float maxX = 1076f;
        public float spawnY = -100f;
        public float spawnSpread = 600f;
        public float topY = 868f;

        private Action m_TimePause;
        private Action m_TimeResume;
        private Action<BubbleHandler, int> m_ControllerPopBubble;
        private Action<BubbleHandler> m_OnBubbleCreated;

        void Awake()
        {
            instance = this;
        }

        public void setActionTimePause(Action timePause)
        {
            m_TimePause = timePause;
        }

        public void setActionTimeResume(Action timeResume)
        {
            m_TimeResume = timeResume;
        }

        public void setActionControllerPopBubble(Action<BubbleHandler, int> popBubble)
        {
            m_ControllerPopBubble = popBubble;
        }

        public void setOnBubbleCreated(Action<BubbleHandler> onBubbleCreated)
        {
            m_OnBubbleCreated = onBubbleCreated;
        }

        public void BeginSpawn()
        {
            for (int i = 0; i < bubblesOnScreen; i++)
            {
                CreateRandomBubble();
            }
        }

        public void CreateRandomBubble()
        {
            GameObject bubble = Instantiate(bubblePrefabs[Tools.getRandomIndexFromWeightsArray(BUBBLE_WEIGHTS)]);
            bubble.transform.SetParent(transform, false);
            bubble.transform.localPosition = new Vector3(Random.Range(minX, maxX), spawnY - Random.Range(0f, spawnSpread), 0f);
            BubbleHandler handler = bubble.GetComponent<BubbleHandler>();
            handler.Setup(topY, onBubblePop);
            BubbleBonusController.instance.bubbleList.Add(handler);
            m_OnBubbleCreated(handler);
        }

        private void onBubblePop(BubbleHandler bubble, int state)
        {
            if (state > 0 && bubble.bubbleType == BUBBLE_TYPE.FREEZE_TIME)
            {
                StartCoroutine(freezeTime());
            }
            m_ControllerPopBubble(bubble, state);
        }

        private IEnumerator freezeTime()
        {
            m_TimePause();
            yield return new WaitForSeconds(FREEZE_SECONDS);
            m_TimeResume();
        }
    }
}
