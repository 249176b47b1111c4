/*
 * Plays the scatter-to-sticky-wild visuals. For a side-experience win of that kind, it spawns a
 * wild prefab over every symbol flagged to turn wild and keeps each spawned object paired with its
 * reel. When the win's result data marks the last free spin, it hands all kept objects to their
 * reels and forgets them. The finishing callback gets zero, after a one-second delay when this
 * call spawned a wild and at once otherwise. Most remaining interface members are empty or return
 * fixed values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ScatterToStickyWildSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue
        {
            get;
            set;
        }

        public bool shouldDisableQuickSpin { get { return false; } }

        public bool shouldDisableStopSpin { get { return false; } }

        MachineSettings machineSettings;

        public GameObject wildPrefab;

        /// <summary>
        /// Wilds spawned across calls wait here, keyed by the spawned object, until a
        /// last-free-spin win hands them to their reels. A wild spawned on that same last spin is
        /// handed over too, because the transfer runs after the spawning loop.
        /// </summary>
        Dictionary<GameObject, Reel> wildToReelDict = new Dictionary<GameObject, Reel>();

        /// <summary>
        /// Finds an existing displayer component under the parent rather than adding one, so the
        /// parent hierarchy must already contain it before this is called.
        /// </summary>
        public static ISideExperienceDisplayer Create(MachineSettings machineSettings, GameObject parent)
        {
            ScatterToStickyWildSideExperienceDisplayer side = parent.GetComponentInChildren <ScatterToStickyWildSideExperienceDisplayer > ();
            side.Construct(machineSettings, parent);
            return side;
        }

        private void Construct(MachineSettings machineSettings, GameObject parent)
        {
            this.machineSettings = machineSettings;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
        {
            bool hasAddedWild = false;
            // A null win, or any win that is not a scatter-to-sticky-wild side experience, spawns
            // nothing and reaches the immediate zero callback below.
            if (win != null && win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideWin = (ISideExperienceWin)win;
                if (sideWin.getSideWinType() == SIDE_WIN_TYPE.SCATTER_TO_STICKY_WILD)
                {
                    ScatterToStickyWildSideExperienceWin scatterWin = win as ScatterToStickyWildSideExperienceWin;
                    List<ScatterToStickyWildSideExperienceSymbolData> data = scatterWin.getSymbolsSideExperienceData();

                    foreach(ScatterToStickyWildSideExperienceSymbolData symbolData in data)
                    {
                        if(symbolData.shouldTurnWild)
                        {
                            GameObject wild = Instantiate(wildPrefab);
                            // Places the wild at the symbol's position with a tiny z offset, so
                            // the two objects do not sit at exactly the same depth.
                            wild.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, -0.001f);
                            wild.GetComponentInChildren<tk2dSpriteAnimator>().Play();
                            wild.GetComponentInChildren<ParticleSystem>().Play();
                            wildToReelDict.Add(wild, symbolData.reelObject);
                            hasAddedWild = true;
                        }
                    }

                    // When the result data is null or not the last free spin, the kept wilds stay
                    // pending for a later call.
                    if(scatterWin.getResultData() != null && scatterWin.getResultData().isLastFreeSpin)
                    {
                        foreach(KeyValuePair<GameObject, Reel> reelWild in wildToReelDict)
                        {
                            // Each kept wild goes to the reel it was recorded with. Clearing the
                            // dictionary afterwards stops a later last-spin win from handing the
                            // same objects over again.
                            reelWild.Value.addReelObject(reelWild.Key);
                        }
                        wildToReelDict.Clear();
                    }
                }
            }

            // The callback always receives zero because this experience adds no win amount. When
            // wilds were spawned, the one-second wait gives their animations that long before the
            // caller learns the win ended.
            if (hasAddedWild)
            {
                StartCoroutine(delayRoutine(onWinEnd));
            }
            else
            {
                onWinEnd(0);
            }
        }

        IEnumerator delayRoutine(System.Action<long> onWinEnd)
        {
            yield return new WaitForSeconds(1f);
            onWinEnd(0);
        }

        #region unimplemented methods

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
        {
            
        }

        public void SetOnDisplayWinGain(System.Action<long> onWinGain)
        {
            
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
            
        }

        public void DisplayInitialState(CompositeResultSet compResultSet)
        {
            
        }

        /// <summary>
        /// Returns true for any win, including null, so DisplaySideExperience itself does all the
        /// filtering by win type.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            return true;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit()
        {
            
        }

        public void onBetUpPressed()
        {
            
        }

        public void onBetDownPressed()
        {
            
        }

        public void onMaxBetPressed()
        {
            
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
            
        }
        #endregion
    }
}
