using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// The golden goblet bonus. The rounds are set when it starts: the score is split into a few
    /// winning picks, and numberOfLives poisoned picks are mixed in, the last round always being
    /// poisoned. Each round the poison goes into a goblet, the goblets are shuffled, the queen drinks
    /// and the player picks a goblet (tapping it); the round's outcome is the planned one, whichever
    /// goblet is picked. When the last life is lost (the animation sets shouldEndBonus) the end popup
    /// shows, the screen closes and the score the bonus started with is handed back.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class GoldenGobletBonus : AbstractBonus
    {
        private const int MIN_WINNING_PICKS = 2;
        private const int MAX_WINNING_PICKS = 6;

        public int numberOfLives = 4;

        public int finalWinAmount { get; private set; }
        public bool shouldEndBonus { get; set; }

        private GoldenGobletAnimationScript m_Animation;
        private System.Action<int> m_OnBonusEnd;
        private bool m_WaitingForPick;
        private GameObject m_PickedGoblet;

        void Awake()
        {
            m_Animation = GetComponent<GoldenGobletAnimationScript>();
            foreach (GameObject goblet in m_Animation.gobletsArray)
            {
                GameObject clickedGoblet = goblet;
                goblet.GetComponent<tk2dUIItem>().OnClick += () => onGobletClick(clickedGoblet);
            }
        }

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            finalWinAmount = scoreAmount;
            m_OnBonusEnd = onBonusEnd;
            shouldEndBonus = false;
            StartCoroutine(playRounds(buildRounds(scoreAmount)));
        }

        // The win of each round in order; 0 is a poisoned pick.
        private List<int> buildRounds(int scoreAmount)
        {
            List<int> rounds = new List<int>();
            int winningPicks = Random.Range(MIN_WINNING_PICKS, MAX_WINNING_PICKS + 1);
            foreach (BonusResultEntry entry in new LimitedLengthBonusResultsGenerator().GenerateBonusResults(scoreAmount, winningPicks, LOWEST_BONUS_DENOMINATOR))
            {
                rounds.Add((int)entry.EntryValue);
            }
            for (int i = 1; i < numberOfLives; i++)
            {
                rounds.Insert(Random.Range(0, rounds.Count + 1), 0);
            }
            rounds.Add(0);
            return rounds;
        }

        private IEnumerator playRounds(List<int> rounds)
        {
            foreach (int roundWin in rounds)
            {
                bool isWin = roundWin > 0;
                yield return StartCoroutine(m_Animation.playPoisonVialAnimationRoutine());
                yield return StartCoroutine(m_Animation.playShuffleGobletsAnimationRoutine());
                yield return StartCoroutine(m_Animation.showQueenTurn(isWin));
                m_Animation.promptPlayerToChoose();
                m_PickedGoblet = null;
                m_WaitingForPick = true;
                while (m_PickedGoblet == null)
                {
                    yield return null;
                }
                m_WaitingForPick = false;
                yield return StartCoroutine(m_Animation.startPlayerTurn(isWin, m_PickedGoblet, roundWin));
                if (shouldEndBonus)
                {
                    break;
                }
                yield return StartCoroutine(m_Animation.resetAnimations());
            }
            yield return StartCoroutine(m_Animation.runEndGameRoutine());
            GetComponent<Screen>().Close(() => m_OnBonusEnd(finalWinAmount));
        }

        // A goblet the queen drank from has its collider off until the next round.
        private void onGobletClick(GameObject goblet)
        {
            if (m_WaitingForPick && goblet.GetComponent<BoxCollider2D>().enabled)
            {
                m_PickedGoblet = goblet;
            }
        }
    }
}
