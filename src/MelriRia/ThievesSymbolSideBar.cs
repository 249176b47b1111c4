/*
 * Drives a collection bar that fills as symbols are gathered and shows the collected and goal
 * counts. On reaching the goal it plays an end screen and then resets. DisplayInitialState sets
 * the count, texts and fill position directly from a result set. DisplaySideExperience starts
 * winRoutine for symbol sidebar wins. That routine tweens the fill, flies one particle per
 * collected symbol to a target, and then either stores the new count or runs the full-bar
 * sequence. m_CurrentScore is the count the bar shows and is shared by both paths.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public sealed class ThievesSymbolSideBar : AbstractSymbolCollectBarDisplayer
    {
        /// <summary>
        /// The fill position is a blend between m_BarStart and m_BarEnd, weighted by collected /
        /// goal.
        /// </summary>
        [SerializeField] private Transform m_BarFill;
        [SerializeField] private Transform m_BarStart;
        [SerializeField] private Transform m_BarEnd;
        [SerializeField] private Animator m_Truck;
        [SerializeField] private GameObject m_ParticleToShootPrefab;
        [SerializeField] private Transform m_ParticleTarget;
        [SerializeField] private Animator m_Bar;
        [SerializeField] private GameObject m_GoalTextObject;
        [SerializeField] private ITextComponent m_GoalText;
        [SerializeField] private GameObject m_AccumulatedTextObject;
        [SerializeField] private ITextComponent m_AccumulatedText;

        /// <summary>
        /// Count the bar currently shows. winRoutine animates only when a win brings a larger
        /// count.
        /// </summary>
        private int m_CurrentScore;
        private int m_CollectTarget;

        private MachineSettings m_Settings;

        private void Awake()
        {
            // Both text components are read from their GameObjects here, replacing any serialized
            // value.
            m_AccumulatedText = m_AccumulatedTextObject.GetComponent<ITextComponent>();
            m_GoalText = m_GoalTextObject.GetComponent<ITextComponent>();
        }

        protected override void init(MachineSettings settings)
        {
            m_Settings = settings;
        }

        public override void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public override void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            ISideExperienceWin seWin = win as ISideExperienceWin;
            // win is cast without a null check, so it must implement ISideExperienceWin. Other
            // side win types start nothing, and onWinEnd is not called for them here.
            if (seWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN)
            {
                SymbolSideBarSideExperienceWin symbolBarWin = win as SymbolSideBarSideExperienceWin;
                StartCoroutine(winRoutine(symbolBarWin, onWinEnd));
            }
        }

        private IEnumerator winRoutine(SymbolSideBarSideExperienceWin win, Action<long> onComplete)
        {
            int newScore = win.data.numberOfSymbolsCollected;

            // When the new count is equal or lower, nothing animates, but onComplete is still
            // called with the win amount.
            if (m_CurrentScore < newScore)
            {
                // Any fill tween still running is killed first, so two tweens never drive the fill
                // at once.
                Go.killAllTweensWithTarget(m_BarFill);
                // The fraction is computed in float. For example, 3 of 12 puts the fill a quarter
                // of the way to m_BarEnd. Vector3.Lerp clamps the fraction, so counts at or above
                // the goal stop at m_BarEnd.
                Vector3 targetpos = Vector3.Lerp(m_BarStart.position, m_BarEnd.position, (float)newScore / win.data.numberOfSymbolsToCollect);
                GoTween tween = Go.to(m_BarFill, 1f, new GoTweenConfig().position(targetpos).setEaseType(GoEaseType.SineOut));
                m_BarFill.GetComponent<Animator>().SetTrigger("move");

                m_Bar.SetTrigger("action");

                foreach (var symbolData in win.getSymbolsSideExperienceData())
                {
                    GameObject particle = Instantiate(m_ParticleToShootPrefab);
                    particle.transform.parent = transform;

                    // Each particle starts at its symbol's x and y but takes the target's z, so
                    // the whole flight stays in one depth plane.
                    Vector3 partPos = symbolData.symbol.transform.position;
                    partPos.z = m_ParticleTarget.position.z;
                    particle.transform.position = partPos;

                    // The spline runs from the start through the fixed world point (900, 650) to
                    // the target, giving a curved 0.75 s flight.
                    Vector3[]path = new Vector3[] { particle.transform.position, new Vector3(900, 650, m_ParticleTarget.position.z), m_ParticleTarget.position };
                    // On completion the tween target is cast back to a Transform, so the particle
                    // prefab must carry a OneTimeParticleTrail.
                    GoTween pathtween = Go.to(particle.transform, 0.75f, new GoTweenConfig().positionPath(new GoSpline(path), false)
                        .onComplete(
                            t => ((Transform)((GoTween)t).target).GetComponent<OneTimeParticleTrail>().DestroyParticles()
                        )
                    );
                }

                // Goal reached: both texts show the goal, and the routine waits for the fill
                // tween. The fill then slides back to the start over 2 s, followed by another 3 s
                // wait. The end screen must close before the count resets.
                if (win.data.numberOfSymbolsCollected >= win.data.numberOfSymbolsToCollect)
                {
                    m_AccumulatedText.text = win.data.numberOfSymbolsToCollect.ToString();
                    m_GoalText.text = win.data.numberOfSymbolsToCollect.ToString();

                    yield return StartCoroutine(tween.waitForCompletion());
                    tween = Go.to(m_BarFill, 2f, new GoTweenConfig().position(m_BarStart.position).setEaseType(GoEaseType.SineInOut));
                    m_Truck.SetTrigger("end");

                    yield return StartCoroutine(tween.waitForCompletion());
                    yield return new WaitForSeconds(3f);

                    yield return StartCoroutine(showEndScreen(win));
                    m_Truck.SetTrigger("start");
                    // Any count above the goal is dropped, so the next win counts up from 0.
                    m_CurrentScore = 0;
                    m_AccumulatedText.text = m_CurrentScore.ToString();
                }
                else
                {
                    m_CurrentScore = newScore;
                    m_AccumulatedText.text = m_CurrentScore.ToString();
                }
            }
            // Reached on every path of a symbol sidebar win, after any goal sequence and end
            // screen have finished.
            onComplete(win.getWinAmount());
        }

        public override void DisplayInitialState(ResultSet spinResult)
        {
            // Each symbol sidebar entry overwrites the count, the texts and the fill position, so
            // if several are present the last one wins.
            foreach (ISideExperienceResultData sideExpData in spinResult.GetSideExperiencesResultData())
            {
                if (sideExpData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
                {
                    SymbolSideBarSideExperienceResultData symbolBarData = sideExpData as SymbolSideBarSideExperienceResultData;
                    m_CurrentScore = symbolBarData.data.numberOfSymbolsCollected;
                    m_AccumulatedText.text = m_CurrentScore.ToString();
                    m_GoalText.text = symbolBarData.data.numberOfSymbolsToCollect.ToString();

                    Vector3 targetpos = Vector3.Lerp(m_BarStart.position, m_BarEnd.position, (float)m_CurrentScore / symbolBarData.data.numberOfSymbolsToCollect);
                    m_BarFill.position = targetpos;
                }
            }
        }

        private IEnumerator showEndScreen(SymbolSideBarSideExperienceWin win)
        {
            // m_Settings comes from init, so init must have run before a goal is reached.
            GameObject screenPrefab = ResourceManager.sharedManager.LoadPrefab("Thieves_BarEndScreen", m_Settings.MACHINE_TAG);
            SymbolSideBarWinScreen screen = Instantiate(screenPrefab).GetComponent<SymbolSideBarWinScreen>();

            screen.GetComponentInChildren<ScreenScoreCountUpAnimaton>().score = win.getWinAmount();
            // The score text is filled in but hidden. The count-up component gets the same win
            // amount as its score.
            screen.scoreText.gameObject.SetActive(false);
            screen.scoreText.text = Tools.getNumericFormatString(win.getWinAmount());

            // The loop yields one frame at a time until the Screen's onClose handler clears
            // screenOpen. The button's click closes the screen, which ends the wait.
            bool screenOpen = true;
            screen.button.OnClick += () => { screen.GetComponent<Screen>().Close(); };
            screen.GetComponent<Screen>().onClose += (Screen _screen) => { screenOpen = false; };

            while (screenOpen) yield return null;
        }

        private void OnDestroy()
        {
        }
    }
}
