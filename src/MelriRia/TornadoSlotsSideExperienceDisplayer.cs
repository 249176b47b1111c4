/*
 * Plays the reel animations for tornado side-experience wins. Create attaches the component and
 * Construct loads its prefabs and sounds before any win is shown. DisplaySideExperience takes one
 * of four paths: it calls back at once for after-lines wins, runs the whirlwind coroutine when any
 * symbol asks for a shuffle, runs the lightning coroutine when any middle symbol asks for a sticky
 * transition, or otherwise calls back at once. Each tornado path ends by invoking onWinEnd with 0
 * when a callback is given. The other interface members are empty or return fixed values.
 */
namespace MelriRia
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class TornadoSlotsSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        private GameObject m_LightninigShootPrefab;
        private GameObject m_shuffleRespinIndicator;
        private GameObject machine;
        private MachineSettings machineSettings;
        private GameObject middleSymbol;

        private AudioClip whirlwindFormSound;
        private AudioClip whirlwindExplosion;
        private AudioClip lightningStrike;
                
        /// <summary>
        /// Adds the displayer as a component on the machine object, so its coroutines run on that
        /// object. It runs Construct before returning, so the assets are loaded before any display
        /// call.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            TornadoSlotsSideExperienceDisplayer displayer = parent.AddComponent<TornadoSlotsSideExperienceDisplayer>();
            displayer.Construct(machineSettings, parent);

            return displayer;
        }

        /// <summary>
        /// The machine object is kept because the whirlwind later searches its children for the
        /// vortex animator and vortex scripts. Every asset is loaded under
        /// machineSettings.MACHINE_TAG.
        /// </summary>
        private void Construct(MachineSettings machineSettings, GameObject parent)
        {
            this.machine = parent;
            this.machineSettings = machineSettings;
            // This is a scene-wide lookup by name done once, so the object must already exist when
            // Construct runs; the lightning coroutine aims at it.
            this.middleSymbol = GameObject.Find("MiddleSymbol");

            m_LightninigShootPrefab = ResourceManager.sharedManager.LoadPrefab("LightningShootPrefab", machineSettings.MACHINE_TAG);
            m_shuffleRespinIndicator = ResourceManager.sharedManager.LoadPrefab("ShuffleRespinIndicator", machineSettings.MACHINE_TAG);

            whirlwindExplosion = ResourceManager.sharedManager.LoadSound("whirlwind_explosion", machineSettings.MACHINE_TAG);
            whirlwindFormSound = ResourceManager.sharedManager.LoadSound("whirlwind_sound", machineSettings.MACHINE_TAG);
            lightningStrike = ResourceManager.sharedManager.LoadSound("lightning_strike", machineSettings.MACHINE_TAG);
        }

        /// <summary>
        /// Returns true only when the win is a side-experience win and its side type is
        /// TORNADO_SLOTS_WIN. Any other win returns false.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.TORNADO_SLOTS_WIN)
                {
                    return true;
                }
            }
              
            return false;
        }

        /// <summary>
        /// Repeats the checks in hasSideExperienceToDisplay. Wins that fail them return without
        /// invoking onWinEnd. isStopSpinPressed is not read.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.TORNADO_SLOTS_WIN)
                {
                    // This cast needs every tornado-type side win to be a
                    // TornadoSlotsSideExperienceWin; any other class throws InvalidCastException
                    // here.
                    TornadoSlotsSideExperienceWin tornadoSideExperienceWin = (TornadoSlotsSideExperienceWin)win;

                    // In the case of a win after the reels
                    if (tornadoSideExperienceWin.isAfterLinesWin)
                    {
                        if (onWinEnd != null)
                        { 
                            onWinEnd.Invoke(0);
                        }

                        return;
                    }

                    List<TornadoSlotsSymbolData> symbolsSideExperienceData = tornadoSideExperienceWin.getSymbolsSideExperienceData();

                    // The whirlwind takes priority. When it runs, the middle-symbol sticky data is
                    // never examined.
                    if (checkIfShouldRunWhirlWind(symbolsSideExperienceData))
                    {
                        StartCoroutine(startWhirlWindAnimation(onWinEnd, symbolsSideExperienceData));
                    }
                    else
                    {
                        bool isShouldRunStickyTransition = false;

                        List<TornadoSlotsMiddleSymbolData> middleSymbolDataList = tornadoSideExperienceWin.getMiddleSideExperienceData();

                        // The loop keeps scanning after a match. The flag only records whether at
                        // least one entry asks for the transition. An empty list leads to the
                        // immediate callback.
                        foreach (TornadoSlotsMiddleSymbolData middleSymbolData in middleSymbolDataList)
                        {
                            if (middleSymbolData.shouldRunStickyTransition)
                            {
                                isShouldRunStickyTransition = true;
                            }
                        }  
                        
                        if (isShouldRunStickyTransition)
                        {
                            StartCoroutine(runStickyTransitionAnimation(tornadoSideExperienceWin.getTornadoStickySymbolsData(), onWinEnd));
                        }
                        else
                        {
                            if (onWinEnd != null)
                            { 
                                onWinEnd.Invoke(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a timed sequence of about 5.05 seconds before the callback: 0.7 + 0.7 + 0.15 + 0.35
        /// + 1.65 + 0.2 + 0.3 + 1. Each swapping symbol is sent into a random vortex, spun, and
        /// brought back showing its final symbol's sprite. The instance is destroyed at the end.
        /// </summary>
        IEnumerator startWhirlWindAnimation(System.Action<long> onWinEnd, List<TornadoSlotsSymbolData> symbolsSideExperienceData)
        {         
            GameObject shuffleIndicator = Object.Instantiate(m_shuffleRespinIndicator);

            // The chain is only built here; it plays 0.7 seconds later. Its three x moves of 975,
            // 50 and 975 take 0.25, 1.5 and 0.25 seconds.
            GoTweenChain shuffleIndicChain = new GoTweenChain();
            shuffleIndicChain.append(shuffleIndicator.transform.positionTo(0.25f, new Vector3(975f, 0, 0), true));
            shuffleIndicChain.append(shuffleIndicator.transform.positionTo(1.5f, new Vector3(50f, 0f, 0f), true));
            shuffleIndicChain.append(shuffleIndicator.transform.positionTo(0.25f, new Vector3(975f, 0, 0), true));

            foreach (TornadoSlotsSymbolData symbolData in symbolsSideExperienceData)
            {
                // Lightning symbols contains this "NORMAL_1"
                if (symbolData.originalItemIdentifier == "NORMAL_1")
                {
                    // Moving 8 units along -z lifts the lightning symbol in front of its
                    // neighbours while it pulses. The pulse scales to 1.2, holds 1 second, then
                    // returns to 1.
                    symbolData.swappingSymbol.transform.position += new Vector3(0, 0, -8);

                    GoTweenChain chain = new GoTweenChain();
                    chain.append(symbolData.swappingSymbol.gameObject.transform.scaleTo(0.2f, new Vector3(1.2f, 1.2f, 1f)));
                    chain.appendDelay(1f);
                    chain.append(symbolData.swappingSymbol.gameObject.transform.scaleTo(0.2f, Vector3.one));
                    chain.play();

                    // Each lightning symbol must carry both SoundHolder and
                    // TornadoSlotsSwappingSymbolAnimation components. Its sound starts 0.2 seconds
                    // after the pulse.
                    StartCoroutine(playEffectAfterDelay(symbolData.swappingSymbol.GetComponent<SoundHolder>().sound));
                    StartCoroutine(symbolData.swappingSymbol.GetComponent<TornadoSlotsSwappingSymbolAnimation>().runLightningAnimation());
                }
            }

            yield return new WaitForSeconds(0.7f);

            shuffleIndicChain.play();

            yield return new WaitForSeconds(0.7f);

            // The vortex plays for 0.15 seconds before it is stopped. The symbols are pulled in
            // 0.35 seconds after that.
            var animator = machine.gameObject.GetComponentInChildren<TornadoSlotsVortexAnimator>();

            StartCoroutine(animator.startVortexAnimation());

            SoundManager.sharedManager().playEffect(whirlwindFormSound, null);

            yield return new WaitForSeconds(0.15f);

            animator.stopVortexAnimation();

            yield return new WaitForSeconds(0.35f);

            var vortexScripts = machine.gameObject.GetComponentsInChildren<TornadoSlotsVortexScript>();

            foreach (TornadoSlotsSymbolData symbolData in symbolsSideExperienceData)
            {
                // The int overload of Random.Range excludes its maximum, so the index runs from 0
                // to Length - 1.
                int randomIndex = Random.Range(0, vortexScripts.Length);

                // Assigning parent keeps the world position, so the localPosition read next is
                // relative to the chosen vortex.
                symbolData.swappingSymbol.transform.parent = vortexScripts[randomIndex].gameObject.transform;

                float distance = 50f;
                // directShift works out to localPosition.normalized * 50. For example, a local
                // position of (30, 40, 0) normalizes to (0.6, 0.8, 0) and gives a target of (30,
                // 40, 0). Each symbol ends 50 units out from the vortex centre, along its own
                // direction.
                Vector3 directOfmove = Vector3.zero - symbolData.swappingSymbol.transform.localPosition;
                Vector3 directShift = -directOfmove.normalized * distance;

                var positionTweenOfswap = symbolData.swappingSymbol.transform.localPositionTo(Random.Range(1.5f, 1.5f), directShift);
                var rotateAngle = Random.Range(50f, 360f);

                positionTweenOfswap.easeType = GoEaseType.SineIn;

                var rotateTweenOfSwap = symbolData.swappingSymbol.transform.localRotationTo(0.5f, new Vector3(0, 0, rotateAngle), true);
                var scaleTweenOfSwap = symbolData.swappingSymbol.transform.scaleTo(0.25f, new Vector3(0.5f, 0.5f, 1f));

                GoTweenFlow tweenflow = new GoTweenFlow();
                // All three tweens start at time 0. The scale to 0.5 ends after 0.25 seconds and
                // the spin after 0.5 seconds. The outward move, eased with SineIn, lasts 1.5
                // seconds.
                tweenflow.insert(0f, rotateTweenOfSwap);
                tweenflow.insert(0f, scaleTweenOfSwap);
                tweenflow.insert(0f, positionTweenOfswap);

                tweenflow.play();
            }

            foreach (TornadoSlotsVortexScript vortexScript in vortexScripts)
            {
                vortexScript.startRotationSequence();
            }

            // After 1.65 seconds the outward moves have finished, and the explosion hides the swap
            // that follows.
            yield return new WaitForSeconds(1.65f);

            animator.runExplosionAnimation();

            yield return new WaitForSeconds(0.2f);

            foreach (TornadoSlotsSymbolData symbolData in symbolsSideExperienceData)
            {
                // Each symbol is parented back under its target symbol's sprite and given that
                // sprite's id. It is then tweened to local (0, 0, -0.1), just in front, at full
                // scale over 0.3 seconds.
                symbolData.swappingSymbol.transform.parent = symbolData.symbol.sprite.gameObject.transform;
                symbolData.swappingSymbol.GetComponentInChildren<tk2dSprite>().SetSprite(symbolData.symbol.sprite.spriteId);

                symbolData.swappingSymbol.transform.localRotation = Quaternion.Euler(0, 0, 0);
                Go.addTween(symbolData.swappingSymbol.transform.scaleTo(0.3f, Vector3.one));
                Go.addTween(symbolData.swappingSymbol.transform.localPositionTo(0.3f, Vector3.zero + new Vector3(0.0f, 0.0f, -0.1f)));
            }

            yield return new WaitForSeconds(0.3f);

            foreach (TornadoSlotsSymbolData symbolData in symbolsSideExperienceData)
            {
                // Sets the underlying symbol's sprite to opaque white just before the swapping
                // copy that covered it is destroyed.
                symbolData.symbol.GetComponentInChildren<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

                Object.Destroy(symbolData.swappingSymbol);
            }

            Object.Destroy(shuffleIndicator);

            yield return new WaitForSeconds(1f);
                  
            if (onWinEnd != null)
            { 
                onWinEnd.Invoke(0);
            }
        }

        /// <summary>
        /// Fires one lightning bolt per entry in list order, 0.5 seconds apart, then waits another
        /// 0.5 seconds. For three entries the callback comes after 2 seconds, and an empty list
        /// calls back after 0.5 seconds.
        /// </summary>
        IEnumerator runStickyTransitionAnimation(List<TornadoSlotsStickyTransitionSymbolData> datalist, System.Action<long> onWinEnd)
        {
            foreach (TornadoSlotsStickyTransitionSymbolData data in datalist)
            { 
                GameObject lightning_object = Instantiate(m_LightninigShootPrefab);

                // With worldPositionStays set to false, the bolt keeps its prefab local transform
                // relative to the symbol, so it starts at the symbol.
                lightning_object.transform.SetParent(data.symbol.transform, false);

                Vector3 distance_vec = middleSymbol.transform.position - lightning_object.transform.position;
                float distance = distance_vec.magnitude;
                // Converts atan2 from radians to degrees so the bolt points at the middle symbol.
                // For example, a vector of (0, 250) gives 90 degrees.
                float rotation = 360f / (2f * Mathf.PI) * Mathf.Atan2(distance_vec.y, distance_vec.x);
                // Stretches the bolt only along x. A distance of 250 gives 0.5 and a distance of
                // 500 gives 1.0.
                float scale_ratio = (distance / 250f) * 0.5f;

                lightning_object.transform.localRotation = Quaternion.Euler(0, 0, rotation);
                lightning_object.transform.localScale = new Vector3(scale_ratio, 1, 1);   

                // The bolt's 0.5-second lifetime matches the wait at the end of each iteration, so
                // one bolt is gone before the next appears.
                Object.Destroy(lightning_object, 0.5f);
                SoundManager.sharedManager().playEffect(lightningStrike, null);

                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(0.5f);

            if (onWinEnd != null)
            { 
                onWinEnd.Invoke(0);
            }
        }

        IEnumerator playEffectAfterDelay(AudioClip sound)
        {
            yield return new WaitForSeconds(0.2f);

            SoundManager.sharedManager().playEffect(sound, null);
        }

        /// <summary>
        /// Returns on the first symbol flagged for the shuffle experience. An empty list gives
        /// false.
        /// </summary>
        private bool checkIfShouldRunWhirlWind(List<TornadoSlotsSymbolData> symbolsSideExperienceData)
        {
            foreach (TornadoSlotsSymbolData symbolData in symbolsSideExperienceData)
            {
                if (symbolData.shouldRunSymbolShuffleExperience)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both spin flags always read false. Their private setters discard any value.
        /// </summary>
        public bool shouldDisableQuickSpin
        {
            get
            {
                return false;
            }
            private set { }
        }

        public bool shouldDisableStopSpin
        {
            get
            {
                return false;
            }
            private set { }
        }

        /// <summary>
        /// The hooks from here down are part of the displayer interface and do nothing for this
        /// machine, apart from the fixed returns.
        /// </summary>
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

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        /// <summary>
        /// No stage data is kept for any context, so callers always receive null.
        /// </summary>
        public IStageData getStageDataByContext(MachineStageDataContext context){
            return null;
        }

        public void OnMachineExit()
        {
          
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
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
    }
}
