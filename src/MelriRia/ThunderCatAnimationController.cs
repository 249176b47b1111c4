/*
 * Plays the thunder-cat reveal as a single coroutine in three timed stages. First it grays out
 * blacked-out symbols whose new item identifier differs from their current one, then waits 0.7 s.
 * Next it swaps each expanded symbol to its new identifier, attaching a generated animated graphic
 * and playing a sound, with 0.2 s between symbols. After a final 0.7 s it invokes the completion
 * callback. Setup must run before runAnimation, because the expand stage reads sprite definitions,
 * height configuration and machine tag from the stored settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ThunderCatAnimationController : MonoBehaviour
    {
        private MachineSettings m_MachineSettings;

        /// <summary>
        /// Played once for each expanded symbol.
        /// </summary>
        [SerializeField]
        private AudioClip m_ExpandSonund;

        public void Setup(MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
        }

        /// <summary>
        /// Returns at once; onCompletion fires only after the coroutine's last wait. StartCoroutine
        /// needs this component's GameObject to be active.
        /// </summary>
        public void runAnimation(List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList, List<ThunderCatSideExperienceSymbolData> symbolsToExpandList, Action onCompletion)
        {
            StartCoroutine(runAnimationCoroutine(symbolsToBlackOutList, symbolsToExpandList, onCompletion));
        }

        private IEnumerator runAnimationCoroutine(List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList, List<ThunderCatSideExperienceSymbolData> symbolsToExpandList, Action onCompletion)
        {
            foreach (ThunderCatSideExperienceSymbolData symbolData in symbolsToBlackOutList)
            {
                // Symbols whose item identifier will not change are left untouched: they are not
                // grayed, and their shouldAnimate flag is kept.
                if (symbolData.NewItemIdentifier != symbolData.Symbol.dimensions.itemIdentifier)
                {
                    symbolData.Symbol.GrayOutSprite();

                    // Shows the static graphics node and hides the animation object so the grayed
                    // sprite is what stays visible.
                    if (symbolData.Symbol.animatedSymbol != null)
                    {
                        symbolData.Symbol.graphicsNode.gameObject.SetActive(true);
                        symbolData.Symbol.animatedSymbol.AnimationGameObject.SetActive(false);
                    }

                    symbolData.Symbol.shouldAnimate = false;
                }
            }

            // Total duration is 0.7 + 0.2 per expanded symbol + 0.7; for example, two expanded
            // symbols give 0.7 + 0.4 + 0.7 = 1.8 s.
            yield return new WaitForSeconds(0.7f);

            foreach (var symbolData in symbolsToExpandList)
            {
                List<string> spriteList = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolData.NewSymbolIdentifier);
                symbolData.Symbol.setSymbol(symbolData.NewSymbolIdentifier, spriteList, m_MachineSettings.HEIGHT_CONFIGURATION);

                // A new GameObject is made for each expanded symbol. It is attached to the reel
                // only when the factory returns an animated symbol.
                GameObject generatedSymbol = new GameObject("GeneratedSymbolGraphic");
                IAnimatedSymbol animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(generatedSymbol, symbolData.Symbol.dimensions, m_MachineSettings);
                if (animatedSymbol != null)
                {
                    // Positioned at the sprite with z reduced by 0.1, so it sits just off the
                    // sprite's plane.
                    generatedSymbol.transform.position = symbolData.Symbol.sprite.transform.position - new Vector3(0,0,0.1f);
                    symbolData.Reel.addReelObject(generatedSymbol);
                    animatedSymbol.setResourceRequestString(m_MachineSettings.MACHINE_TAG);
                    symbolData.Symbol.setAnimatedSymbol(animatedSymbol);
                    symbolData.Symbol.animatedSymbol.AnimationGameObject = generatedSymbol;
                }

                // Overrides the false set in the blackout stage for symbols that appear in both
                // lists. The new symbol animates only if its sprite definition has an animation.
                symbolData.Symbol.shouldAnimate = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation((OddsData.SYMBOLS)symbolData.NewSymbolIdentifier);
                SoundManager.sharedManager().playEffectAndBlockForInterval(m_ExpandSonund, "ThunderCatAnimationController", 0.8f);
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(0.7f);
            onCompletion();
        }
   }
}
