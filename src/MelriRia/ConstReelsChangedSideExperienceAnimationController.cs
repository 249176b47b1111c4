/*
 * Plays the transition for symbols changed by the constant-reels experience. Awake builds a lookup
 * from item name to animation prefab. RunWildAnimation starts a coroutine that sets each changed
 * symbol to the WILD sprites, hides it and places an animation over it. Each animation's
 * completion re-shows the hidden symbols and destroys the spawned animations. SetMachineSettings
 * must be called before RunWildAnimation, because the coroutine reads sprite and height settings
 * from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{

    public class ConstReelsChangedSideExperienceAnimationController : MonoBehaviour, IConstReelsChangedSideExperienceAnimationController
    {

        #region PublicMembers
        public GameObject[] animationPrefabs;
        public string[] itemNamesForAnimations;
        public AudioClip m_transitionSound;
        #endregion
        #region PrivateMembers
        /// <summary>
        /// Fixed wait before onCompletion runs; it does not depend on how long the spawned clips
        /// last.
        /// </summary>
        private float ANIMATION_DURATION = 2.0f;
        private List<GameObject> m_WildSymbolsToDestroyList;
        private List<Symbol> m_WildSymbolsToRecreate;
        /// <summary>
        /// Pairs item names with animation prefabs by index; filled in Awake.
        /// </summary>
        private Dictionary<int, GameObject> m_WildAnimationDict;
        private Dictionary<string, GameObject> animationsDict;
        private AudioSource loopedSound;
        private MachineSettings _machineSettings;
        #endregion

        #region UnityMethods

        private void Awake()
        {
            m_WildSymbolsToDestroyList = new List<GameObject>();
            m_WildSymbolsToRecreate = new List<Symbol>();
            m_WildAnimationDict = new Dictionary<int, GameObject>();
            animationsDict = new Dictionary<string, GameObject>();
            // Pairs names and prefabs by position, so animationPrefabs needs at least as many
            // entries as itemNamesForAnimations. Dictionary.Add throws on a duplicate name.
            for (int i = 0; i < itemNamesForAnimations.Length; i++)
            {
                animationsDict.Add(itemNamesForAnimations[i], animationPrefabs[i]);
            }
        }

        #endregion
        #region ConstAndDestr
        #endregion

        #region PublicMethods
        /// <summary>
        /// Runs the transition animation for the symbols changed by the constant reels side experience.
        /// </summary>
        /// <param name="symbolsList">List of ConstReelsChangedDuringFreeSpinsSymbolData collected by ConstReelsChangedDuringFreeSpinsSideExperienceDirector from the results</param>
        /// <param name="onCompletion">Action called once the animation is completed</param>
        public void RunWildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsList, System.Action onCompletion)
        {

            StartCoroutine(transformTowildAnimation(symbolsList, onCompletion));
        }
        #endregion
        #region PrivateMethods
        private IEnumerator transformTowildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsList, System.Action onCompletion)
        {
            foreach (ConstReelsChangedDuringFreeSpinsSymbolData data in symbolsList)
            {
                // Sprites are looked up for the WILD symbol, so the symbol shows WILD graphics
                // once it is made visible again.
                List<string> symbolSprites = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
                data.symbol.setSymbol(10, symbolSprites, _machineSettings.HEIGHT_CONFIGURATION);
                data.symbol.gameObject.SetActive(false);
                m_WildSymbolsToRecreate.Add(data.symbol);
                // The prefab is chosen by the symbol's item identifier; an identifier with no
                // entry in the lookup throws KeyNotFoundException.
                GameObject animation = Instantiate(animationsDict[data.resultSymbolData.itemIdentifier]);
                // Plays the transition sound for each symbol while blocking repeats under this key
                // for a 0.3 second interval.
                SoundManager.sharedManager().playEffectAndBlockForInterval(m_transitionSound, "ConstReelsChangedSideExperienceAnimationController", 0.3f);
                if (animation == null)
                {
                    LogManager.sharedManager.LogError("Couldn't find animation to instantiate");
                    break;
                }
                // When any one clip finishes, every listed symbol is shown again and every spawned
                // animation is destroyed, not just the one that finished.
                animation.GetComponent<tk2dSpriteAnimator>().AnimationCompleted += (spriteAnimator, clip) =>
                {
                    resetAnimations();
                    destroyWildSymbols();
                };
                animation.transform.parent = data.symbol.transform.parent;
                // Placed over the hidden symbol, under the same parent and 4 units further along
                // z.
                animation.transform.position = data.symbol.transform.position + new Vector3(0, 0, 4);
                data.symbol.gameObject.SetActive(false);
                m_WildSymbolsToRecreate.Add(data.symbol);
                m_WildSymbolsToDestroyList.Add(animation);
            }

            // onCompletion fires after this fixed delay, whether or not the clips have finished.
            yield return new WaitForSeconds(ANIMATION_DURATION);

            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }

        /// <summary>
        /// Destroys every animation object in the list; the list itself is not cleared here.
        /// </summary>
        public void destroyWildSymbols()
        {
            foreach (GameObject go in m_WildSymbolsToDestroyList)
            {
                Destroy(go);
            }
        }

        /// <summary>
        /// Reactivates the hidden symbols, stops the looped sound if one is set, then clears the
        /// list of symbols to show.
        /// </summary>
        public void resetAnimations()
        {
            foreach (Symbol symbol in m_WildSymbolsToRecreate)
            {
                symbol.gameObject.SetActive(true);


            }
            if (loopedSound != null)
            {
                SoundManager.sharedManager().StopEffectLooped(loopedSound);
                loopedSound = null;
            }
            m_WildSymbolsToRecreate.Clear();
        }

        #endregion
    }

}
