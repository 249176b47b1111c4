/*
 * Plays a four-stage fairy sequence that turns the given reel symbols into wilds. First the screen
 * darkens, then the fairy flies in, then it visits each symbol in random order and converts it,
 * and finally it flies out while the overlay fades. RunGenieAnimation chains the stage coroutines
 * through completion callbacks, so each stage starts only after the previous one calls back. Awake
 * caches the animator and screen center, and SetupGenie supplies the settings used for the wild
 * sprite names, so both must run first. Symbol depths are moved in front of the overlay at the
 * start and restored at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using match3.framework;
using UnityEngine;

namespace MelriRia
{
    public class FairyAnimationController : MonoBehaviour, IGenieAnimationController
    {
        private MachineSettings m_MachineSettings;

        public GameObject m_FairyGameObject;
        public ParticleSystem m_FairyParticles;
        public SpriteRenderer m_DarkenLayer;
        public AudioClip m_FairyBackgroundSound;
        public AudioClip m_FairyTurnIntoWildSound;
        /// <summary>
        /// Depth of the first symbol in the full list, saved before any move; at the end every
        /// symbol gets this one value back.
        /// </summary>
        private float m_OriginalSymbolZorder;
        private List<Symbol> m_allSymbolsList;
        private Animator m_FairyAnimator;
        /// <summary>
        /// The camera's x and y with the fairy's own z, captured in Awake. The fly-in start, hover
        /// point and fly-out target are all offsets from it.
        /// </summary>
        private Vector3 m_screenCenter;

        public void SetupGenie(MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
            m_DarkenLayer.gameObject.SetActive(false);
        }

        public void RunGenieAnimation(List<Symbol> symbolsList, List<Symbol> allSymbolsList, Action onCompletion)
        {
            m_allSymbolsList = allSymbolsList;
            // allSymbolsList must be non-empty, because element 0 is read here before any stage
            // starts.
            m_OriginalSymbolZorder = m_allSymbolsList[0].sprite.transform.position.z;
            StartCoroutine(FadeInScreenAnimationCoroutine(() =>
            {
                StartCoroutine(GenieAnimationCoroutine(() =>
                {
                    StartCoroutine(ChangeSymbolsAnimationCoroutine(symbolsList, () =>
                    {
                        StartCoroutine(GenieFadeOutAnimationCoroutine(onCompletion));
                    }));
                }));
            }));
        }

        IEnumerator FadeInScreenAnimationCoroutine(Action onCompletion)
        {
            // Every symbol gets a z 0.001 below the overlay's z, so the symbols are drawn in front
            // of the darkened screen.
            positionAllSymbolsInZOrder(m_DarkenLayer.transform.position.z - 0.001f);
            m_DarkenLayer.gameObject.SetActive(true);
            // Keeps the overlay's RGB but sets alpha to zero, so the following fade starts from
            // fully transparent.
            m_DarkenLayer.color = new Color(m_DarkenLayer.color.r, m_DarkenLayer.color.g, m_DarkenLayer.color.b, 0.0f);
            Go.addTween(m_DarkenLayer.Fade(1.0f, 0.5f));

            SoundManager.sharedManager().crossInBackgroundMusic(m_FairyBackgroundSound);

            // A fixed 2 s hold covers the fade and the music crossfade before the fairy appears.
            yield return new WaitForSeconds(2.0f);
            onCompletion();
        }

        IEnumerator GenieAnimationCoroutine(Action onCompletion)
        {
            m_FairyGameObject.SetActive(true);
            // Starts 1000 units to the right of center and moves to center over 3 s. The 5 s wait
            // adds a 2 s hover after arrival.
            m_FairyGameObject.transform.position = m_screenCenter + new Vector3(1000f, 0, 0);
            m_FairyGameObject.transform.positionTo(3f, m_screenCenter);
            yield return new WaitForSeconds(5.0f);
            onCompletion();
        }

        IEnumerator ChangeSymbolsAnimationCoroutine(List<Symbol> symbolsList, Action onCompletion)
        {
            // Wild sprite names are looked up once and reused for every conversion in the loop.
            List<string> wildSymbolSpriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
            // Picks a random remaining symbol and removes it, so each symbol is visited once. This
            // empties the caller's list. If the list is empty, completion runs at once.
            while (symbolsList.Count > 0)
            {
                Symbol symbol = symbolsList[UnityEngine.Random.Range(0, symbolsList.Count)];
                symbolsList.Remove(symbol);
                GoTweenChain chain = GenieTweenChainToSymbol(symbol, wildSymbolSpriteNames);
                // Runs when the flight and its trailing 0.8 s delay finish, switching the fairy
                // into its pointing state.
                chain.setOnCompleteHandler((t) =>
                {
                    m_FairyAnimator.SetBool("Point", true);
                });
                chain.play();
                // chain.duration is 1.8 s of flight plus 0.8 s of delay. Adding 0.8 gives 3.4 s,
                // so the pointing pose lasts about 0.8 s before the symbol changes.
                yield return new WaitForSeconds(chain.duration + 0.8f);
                SoundManager.sharedManager().playEffect(m_FairyTurnIntoWildSound, null);
                m_FairyParticles.gameObject.SetActive(true);
                // Particles sit 3 units lower in z than the fairy, at its current spot over the
                // symbol.
                m_FairyParticles.transform.position = m_FairyGameObject.transform.position - new Vector3(0, 0, 3.0f);
                m_FairyParticles.Play();

                // The symbol becomes a wild while the particles play. Point is then cleared so the
                // next flight starts unposed. Each symbol takes about 5.4 s in total.
                symbol.setSymbol((int)OddsData.SYMBOLS.WILD, wildSymbolSpriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
                m_FairyAnimator.SetBool("Point", false);
                yield return new WaitForSeconds(2.0f);
                m_FairyParticles.Stop();
                m_FairyParticles.gameObject.SetActive(false);
            }
            onCompletion();
        }

        IEnumerator GenieFadeOutAnimationCoroutine(Action onCompletion)
        {
            // Brings the fairy back to center over 1 s. The 3 s wait leaves a pause before the
            // exit.
            Go.addTween(m_FairyGameObject.transform.positionTo(1f, m_screenCenter));
            yield return new WaitForSeconds(3.0f);
            GoTweenChain tweenChain = new GoTweenChain();
            // The chain runs its steps in order: a 3 s flight to 1000 units left of center, then a
            // 0.5 s overlay fade. The 3.5 s total is shorter than the 5 s wait, so cleanup has run
            // before onCompletion.
            tweenChain.append(m_FairyGameObject.transform.positionTo(3f, m_screenCenter - new Vector3(1000f, 0, 0)));
            tweenChain.append(m_DarkenLayer.Fade(0.5f, 0.0f));
            tweenChain.setOnCompleteHandler((t) =>
            {
                // Restores the saved depth and hides the overlay and fairy, leaving the scene as
                // SetupGenie and Awake set it up.
                positionAllSymbolsInZOrder(m_OriginalSymbolZorder);
                m_DarkenLayer.gameObject.SetActive(false);
                m_FairyGameObject.SetActive(false);
            });
            tweenChain.play();
            yield return new WaitForSeconds(5.0f);
            SoundManager.sharedManager().crossInSpinSound();
            onCompletion();
        }

        GoTweenChain GenieTweenChainToSymbol(Symbol symbol, List<string> wildSymbolSpriteNames)
        {
            GoTweenChain chain = new GoTweenChain();
            // Keeps the fairy's own z, so only x and y follow the symbol.
            Vector3 genieTargetPosition = new Vector3(symbol.sprite.gameObject.transform.position.x, symbol.sprite.gameObject.transform.position.y,
                m_FairyGameObject.transform.position.z);
            GoTween tween = m_FairyGameObject.transform.positionTo(1.8f, genieTargetPosition);
            chain.append(tween);

            chain.appendDelay(0.8f);
            return chain;
        }

        /// <summary>
        /// Changes only z; x and y of every symbol stay as they are.
        /// </summary>
        void positionAllSymbolsInZOrder(float zPosition)
        {
            foreach (var symbol in m_allSymbolsList)
            {
                symbol.sprite.gameObject.transform.position = new Vector3(symbol.sprite.gameObject.transform.position.x,
                    symbol.sprite.gameObject.transform.position.y, zPosition);
            }
        }

        void Awake()
        {
            m_FairyParticles.Stop();
            m_FairyParticles.gameObject.SetActive(false);
            // Looked up before the fairy is deactivated on the next line, because
            // GetComponentInChildren skips inactive objects by default.
            m_FairyAnimator = m_FairyGameObject.GetComponentInChildren<Animator>();
            m_FairyGameObject.SetActive(false);
            // Requires tk2dCamera.Instance to exist by the time Awake runs.
            m_screenCenter = new Vector3(tk2dCamera.Instance.transform.position.x, tk2dCamera.Instance.transform.position.y, m_FairyGameObject.transform.position.z);
        }
    }
}
