/*
 * Drives the sounds and visuals of a respin side experience. It covers the opening sequence that
 * shows the respin count, the spins-left and last-spin popups, and the ending triggered from the
 * sticky-symbol experience. SetMachineSettings and setReelSystemForFrame must be called before
 * runFirstRunOfExperience. That opening reads reels 0 and 2 and creates the runner, popup and
 * phoenix that later methods reuse and destroy. Most entry points finish by passing their callback
 * to RunRespinAnimation. The sticky ending instead stores the callback and calls it from a delayed
 * inner coroutine, after its own coroutine has already returned.
 */
using System;
using Match3Core.Common.Framework;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using match3.framework;
using UnityEngine;

namespace MelriRia
{
    public class FieryPhoenixRespinAnimationController : MonoBehaviour, IRespinAnimator {

        /// <summary>
        /// Name of the machine child whose transform is shaken during the opening sequence.
        /// </summary>
        private const string BACKGROUND_NAME = "Background";
        /// <summary>
        /// Sprite set on every symbol of the first reel during the sticky ending, after which they
        /// fade back in.
        /// </summary>
        private const string SPRITE_TO_TURN_TO = "item_01";

        public GameObject startingRespinAnimationPrefab;
        public GameObject respinPopUpPrefab;
        public bool shouldChangeStickyToNewSymbol;
        public GameObject symbolToChangeToOnFinish;
        public string nameOfStickyTransitionAnimation;
        public AudioClip transitionSoundEffect;
        public AudioClip respinBackgroundMusic;
        public AudioClip phoenixStartSequenceSound;
        public AudioClip numberSequenceSound;
        public AudioClip winSound;

        private GameObject backgroundReference;
        public GameObject PhoenixObject;
        /// <summary>
        /// Both chains loop without end from the opening sequence until the sticky ending destroys
        /// them.
        /// </summary>
        private GoTweenChain phoenixScaleChain;
        private GoTweenChain phoenixPosChain;
        private GameObject phoenix;
        private GameObject respinPopup;

        private FieryPhoenixLeftColumnAnimationScript animationRunner;
        private GameObject respinAnimationObject;
        private tk2dSpriteAnimationClip originalStickyClip;
        private MachineSettings m_machineSettings;

        private ReelSystem reelSystem;
        /// <summary>
        /// Stored by the sticky ending and invoked 2 s after that coroutine returns, from
        /// runLastAnimationInnerCoroutine.
        /// </summary>
        public Action onStickyCompletion;
        /// <summary>
        /// Set at the end of the sticky ending and reset by showWinPopUpIfNeeded.
        /// </summary>
        private long experienceWinAmount;
        private bool shouldEndRespinWithSticky;
        private AudioClip anticipationSound;

        public void SetMachineSettings(MachineSettings machineSettings, GameObject machine)
        {
            // The machine must have a direct child with this name; otherwise .gameObject is read
            // from a null transform and throws.
            backgroundReference = machine.transform.FindChild(BACKGROUND_NAME).gameObject;
            m_machineSettings = machineSettings;
            anticipationSound = ResourceManager.sharedManager.LoadSound("anticipation_sound", m_machineSettings.MACHINE_TAG);
        }
        /// <summary>
        /// Shared completion helper: it calls the callback at once and does nothing when the
        /// callback is null.
        /// </summary>
        public void RunRespinAnimation(Action onCompletion) {
            if (onCompletion != null) {
                onCompletion();
            }
        }

        public IEnumerator runFirstRunOfExperience(RespinSideExperienceWin win, Action onCompletion, int spinsLeft) {

            // Stops the spin sound, switches to the respin music and restarts the spin sound.
            // Completion waits for the entire opening sequence to finish.
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().changeBackgroundMusic(respinBackgroundMusic);
            SoundManager.sharedManager().playSpinSound();
            yield return StartCoroutine(runFirstRespinAnimationFromRunner(spinsLeft));
            RunRespinAnimation(onCompletion);
        }

        public IEnumerator runRespinsLeftPopup(int respins) {
            // Shows one fewer spin than the count passed in. This relies on the popup created in
            // runWonRespinPopup still existing.
            respinPopup.GetComponent<RespinPopup>().numOfSpinsLeft = respins - 1;
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runSpinsLeftAnimation());
            SoundManager.sharedManager().playEffect(anticipationSound, null);
        }

        public IEnumerator animateLastRespin(int spinsLeft) {
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runLastSpinAnimation());
            // The popup is destroyed 2 s after its last-spin animation returns, so
            // runRespinsLeftPopup cannot be used after this.
            Destroy(respinPopup.gameObject, 2.0f);
            SoundManager.sharedManager().playEffect(anticipationSound, null);
        }

        /// <summary>
        /// Splits spinsLeft into three values from 1 to 3 for the numbers animation. Each slot
        /// starts at 1, and spinsLeft minus 3 increments go to random slots. A slot that reaches 3
        /// moves to numberList and leaves the pool, so it never exceeds 3. For example, with 5 the
        /// result is 3,1,1 or 2,2,1 in some order. The sum equals spinsLeft for values from 3 to 9.
        /// Below 3 the loop does not run and the result is 1,1,1.
        /// </summary>
        private int[] generateIntArray(int spinsLeft) {
            int[] toReturn = new int[3];
            List<int> masterArray = new List<int> {1, 1, 1};

            List<int> numberList = new List<int>();
            for (int i = 0; i < spinsLeft - 3; i++) {
                int randomIndex = UnityEngine.Random.Range(0, masterArray.Count);
                masterArray[randomIndex] += 1;
                if (masterArray[randomIndex] == 3) {
                    numberList.Add(3);
                    masterArray.RemoveAt(randomIndex);
                }
            }
            // Adds the slots still under 3. Together with the finished ones, numberList then holds
            // exactly three values.
            foreach (int number in masterArray) {
                numberList.Add(number);
            }

            // Drawing a random index and removing it each time shuffles the three values into the
            // result.
            for (int j = 0; j < 3; j++) {
                int randomListIndex = UnityEngine.Random.Range(0, numberList.Count);
                toReturn[j] = numberList[randomListIndex];
                numberList.RemoveAt(randomListIndex);
            }
           return toReturn;
        }


        /// <summary>
        /// Needs the phoenix created in the opening sequence, with a PhoenixShineSpriteAnimator in
        /// its children.
        /// </summary>
        private IEnumerator shineRoutine() {
            yield return new WaitForSeconds(0.5f);
            phoenix.GetComponentInChildren<PhoenixShineSpriteAnimator>().startShineAnimation();
        }
        private IEnumerator runFirstRespinAnimationFromRunner(int spinsLeft) {
            // The runner is kept in a field so either ending path can destroy it later.
            respinAnimationObject = Instantiate(startingRespinAnimationPrefab);
            animationRunner = respinAnimationObject.GetComponent<FieryPhoenixLeftColumnAnimationScript>();
            animationRunner.setReelSystemForAnimation(reelSystem);
            // The steps run in order: golden frame, numbers for the split spin count, the
            // won-respins popup, then the end of the numbers sequence.
            SoundManager.sharedManager().playEffectFromClip(numberSequenceSound);
            yield return StartCoroutine(animationRunner.runGoldenFrameAnimation());
            yield return StartCoroutine(animationRunner.startNumbersAnimation(generateIntArray(spinsLeft)));

            SoundManager.sharedManager().playEffectFromClip(phoenixStartSequenceSound);
            yield return StartCoroutine(runWonRespinPopup(spinsLeft));
            yield return StartCoroutine(animationRunner.endNumberSequenceAnimation());
                // Shakes the background by up to 10 units in x and y for 2 s, then waits 1 s
                // before the phoenix appears.
                GoTween shake = backgroundReference.transform.shake(2f, new Vector3(10, 10, 0), GoShakeType.Position, 1);
                shake.play();
                yield return new WaitForSeconds(1);
                List<Symbol> symbolList = reelSystem.reelsList[0].symbolList;
                for (var i = 0; i < symbolList.Count; i++) {
                    var symbol = symbolList[i];
                    // Fades every sprite in the first reel. The sticky ending later gives these
                    // symbols SPRITE_TO_TURN_TO and fades them back.
                    Go.addTween(symbol.GetComponentInChildren<tk2dSprite>().Fade(1.0f, 0));
                }
                phoenix = Instantiate(PhoenixObject);
                GoTweenCollectionConfig iterationsConfig = new GoTweenCollectionConfig();
                // One config with endless iterations is shared by the scale and position chains.
                iterationsConfig.iterations = -1;
                phoenixScaleChain = new GoTweenChain(iterationsConfig);
                // Each scale step lasts 5 s: down to 0.95, then back to 1, giving a 10 s pulse.
                GoTween scaleDownTween = phoenix.transform.scaleTo(5, new Vector3(0.95f, 0.95f, 1));
                GoTween scaleupTween = phoenix.transform.scaleTo(5, new Vector3(1, 1, 1));
                phoenixScaleChain.append(scaleDownTween).append(scaleupTween);

                phoenixPosChain = new GoTweenChain(iterationsConfig);
                // Relative moves of 15 units down and then 15 units up, so each 10 s loop ends
                // where it began.
                GoTween posDownTween = phoenix.transform.positionTo(5, new Vector3(0, -15f, 0), true);
                GoTween posUpTween = phoenix.transform.positionTo(5, new Vector3(0, 15f, 0), true);
                phoenixPosChain.append(posDownTween).append(posUpTween);
                phoenixPosChain.play();
                phoenixScaleChain.play();

            // The shine coroutine is started without waiting for it, so the opening ends 1.5 s
            // after the chains start and the shine follows 0.5 s later.
            yield return new WaitForSeconds(1.5f);
            StartCoroutine(shineRoutine());
        }

        private IEnumerator runWonRespinPopup(int respins) {
           // The popup goes over the last row of reel 2. Reel 0's symbol count is used as the row
           // index, which assumes both reels have the same length.
           Reel midReel = reelSystem.reelsList[2];
             int lastSymbol = reelSystem.reelsList[0].symbolList.Count - 1;
          respinPopup = Instantiate(respinPopUpPrefab);
          respinPopup.transform.position = midReel.symbolList[lastSymbol].gameObject.transform.position;
          respinPopup.GetComponent<RespinPopup>().numOfSpinsLeft = respins;
          yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runFirstSpinAnimation());

        }
        public IEnumerator runEndExperienceAnimation(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion) {
            // The runner is destroyed after 2 s while completion runs immediately. The yield only
            // ends the coroutine one frame later.
            Destroy(animationRunner.gameObject, 2f);
            RunRespinAnimation(onCompletion);
            yield return null;
        }

        public void setReelSystemForFrame(ReelSystem reelSystem) {
            this.reelSystem = reelSystem;
        }

        public IEnumerator delayBeforeGivingBackControl(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion) {

            yield return StartCoroutine(delayBeforeReturnControlToUser());
            RunRespinAnimation(onCompletion);
        }

        public IEnumerator delayBeforeReturnControlToUser() {
            yield return new WaitForSeconds(0.2f);
        }

        /// <summary>
        /// After 1 s, the first three rows of reel 0 each get a finish object placed 4 units
        /// further in z. The object is attached to the reel and becomes that symbol's animation, so
        /// the reel needs at least three symbols.
        /// </summary>
        private IEnumerator PlaceSymbolsOnLeftColumn() {
            yield return new WaitForSeconds(1.0f);
            for (int i = 0; i < 3; i++) {
                GameObject fieryPhoenixTurnedObject = Instantiate(symbolToChangeToOnFinish);
                fieryPhoenixTurnedObject.transform.position = reelSystem.reelsList[0].symbolList[i].transform.position + new Vector3(0.0f, 0.0f, 4f);
                reelSystem.reelsList[0].addReelObject(fieryPhoenixTurnedObject);
                reelSystem.reelsList[0].symbolList[i].setAnimatedSymbol((IAnimatedSymbol) fieryPhoenixTurnedObject.GetComponent(typeof(IAnimatedSymbol)));
            }
        }

        public IEnumerator runEndOfExperienceFromStickyExperience(List<GameObject> stickySymbols, GameObject[][] symbolsArray, Action onCompletion, long winAmount, List<GameObject> additionalStickyPrefabs) {
            // Stored rather than called, because completion is deferred to
            // runLastAnimationInnerCoroutine after this coroutine returns.
            onStickyCompletion = onCompletion;
            yield return new WaitForSeconds(1.0f);
            // Starts at column 1 because PlaceSymbolsOnLeftColumn fills column 0. The row count
            // comes from the first column's array.
            for (int column = 1; column < symbolsArray.Length; column++) {
                for (int row = 0; row < symbolsArray[0].Length; row++) {
                    if (symbolsArray[column][row] != null) {
                        GameObject fieryPhoenixTurnedObject = Instantiate(symbolToChangeToOnFinish);
                        // Each non-null cell of the caller's grid is replaced with a finish object
                        // 0.1 further in z. The caller sees the new objects in its own array.
                        fieryPhoenixTurnedObject.transform.position = symbolsArray[column][row].transform.position + new Vector3(0.0f, 0.0f, 0.1f);
                        symbolsArray[column][row] = fieryPhoenixTurnedObject;
                        reelSystem.reelsList[column].symbolList[row].setAnimatedSymbol((IAnimatedSymbol) symbolsArray[column][row].GetComponent(typeof(IAnimatedSymbol)));
                        reelSystem.reelsList[column].addReelObject(symbolsArray[column][row]);
                    }
                }
            }

            // Ends each purple shine and destroys it 2 s later.
            foreach (GameObject additionalPrefab in additionalStickyPrefabs) {
                additionalPrefab.GetComponentInChildren<FieryPhoenixPurpleShineScript>().endAnimation();
                Destroy(additionalPrefab, 2f);
            }
            yield return new WaitForSeconds(1.0f);
            List<Symbol> symbolList = reelSystem.reelsList[0].symbolList;
            for (var i = 0; i < symbolList.Count; i++) {
                var symbol = symbolList[i];
                tk2dSprite sprite = symbol.GetComponentInChildren<tk2dSprite>();
                sprite.SetSprite(SPRITE_TO_TURN_TO);
                Go.addTween(sprite.Fade(1, 1f));
            }
            // Tears down the phoenix: fades its sprites, stops and clears its particles, kills its
            // tweens, destroys both looping chains and removes the object after 3 s.
            tk2dSprite[] sprites = phoenix.GetComponentsInChildren<tk2dSprite>();
            foreach (tk2dSprite phoenixSprite in sprites) {
                Go.addTween(phoenixSprite.Fade(1.0f, 0));
            }
            phoenix.GetComponentInChildren<ParticleSystem>().Stop();
            phoenix.GetComponentInChildren<ParticleSystem>().Clear();
            Go.killAllTweensWithTarget(phoenix.transform);
            phoenixPosChain.destroy();
            phoenixScaleChain.destroy();
            Destroy(phoenix, 3f);
            SoundManager.sharedManager().stopSpinSound(2.0f);
            // Started without waiting, so the column 0 finish objects appear about 1 s later while
            // this ending continues.
            StartCoroutine(PlaceSymbolsOnLeftColumn());

            // Null entries are skipped. Each remaining sticky plays the transition clip, and
            // originalStickyClip ends up holding only the last one's current clip.
            foreach (GameObject stickySymbol in stickySymbols) {
                if (stickySymbol == null) {
                    continue;
                }
                tk2dSpriteAnimator stickySpriteAnimator = stickySymbol.GetComponent<tk2dSpriteAnimator>();
                originalStickyClip = stickySpriteAnimator.CurrentClip;
                stickySpriteAnimator.Play(nameOfStickyTransitionAnimation);
                SoundManager.sharedManager().playEffectAndBlockForInterval(transitionSoundEffect, "respinTransitionEffect", 1f);
            }
            yield return new WaitForSeconds(0.5f);
            SoundManager.sharedManager().playEffectFromClip(winSound);
            yield return new WaitForSeconds(1.0f);
            // Recorded after the 0.5 s and 1 s waits, along with the flag, just before the
            // deferred completion is launched.
            experienceWinAmount = winAmount;
            shouldEndRespinWithSticky = true;
            // Only launches the final step, so this coroutine returns about 2 s before the stored
            // callback runs.
            runLastAnimationCoroutine(additionalStickyPrefabs);
        }

        private void runLastAnimationCoroutine(List<GameObject> additionalStickyPrefabs) {
            StartCoroutine(runLastAnimationInnerCoroutine(additionalStickyPrefabs));
        }

        private IEnumerator runLastAnimationInnerCoroutine(List<GameObject> additionalStickyPrefabs) {
            // After 2 s, the runner from the opening is scheduled for destruction and the stored
            // callback is invoked if set.
            yield return new WaitForSeconds(2.0f);
            Destroy(animationRunner.gameObject, 2f);
            if (onStickyCompletion != null)
                onStickyCompletion();
        }


        public void showWinPopUpIfNeeded(Action onCompletion) {
            // The callback runs before the flag and amount are cleared.
            onCompletion();
            shouldEndRespinWithSticky = false;
            experienceWinAmount = 0;
        }

        public void OnSpinStart() {
        }
    }
}
