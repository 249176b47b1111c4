/*
 * Plays the nudge animation for locked tall symbols. Lock entries are grouped by zero-based reel
 * index, and each reel gets a direction: 1, -1 or 0. A fake reel is then built holding copies of
 * that reel's symbol graphics while the originals are hidden. Each fake reel is tweened by
 * numOfAddedSymbols × direction × symbol spacing, and after a fixed delay the completion callback
 * runs. Both dictionaries are created in Awake and cleared at the start of each playAnimation, so
 * only the latest call's reels are tracked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class TallSymbolLockNudgeAnimationController : MonoBehaviour, ITallSymbolLockAnimationController
    {
        /// <summary>
        /// Length of each fake-reel tween in seconds, also used as the interval the nudge sound
        /// blocks for.
        /// </summary>
        public float REEL_POSITION_TWEEN_DURAION = .7f;
        /// <summary>
        /// The wait before onComplete counts from when the tweens start, not from when they end.
        /// </summary>
        public float DELAY_AFTER_REEL_POSITION_ANIMATION = 1f;
        public AudioClip nudgingSound;
        /// <summary>
        /// Keyed by reelNumber - 1, so the first reel is index 0.
        /// </summary>
        Dictionary<int, List<TallSymbolLockSideExperienceSymbolData>> reelsDict;
        Dictionary<int, NudgingWildsFakeReel> fakeReelsDict;
        private string m_machineTag;
        
        /// <summary>
        /// Per-reel record of the fake reel object, the reel it belongs to, the move direction, how
        /// many symbol heights to move, and the hidden original symbols.
        /// </summary>
        private class NudgingWildsFakeReel
        {
            public GameObject fakeReel;
            public Reel originalReel;
            public int direction;
            public int numOfAddedSymbols;
            public List<Symbol> visibleSymbolList;
            public List<Symbol> originalSymbolsList;
            public float yDistanceBetweenSymbols;
            

            public NudgingWildsFakeReel(GameObject fakeReel, int directrion, int numOfAddedSymbols , float yDistanceBetweenSymbols, Reel reel)
            {
                originalSymbolsList = new List<Symbol>();
                visibleSymbolList = new List<Symbol>();
                this.direction = directrion;
                this.fakeReel = fakeReel;
                this.numOfAddedSymbols = numOfAddedSymbols;
                this.yDistanceBetweenSymbols = yDistanceBetweenSymbols;
                this.originalReel = reel;
            }

        }
                

        public void playAnimation(List<TallSymbolLockSideExperienceSymbolData> symbolsList, Action onComplete, string machineTag )
        {
            this.m_machineTag = machineTag;
            // Clearing first means reels from an earlier spin are neither re-tweened nor rejected
            // as duplicate keys by fakeReelsDict.Add.
            reelsDict.Clear();
            fakeReelsDict.Clear();
            
            breakSymbolsIntoReels(symbolsList);
            foreach (int reelNum in reelsDict.Keys)
            {
                List<TallSymbolLockSideExperienceSymbolData> currReelList = reelsDict[reelNum];                
                bool didCreateFakeReel = false;

                // Compares entries in mirrored pairs from both ends. A pair decides the direction
                // if its identifiers differ or the front one is not 10: a front other than 10
                // gives 1, otherwise -1. Examples: [5,10,10] gives 1, [10,10,5] gives -1, and
                // [10,10,10] gives no decision. A single entry skips the loop because Count/2 is
                // 0.
                for (var i = 0; i < (currReelList.Count / 2); i++)
                {

                    if (currReelList[i].origSymbolIdentifier != currReelList[currReelList.Count - i - 1].origSymbolIdentifier
                            || currReelList[i].origSymbolIdentifier != 10)
                    {
                        if(currReelList[i].origSymbolIdentifier != 10)
                        {
                            buildFakeReel(currReelList, 1);
                            didCreateFakeReel = true;
                        }
                        else
                        {
                            buildFakeReel(currReelList, -1);
                            didCreateFakeReel = true;
                        }
                        
                        break;
                    }

                }

                // No pair decided a direction, so the reel still gets a fake reel but with
                // direction 0, which does not move.
                if (!didCreateFakeReel)
                {
                    buildFakeReel(currReelList, 0);
                }
            }

            StartCoroutine(reelPostionAnimation(()=> {
                onComplete();
            }));

        }


        void breakSymbolsIntoReels(List<TallSymbolLockSideExperienceSymbolData> symbolsList)
        {
            foreach(var symbol in symbolsList)
            {
                // Entries keep the order of symbolsList within each reel, and the mirrored
                // comparison and counting above depend on that order.
                if (reelsDict.ContainsKey(symbol.reel.reelNumber - 1))
                {
                    reelsDict[symbol.reel.reelNumber - 1].Add(symbol);
                }
                else
                {
                    List<TallSymbolLockSideExperienceSymbolData> symbolsList1 = new List<TallSymbolLockSideExperienceSymbolData>();
                    symbolsList1.Add(symbol);
                    reelsDict.Add(symbol.reel.reelNumber - 1, symbolsList1);
                }
            }
            
        }

        /// <summary>
        /// The dictionaries are created here, before playAnimation clears and fills them.
        /// </summary>
        void Awake()
        {
            reelsDict = new Dictionary<int, List<TallSymbolLockSideExperienceSymbolData>>();
            fakeReelsDict = new Dictionary<int, NudgingWildsFakeReel>();
        }


        void buildFakeReel(List<TallSymbolLockSideExperienceSymbolData> symbolList, int direction)
        {
            // Stays 0 when direction is 0 or no entry differs from 10, which leaves the tween
            // target equal to the current position.
            int numOfAddedSymbols = 0;
            Vector3 posAfterExpansion = Vector3.zero;
            if (direction == 1)
            {
                posAfterExpansion = symbolList[symbolList.Count - 1].symbol.gameObject.transform.position;
                // Scans from the end for the last entry whose identifier is not 10. Example:
                // [5,10,10] stops at index 0, giving 1 added symbol.
                for (int i = symbolList.Count - 1; i >= 0; i--)
                {
                    if (symbolList[i].origSymbolIdentifier != 10)
                    {
                        numOfAddedSymbols = i + 1;
                        break;
                    }
                }
            }
            else if (direction == -1)
            {
                posAfterExpansion = symbolList[0].symbol.gameObject.transform.position;
                // Scans from the start for the first entry whose identifier is not 10. Example:
                // [10,10,5] stops at index 2, giving 3 - 2 = 1 added symbol.
                for (int i = 0; i < symbolList.Count; i++)
                {
                    if (symbolList[i].origSymbolIdentifier != 10)
                    {
                        numOfAddedSymbols = symbolList.Count - i;
                        break;
                    }
                }
            }
            Reel reel = symbolList[0].reel;
            GameObject fakeReelObj = new GameObject("FakeReel");
            // The reel's symbol spacing becomes the unit of movement in the tween.
            float yDiffBetweenSymbols = reel.yDistanceBetweenSymbols;

            // The fake reel is handed to the reel, which holds the copies that get moved instead
            // of the real symbols.
            reel.addReelObject(fakeReelObj);
            NudgingWildsFakeReel fakeReelObj1 = new NudgingWildsFakeReel(fakeReelObj, direction, numOfAddedSymbols, yDiffBetweenSymbols, reel);
            for (int i = 0; i < symbolList.Count; i++)
            {
                TallSymbolLockSideExperienceSymbolData data = symbolList[i];
								// The animated overlay is hidden as well, so only the copied
								// graphics show during the nudge.
								if (data.symbol.animatedSymbol != null && data.symbol.animatedSymbol.AnimationGameObject != null)
								{
									data.symbol.animatedSymbol.AnimationGameObject.SetActive(false);
								}

                GameObject symbolCopy = Instantiate(data.symbol.graphicsNode.gameObject);
                data.symbol.gameObject.SetActive(false);
                data.symbol.graphicsNode.gameObject.SetActive(false);
                // The copy is placed 0.001 lower on z than the original graphics. SetParent with
                // false keeps its local values, so this world position becomes its offset inside
                // the fake reel.
                symbolCopy.transform.position = data.symbol.graphicsNode.transform.position - new Vector3(0f, 0f, .001f);
                symbolCopy.transform.SetParent(fakeReelObj.transform, false);
                
                // The hidden originals are kept on the record alongside the fake reel.
                fakeReelObj1.originalSymbolsList.Add(data.symbol);
                
            }
            // At most one fake reel per reel index per pass, because each key in reelsDict is
            // visited once after the clear.
            fakeReelsDict.Add(symbolList[0].reel.reelNumber - 1, fakeReelObj1);
        }
        
        IEnumerator reelPostionAnimation(Action onComplete)
        {

            foreach(int reelNum in fakeReelsDict.Keys)
            {                
                NudgingWildsFakeReel fakeReel = fakeReelsDict[reelNum];
                Vector3 currPosition = fakeReel.fakeReel.transform.position;
                // Example: numOfAddedSymbols 1, direction -1, spacing 1.5 gives a target 1.5 units
                // lower on y. Direction 0 gives the current position.
                Vector3 newPosition = currPosition + (new Vector3(0f,fakeReel.numOfAddedSymbols * fakeReel.direction * fakeReel.yDistanceBetweenSymbols, 0f));

                // Only reels that actually move play the nudge sound.
                if (fakeReel.direction != 0 && nudgingSound != null)
                {
                    SoundManager.sharedManager().playEffectAndBlockForInterval(nudgingSound, m_machineTag, REEL_POSITION_TWEEN_DURAION);
                }

                // Tweens are started without waiting, so every fake reel moves at the same time.
                Go.addTween(fakeReel.fakeReel.transform.positionTo(REEL_POSITION_TWEEN_DURAION, newPosition, false));
            }

            yield return new WaitForSeconds(DELAY_AFTER_REEL_POSITION_ANIMATION);

            onComplete();
        }
    }

}
