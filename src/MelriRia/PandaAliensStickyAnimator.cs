/*
 * Turns marked symbols into sticky overlays. For each symbol flagged to become sticky, it spawns a
 * copy of the prefab wearing the symbol's current sprite, places it over the symbol and records
 * which reel it belongs to. The overlays stay in prefabReelDict across calls until a batch whose
 * first entry ends the experience. Then each overlay is handed to its reel and the map is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace MelriRia
{

    public class PandaAliensStickyAnimator : MonoBehaviour, IStickySymbolAnimator
    {
        public GameObject stickySymbolPrefab;
        /// <summary>
        /// Maps each spawned overlay to its reel. Entries build up over several spins until the
        /// experience ends.
        /// </summary>
        private Dictionary<GameObject, Reel> prefabReelDict;
        /// <summary>
        /// Grid cell the animation skips, with x as the column and y as the row.
        /// </summary>
        public Vector2 centerPosition;

        public AudioClip m_StickySoundEffect;

        void Awake()
        {
            prefabReelDict = new Dictionary<GameObject, Reel>();
        }

        public void OnSpinEnd()
        {

        }

        public void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData,
            Action onCompletion)
        {
            StartCoroutine(RunStickySymbolsAnimationCoroutine(symbolsSideExperienceData, onCompletion));
        }

        public IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win)
        {
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator RunStickySymbolsAnimationCoroutine(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, 
            Action onCompletion)
        {
            foreach (StickySymbolsSideExperienceSymbolData symbolData in symbolsSideExperienceData)
            {
                if (symbolData.shouldBecomeSticky)
                {
                    // With centerPosition (2, 1), a sticky symbol at column 2, row 1 gets no
                    // overlay.
                    if (symbolData.row == centerPosition.y && symbolData.column == centerPosition.x)
                    {
                        continue;
                    }                   
                    
                    SoundManager.sharedManager().playEffect(m_StickySoundEffect);                    
                    GameObject stickyObject = instantiateStickyPrefab(symbolData.symbol.graphicsNode.CurrentSprite.name);
                    // The overlay is offset 4.5 along z from the symbol. The 0.1 s wait after each
                    // one spawns the overlays one at a time.
                    stickyObject.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4.5f);
                    prefabReelDict.Add(stickyObject, symbolData.reelObject);                    
                    yield return new WaitForSeconds(0.1f);
                }
            }
            // Only the first entry's end flag is read, so the list must not be empty.
            if (symbolsSideExperienceData[0].shouldEndExperience)
            {
                foreach (var prefab in prefabReelDict.Keys)
                {
                    prefabReelDict[prefab].addReelObject(prefab);
                }
                prefabReelDict.Clear();
            }
            onCompletion();
        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            
        }

        public void setReelSystemForAnimation(ReelSystem reelsystem)
        {
            
        }

        private GameObject instantiateStickyPrefab(string spriteName)
        {
            GameObject obj = Instantiate(stickySymbolPrefab);
            // The sprite is set by name on the first tk2dSprite found in the prefab or its
            // children.
            obj.GetComponentInChildren<tk2dSprite>().SetSprite(spriteName);
            return obj;
        }
    }
}
