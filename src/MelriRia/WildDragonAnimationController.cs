/*
 * Runs the wild dragon sequences that set symbols on fire and turn them into wilds.
 * RunBuildUpBurnAnimation makes one pass, with the dragon angled toward the region of the first
 * symbol. RunSymbolsBurnAnimation makes two sweeps in opposite, randomly ordered directions, each
 * burning the symbols on one side of x = 512. Both paths collect fire particles and burnt symbols
 * into shared lists, which ExtinguishSymbolsFireCoroutine reads to swap each symbol to a wild.
 * Init supplies the shake targets, and SetMachineSettings must run before any swap. Start hooks
 * frame 170 of the burn animation, which spawns flames for the stored direction.
 */
namespace MelriRia
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class WildDragonAnimationController : MonoBehaviour 
    {
        public enum Direction { RightToLeft, LeftToRight };

        public AfterEffectAnimation _wildDragonBuildupAnimation;
        public AfterEffectAnimation _wildDragonBurnAnimation;

        public ParticleSystem _symbolFireParticlesPrefab;
        public ParticleSystem _dragonFlameParticlesRightToLeftPrefab;
        public ParticleSystem _dragonFlameParticlesLeftToRightPrefab;

        public GameObject _dragonJaw;

        public AudioClip _symbolOnFireAudioClip;
        public AudioClip _dragonPassAudioClip;
        public AudioClip _dragonPassWithFireAudioClip;
        public AudioClip _dragonFiringAudioClip;
        public AudioClip _symbolReplaceAudioClip;

        public string wildReplacementSymbolNameInCollcetion;

        private GameObject _stageBackground;
        private GameObject _symbolsCollection;

        private AEAnimationEventNotifier _wildDragonBurnAnimationEventNotifier;

        /// <summary>
        /// Both lists are filled by BurnSymbolsCoroutine and read by the extinguish step. They are
        /// cleared only when an entry point starts, so the two sweeps add to the same lists.
        /// </summary>
        private List<ParticleSystem> _symbolFireParticles = new List<ParticleSystem>();
        private List<Symbol> _burntSymbols = new List<Symbol>();

        /// <summary>
        /// Written by each sweep before the burn animation plays, so the frame-170 callback chooses
        /// the matching flame prefab.
        /// </summary>
        private Direction _dragonDirection;
        private MachineSettings _machineSettings;
                    
        /// <summary>
        /// Either argument may be null. ShakeMachine then logs a warning and skips that object.
        /// </summary>
        public void Init(GameObject background, GameObject symbolsCollection)
        {
            _stageBackground = background;
            _symbolsCollection = symbolsCollection;
        }

        /// <summary>
        /// Registers OnDragonMouthOpen at frame 170 of the burn animation's notifier. That
        /// animation object must carry an AEAnimationEventNotifier.
        /// </summary>
        private void Start()
        {
            _wildDragonBurnAnimationEventNotifier = _wildDragonBurnAnimation.GetComponent<AEAnimationEventNotifier>();
            _wildDragonBurnAnimationEventNotifier.RegisterActionWithFrame(170, OnDragonMouthOpen);
        }

        private void Update()
        {

        }

        public void SetMachineSettings(MachineSettings machineSettings){
            _machineSettings = machineSettings;
        }

        private void OnDragonMouthOpen()
        {                     
            ParticleSystem particleSystem = null;

            if (_dragonDirection == Direction.RightToLeft)
            {
                particleSystem = Instantiate(_dragonFlameParticlesRightToLeftPrefab);
            }
            else
            {
                particleSystem = Instantiate(_dragonFlameParticlesLeftToRightPrefab);
            }

            // Assigning parent keeps the world position, so the prefab's own position acts as an
            // offset added to the jaw's world position.
            particleSystem.transform.parent = _dragonJaw.transform;
            particleSystem.transform.position += _dragonJaw.transform.position;
            particleSystem.Play();
        }

        public void RunBuildUpBurnAnimation(List<Symbol> symbolsList, System.Action onCompletion)
        {
            StartCoroutine(BuildUpBurnAnimationCoroutine(symbolsList, onCompletion));
        }

        /// <summary>
        /// Runs in this order: a shake of 2 seconds after a 0.3-second delay, the dragon pass, a
        /// 2-second wait, the burn, the fire sound, a 1.5-second wait, then the extinguish.
        /// onCompletion is invoked inside the extinguish, before the fire sound is stopped.
        /// symbolsList must not be empty.
        /// </summary>
        private IEnumerator BuildUpBurnAnimationCoroutine(List<Symbol> symbolsList, System.Action onCompletion)
        {
            _symbolFireParticles.Clear();
            _burntSymbols.Clear();

            ShakeMachine(2, 10f, 0.3f);

            float angle = 0f;
            Vector3 dragonPositionShift = Vector3.zero;

            float shiftX = 80f;
            float shiftY = 80f;

            Vector3 pos = symbolsList[0].gameObject.transform.position; 
            // The first symbol's quadrant, split at x 512 and y 384, sets the angle and an 80-unit
            // shift. For example, (600, 300) gives 45 degrees and a shift of (-80, 80, 0). A
            // random amount of up to 10 degrees either way is then added.
            if (pos.x >= 512f)
            {
                if (pos.y >= 384f)
                {
                    angle = 135f;
                    dragonPositionShift = new Vector3(-shiftX, -shiftY, 0);
                }
                else
                {
                    angle = 45f;
                    dragonPositionShift = new Vector3(-shiftX, shiftY, 0);
                }
            }
            else
            {
                if (pos.y >= 384f)
                {
                    angle = 225f;
                    dragonPositionShift = new Vector3(shiftX, -shiftY, 0);
                }
                else
                {
                    angle = 315f;
                    dragonPositionShift = new Vector3(shiftX, shiftY, 0);
                }
            }

            angle += Random.Range(-10f, 10f);

            Vector3 dragonOrigPosition = _wildDragonBuildupAnimation.gameObject.transform.position;

            _wildDragonBuildupAnimation.gameObject.SetActive(true);
            _wildDragonBuildupAnimation.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, angle);
            _wildDragonBuildupAnimation.gameObject.transform.position += dragonPositionShift;

            _wildDragonBuildupAnimation.GoToAndPlay(0);
            SoundManager.sharedManager().playEffect(_dragonPassAudioClip, null);

            // The handler hides the dragon and restores the position saved before the shift, so
            // repeated runs do not add up offsets.
            _wildDragonBuildupAnimation.OnAnimationComplete = () =>
            {
                _wildDragonBuildupAnimation.gameObject.SetActive(false);
                _wildDragonBuildupAnimation.gameObject.transform.position = dragonOrigPosition;
            };

            yield return new WaitForSeconds(2.0f);
            yield return StartCoroutine(BurnSymbolsCoroutine(symbolsList));

            AudioSource audioSource = SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);

            yield return new WaitForSeconds(1.5f);
            yield return StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));

            SoundManager.sharedManager().StopEffect(audioSource);
        }

        public void RunSymbolsBurnAnimation(List<Symbol> symbolsList, System.Action onCompletion)
        {
            _symbolFireParticles.Clear();
            _burntSymbols.Clear();

            // Random.Range(0, 2) returns 0 or 1, so each direction goes first half the time. The
            // second sweep always takes the other direction.
            Direction firstDirection = (UnityEngine.Random.Range(0, 2) == 0) ? Direction.RightToLeft : Direction.LeftToRight;
            Direction secondDirection = (firstDirection == Direction.LeftToRight) ? Direction.RightToLeft : Direction.LeftToRight;

            // The callbacks chain first sweep, second sweep, extinguish. The extinguish therefore
            // swaps symbols from both sweeps.
            StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, firstDirection, () =>
            {
                StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, secondDirection, () =>
                {
                    StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));
                }));
            }));
        }

        /// <summary>
        /// Each sweep takes 6 seconds: 2 seconds before the burn and 4 seconds after it. Its
        /// callback runs after the animation is reset to frame 0 and hidden.
        /// </summary>
        private IEnumerator SymbolsBurnAnimationCoroutine(List<Symbol> symbolsList, Direction direction, System.Action onCompletion)
        {
            _dragonDirection = direction;

            ShakeMachine(5f, 10f);

            _wildDragonBurnAnimation.gameObject.SetActive(true);

            // The x scale of -1 mirrors the same burn animation for the left-to-right pass.
            // Playback starts at frame 60.
            float scaleX = (direction == Direction.LeftToRight) ? -1f : 1f;
            _wildDragonBurnAnimation.gameObject.transform.localScale = new Vector3(scaleX, 1f, 1f);
            _wildDragonBurnAnimation.GoToAndPlay(60);

            SoundManager.sharedManager().playEffect(_dragonPassWithFireAudioClip, null);

            yield return new WaitForSeconds(2.0f);

            List<Symbol> symbolsToBurn = new List<Symbol>();;

            foreach (Symbol symbol in symbolsList)
	        {
                if (ShouldBurnSymbol(symbol, direction))
                {
                    symbolsToBurn.Add(symbol);
                }
	        }


            // This is not waited on. Its 0.5-second pause overlaps the 4-second wait below.
            StartCoroutine(BurnSymbolsCoroutine(symbolsToBurn));

            AudioSource audioSource = SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);

            yield return new WaitForSeconds(4.0f);

            _wildDragonBurnAnimation.GoToAndStop(0);
            _wildDragonBurnAnimation.gameObject.SetActive(false);

            audioSource.Stop();

            if (onCompletion != null)
                onCompletion();
        }

        /// <summary>
        /// The two tests split on x = 512 and complement each other, so a symbol at a given x
        /// matches exactly one direction.
        /// </summary>
        private bool ShouldBurnSymbol(Symbol symbol, Direction dragonDirection)
        {
            return (dragonDirection == Direction.RightToLeft && symbol.gameObject.transform.position.x < 512.0f) ||
                   (dragonDirection == Direction.LeftToRight && symbol.gameObject.transform.position.x >= 512.0f);
        }

        private IEnumerator BurnSymbolsCoroutine(List<Symbol> symbolsList)
        {
            foreach (Symbol symbol in symbolsList)
            {
                GameObject symbolGameObject = symbol.gameObject;
                ParticleSystem fireParticles = Instantiate(_symbolFireParticlesPrefab);
                // Adds the symbol's world position to the prefab's own position, placing the fire
                // on the symbol with the prefab position as an offset.
                fireParticles.gameObject.transform.position += symbolGameObject.transform.position;

                _symbolFireParticles.Add(fireParticles);
                _burntSymbols.Add(symbol);
            }

            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Shrinks the symbol to zero over duration. When that finishes, it sets the wild sprite
        /// and grows the symbol back to 1 over the same duration.
        /// </summary>
        private IEnumerator SwapSymbolToWildCoroutine(Symbol symbol, float startDelay, float duration)
        {
            yield return new WaitForSeconds(startDelay);

            GoTweenChain scaleInTweenChain = new GoTweenChain();
            scaleInTweenChain.append(symbol.gameObject.transform.scaleTo(duration, Vector3.zero));
            scaleInTweenChain.play();

            scaleInTweenChain.setOnCompleteHandler(delegate(AbstractGoTween chain)
            {
                // The default is the configured WILD sprite names. A non-empty
                // wildReplacementSymbolNameInCollcetion replaces them with that single name.
                List<string> wildSymbolSpriteName = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);

                if (wildReplacementSymbolNameInCollcetion != null && !string.IsNullOrEmpty(wildReplacementSymbolNameInCollcetion)) {
                    wildSymbolSpriteName = new List<string>(){wildReplacementSymbolNameInCollcetion};
                }

                symbol.setSymbol(10, wildSymbolSpriteName, _machineSettings.HEIGHT_CONFIGURATION);

                GoTweenChain scaleOutTweenChain = new GoTweenChain();
                scaleOutTweenChain.append(symbol.gameObject.transform.scaleTo(duration, Vector3.one));
                scaleOutTweenChain.play();
            });
        }

        private IEnumerator ExtinguishSymbolsFireCoroutine(System.Action onCompletion)
        {
            for (int i = 0; i < _burntSymbols.Count; i++)
            {
                Symbol symbol = _burntSymbols[i];
                // Staggers the swaps by 0.03 seconds per index. For example, the eleventh symbol
                // (i = 10) starts at 0.3 seconds, each taking 0.5 seconds in all.
                StartCoroutine(SwapSymbolToWildCoroutine(symbol, i * 0.03f, 0.25f));
            }

            SoundManager.sharedManager().playEffect(_symbolReplaceAudioClip, null);

            yield return new WaitForSeconds(0.5f);

            // Stopping 0.5 seconds in lets the fire fade while the swaps finish. The callback
            // comes 1 second later, 1.5 seconds after the start.
            foreach (ParticleSystem particle in _symbolFireParticles)
            {
                particle.Stop();
            }

            yield return new WaitForSeconds(1.0f);

            if (onCompletion != null)
                onCompletion();
        }

        /// <summary>
        /// The background moves 1.5 times as far. For example, 10 becomes 15. The symbols
        /// collection shakes 0.5 seconds longer, and both start after startDelay. The flow plays
        /// only when at least one target exists.
        /// </summary>
        public void ShakeMachine(float duration, float shakeAmount, float startDelay = 0)
        {                          
            float stageShakeAmount = shakeAmount * 1.5f;

            GoTweenFlow tweenFlow = new GoTweenFlow();
            tweenFlow.autoRemoveOnComplete = true;

            bool shouldShake = false;

            if (_stageBackground != null)
            {
                shouldShake = true;
                tweenFlow.insert(startDelay, _stageBackground.transform.shake(duration, new Vector3(stageShakeAmount, stageShakeAmount, 0)));
            }
            else
            {
                LogManager.sharedManager.LogWarnning("WildDragonAnimationcController: _stageBackground has not been assigned");
            }

            if (_symbolsCollection != null)
            {
                shouldShake = true;
                tweenFlow.insert(startDelay, _symbolsCollection.transform.shake(duration + 0.5f, new Vector3(shakeAmount, shakeAmount, 0)));
            }
            else
            {
                LogManager.sharedManager.LogWarnning("WildDragonAnimationcController: _symbolsCollection has not been assigned");
            }

            if (shouldShake)
                tweenFlow.play();
        }
    }
}
