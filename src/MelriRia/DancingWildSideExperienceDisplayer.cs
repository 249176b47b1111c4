/*
 * Shows dancing-wild characters that enter on reel 4 and move one reel left on each follow-up
 * spin. Wins shown after line display spawn a character for each active index of 4 and play its
 * dance. Follow-up spins walk each tracked character one reel left, and a character that has
 * reached reel 0 is handed to that reel at the next spin start or follow-up.
 * RunExpandedWildsAnimation nudges a dancing wild into place on reel 4 when other expanded wilds
 * share that column. The class also dims and restores the background and frame particles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public sealed class DancingWildSideExperienceDisplayer : WildExpandedAnimationControllerBase, ISideExperienceDisplayer, IBackgroundChanger
    {
        [SerializeField]
        private Reel[] m_Reels;
        [SerializeField]
        private GameObject m_DancingWildPrefab, m_DancingWildFreeSpinsPrefab;
        [SerializeField]
        private GameObject m_NudgeParticle;
        [SerializeField]
        private SpriteRenderer m_BgSprite;
        [SerializeField]
        private AudioClip m_DanceSound;
        [SerializeField]
        private AudioClip[] m_NudgeSound;
        [SerializeField]
        private SpriteRenderer m_BackgroundSprite, m_TableSprite;
        [SerializeField]
        private GameObject m_FrameParticles;

        /// <summary>
        /// Characters currently on screen, each with the reel it stands on.
        /// </summary>
        private List<DancingWild> m_ActiveDancingWilds;
        private List<int> m_PreviousSpinDancingWildsLocations;
        /// <summary>
        /// Indexes m_NudgeSound so successive nudges play successive clips; it resets to 0 once no
        /// dancing wilds remain.
        /// </summary>
        private uint m_NudgeStreak = 0;

        /// <summary>
        /// Tracks one spawned character: the reel it stands on, its object, and whether it was
        /// spawned in free spins, which picks its animation names.
        /// </summary>
        private class DancingWild
        {
            public int reelIndex;
            public GameObject obj;
            public bool isFreeSpin;
        }

        #region Monobehaviour
        void Awake()
        {
            m_ActiveDancingWilds = new List<DancingWild>(5);
            m_PreviousSpinDancingWildsLocations = new List<int>(5);
        }
        #endregion

        #region Implement ISideExperienceDisplayer
        public override void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion)
        {
            // Only column 4 matters here, because that is where dancing wilds are spawned.
            var fourthReelWilds = symbolsList.FindAll(symbol => symbol.column == 4);
            Vector3 targetPosition = Vector3.zero;
            bool stopAndPush = false;
            WildExpandedSideExperienceSymbolData wildStop = null;
            // stopAndPush is set by any wild in the column whose original identifier is not a
            // dancing wild; wildStop keeps the last dancing wild found.
            for (int i = 0, len = fourthReelWilds.Count; i < len; ++i)
            {
                var symbol = fourthReelWilds[i];
                if (symbol.origItemIdentifier != "DANCING_WILD_A" && symbol.origItemIdentifier != "DANCING_WILD_B")
                    stopAndPush = true;
                else
                    wildStop = symbol;
            }

            // The nudge needs a dancing wild on the reel; without one the completion runs at once.
            if (stopAndPush && wildStop != null)
            {
                // Moves the wild 40 units along negative z before the tween moves it.
                wildStop.symbol.graphicsNode.transform.position += Vector3.back * 40;
                Vector3 stopPosition = m_Reels[4].transform.position;
                stopPosition.z = wildStop.symbol.graphicsNode.transform.position.z;
                // A positive length means the wild sits above reel 4's position and will move down
                // into place.
                float length = wildStop.symbol.graphicsNode.transform.position.y - stopPosition.y;

                // Play hit sound
                SoundManager.sharedManager().playEffect(m_NudgeSound[m_NudgeStreak], null);
                // The streak stops rising at the last clip. Example: with 3 clips, successive
                // nudges play clips 0, 1, 2, 2, …
                if (m_NudgeStreak < m_NudgeSound.Length - 1)
                    m_NudgeStreak++;

                bool bottomUp = (length > 0);
                GameObject particle = GameObject.Instantiate(m_NudgeParticle) as GameObject;
                particle.transform.parent = transform;
                Vector3 particleStart = m_Reels[4].getViewportBounds().center;
                particleStart.z = wildStop.symbol.graphicsNode.transform.position.z - 2.5f;
                particle.transform.position = particleStart;
                // The particle starts 240 units from the viewport centre, on the side the wild is
                // coming from, and is turned 180 degrees when that side is above.
                particle.transform.position += (bottomUp ? Vector3.up : Vector3.down) * 240f;
                particle.transform.eulerAngles = bottomUp ? Vector3.forward * 180f : Vector3.zero;

                // The wild moves at 120 units per second. Example: a gap of 240 units gives a 2
                // second tween.
                float duration = Mathf.Abs(length) * 1 / 120f;

                Go.to
                    (
                    wildStop.symbol.graphicsNode.transform,
                    duration,
                    new GoTweenConfig().
                        setEaseType(GoEaseType.SineInOut).
                        position(stopPosition).
                        onComplete( (t) =>
                        {
                            // Completion is reported first, then the particle is destroyed.
                            onCompletion();
                            GameObject.Destroy(particle.gameObject);
                        })
                    );
            }
            else
            {
                onCompletion();
            }
        }
        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
        {
            return;
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return;
        }

        /// <summary>
        /// Implementation of "ISieExperienceDisplayer".
        /// </summary>
        /// 

        public void DisplaySideExperience(IWin _win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // The hard cast throws InvalidCastException for any other win type. Only after-line
            // wins run the display; every other position ends at once with a zero amount.
            DancingWildSideExperienceWin win = (DancingWildSideExperienceWin)_win;
            if (win.position == SideExperienceWinPosition.AFTER_LINE_DISPLAY)
                StartCoroutine(displayRoutine(win, onWinEnd));
            else
                onWinEnd(0);
        }


        /// <summary>
        /// Displays the side experience flow.
        /// </summary>
        /// <param ct="win">Wilds that need to be converted.</param>
        /// <param ct="onWinEnd">Action to invoke on bonus end.</param>
        private IEnumerator displayRoutine(DancingWildSideExperienceWin win, Action<long> onWinEnd)
        {
            // The position is checked again, so the routine also ends cleanly when it is started
            // directly with a win for another position.
            if(win.position != SideExperienceWinPosition.AFTER_LINE_DISPLAY)
            {
                onWinEnd(0);
                yield break;
            }

            if (win.data != null)
            {
                for (int i = 0; i < win.data.activeDancingWildsIndexes.Count; i++)
                {
                    int location = win.data.activeDancingWildsIndexes[i];
                    // Only index 4 spawns a character; active indexes on other reels are skipped
                    // here.
                    if (location == 4)
                    {
                        GameObject dancingWildObject = win.data.isInFreeSpins ? Instantiate(m_DancingWildFreeSpinsPrefab) as GameObject : Instantiate(m_DancingWildPrefab) as GameObject;
                        // Hides the reel's own dancing-wild symbols so only the spawned character
                        // shows.
                        foreach (Symbol symbol in m_Reels[4].symbolList)
                            if (symbol.dimensions.itemIdentifier == "DANCING_WILD_A" || symbol.dimensions.itemIdentifier == "DANCING_WILD_B")
                                symbol.graphicsNode.gameObject.SetActive(false);
                        dancingWildObject.transform.parent = transform;
                        // Placed at reel 4's position, 50 units along negative z.
                        dancingWildObject.transform.position = m_Reels[location].transform.position + (Vector3.forward * -50);

                        DancingWild dancingWild = new DancingWild();
                        dancingWild.obj = dancingWildObject;
                        dancingWild.reelIndex = location;
                        dancingWild.isFreeSpin = win.data.isInFreeSpins;
                        m_ActiveDancingWilds.Add(dancingWild);
                        // The animation name follows the free-spin flag, and the clip plays once
                        // without looping.
                        dancingWildObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, dancingWild.isFreeSpin ? "freespin_action" : "action", false);
                        SoundManager.sharedManager().playEffect(m_DanceSound, null);
                        // Each spawned character holds the routine for 3 seconds before the next
                        // index is handled.
                        yield return new WaitForSeconds(3);
                    }

                }
            }

            // Waits one frame, then reports a zero win; the dancing wild adds no amount of its
            // own.
            yield return null;
            onWinEnd(0);
        }

        /// <summary>
        /// Displays the side experience flow on spin start.
        /// </summary>
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            // At spin start, characters that reached reel 0 are handed off; the others stay where
            // they are.
            removeFinished();
        }

        /// <summary>
        /// Displays the side experience flow on follow up spin.
        /// </summary>
        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            // Characters already on reel 0 are handed off before the others step, so none is moved
            // past reel 0. Example: a character spawned on reel 4 reaches reel 0 after four
            // follow-up spins and is handed off on the fifth.
            removeFinished();
            for (int i = 0, len = m_ActiveDancingWilds.Count; i < len; ++i)
            {
                m_ActiveDancingWilds[i].reelIndex--;
                // The tween moves the character 168 units left relative to where it stands, over 1
                // second. It plays "walk" when it starts and "action" when it ends.
                Go.to(m_ActiveDancingWilds[i].obj.transform, 1f, new GoTweenConfig().position(Vector3.left * 168, true)
                    .onBegin((t) =>
                    {
                        ((Transform)((GoTween)t).target).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "walk", false);
                    })
                    .onComplete((t) =>
                    {
                        ((Transform)((GoTween)t).target).GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "action", false);
                    }));
            }
        }

        private void removeFinished()
        {
            // Selects characters on reel 0 before removing them from tracking, so they can still
            // be handed to the reel below.
            var wilds = m_ActiveDancingWilds.FindAll(wild => wild.reelIndex == 0);
            m_ActiveDancingWilds.RemoveAll(wild => wild.reelIndex == 0);
            if (m_ActiveDancingWilds.Count == 0)
                m_NudgeStreak = 0;
            foreach (var wild in wilds)
            {
                // Handed to reel 0 and pushed 31 units along z; the object is no longer tracked
                // here but is not destroyed.
                m_Reels[0].addReelObject(wild.obj);
                wild.obj.transform.Translate(Vector3.forward * 31);
            }
        }

        /// <summary>
        ///  Displays the side experience flow on spin end.
        /// </summary>
        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        public void DisplayInitialState(CompositeResultSet compResultSet)
        {
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // True only for a side-experience win whose side type is DANCINGWILD_WIN.
            return (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && 
                (win as ISideExperienceWin).getSideWinType() == SIDE_WIN_TYPE.DANCINGWILD_WIN);
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
        #endregion

        #region Implement IBackgroundChanging

        public void ChangeBackground()
        {
            // Tweens the background and table to 60% grey over 1 second and shows the frame
            // particles.
            Go.to(m_BackgroundSprite, 1f, new GoTweenConfig().colorProp("color", new Color(0.6f, 0.6f, 0.6f, 1f)));
            Go.to(m_TableSprite, 1f, new GoTweenConfig().colorProp("color", new Color(0.6f, 0.6f, 0.6f, 1f)));
            m_FrameParticles.gameObject.SetActive(true);
        }

        public void RestoreBackground()
        {
            // Tweens both sprites back to white over 1 second and hides the frame particles.
            Go.to(m_BackgroundSprite, 1f, new GoTweenConfig().colorProp("color", Color.white));
            Go.to(m_TableSprite, 1f, new GoTweenConfig().colorProp("color", Color.white));
            m_FrameParticles.gameObject.SetActive(false);
        }
        #endregion

        #region Machine controls implementations
        /// <summary>
        /// Called on machine exit.
        /// </summary>
        public void OnMachineExit()
        {
        }

        /// <summary>
        /// Called on Bet Up press.
        /// </summary>
        public void onBetUpPressed()
        {
        }

        /// <summary>
        /// Called on bet down press.
        /// </summary>
        public void onBetDownPressed()
        {
        }

        /// <summary>
        /// Called on max bet press.
        /// </summary>
        public void onMaxBetPressed()
        {
        }

        /// <summary>
        /// Called on autoSpinButtonPressed
        /// </summary>
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {

        }

        /// <summary>
        /// A Delegating field for the machine to set the Action that would queue a new screen.
        /// </summary>
        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
        {
            // Always returns null, and the setter discards the value, so no screen is queued
            // through this displayer.
            get { return null; }
            set { }
        }
        public bool shouldDisableQuickSpin
        {
            // Quick spin is never disabled by this displayer.
            get { return false; }
        }

        public bool shouldDisableStopSpin
        {
            // Stop spin is never disabled by this displayer.
            get { return false; }
        }
        #endregion
    }
}
