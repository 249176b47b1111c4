/*
 * Plays the golden reels bonus for a GoldenReelsWin, run as the coroutine mainRoutine that
 * DisplaySideExperience starts. The routine outlines the triggering symbols, swaps the machine
 * view for a feature scene and waits for a click. For each spin event it then tweens every
 * CircularReel to its landed offset, lifts and glows the symbols of each line win while counting
 * the Win total up, and drops stacked wilds onto wild positions for the next spin. stacked_symbols
 * links reel symbol objects to the wilds stacked on them, which line wins consume and destroy. At
 * the end the scene is torn down and onWinEnd receives the result data's win.
 */
using System.Collections;
using System.Collections.Generic;

using SmartLocalization;

using UnityEngine;

using Vectrosity;

namespace MelriRia {
    public class GoldenReelsDisplayer : MonoBehaviour, ISideExperienceDisplayer {
        [SerializeField]
        Machine m_Machine;

        [SerializeField]
        GameObject m_GuiObject;

        [SerializeField]
        GameObject m_Camera;

        MachineGUI m_MachineGui;

        [SerializeField]
        GameObject m_BgObject;

        [SerializeField]
        GameObject m_SymbolCollectionObject;

        [SerializeField]
        Color m_LineWinHighLightColor;

        [SerializeField]
        Color m_StackedSymbolHightLightColor;

        [SerializeField]
        GameObject m_LineWinTextObject;

        [SerializeField]
        GameObject m_GamesCountTextObject;

        [SerializeField]
        GameObject m_InfoTextObject;

        [SerializeField]
        Animation m_EnviromentAnimations;

        /// <summary>
        /// Resolved from the serialized text objects in Awake; Win and mainRoutine write through
        /// them.
        /// </summary>
        ITextComponent m_LineWinText;
        ITextComponent m_InfoText;
        ITextComponent m_GamesCountText;


        [Space(10f)]
        [SerializeField]
        GameObject m_StackedWildPrefab;
        [SerializeField]
        GameObject m_StackedWildParticlePrefab;
        [SerializeField]
        GameObject m_SandParticlePrefab;

        /// <summary>
        /// Depth nudge toward the camera used twice for win squares: once in the corner points and
        /// again on the drawn square's transform.
        /// </summary>
        static readonly float Z_VALUE_OFFSET = 1.0f;       
        LineDrawer m_LineDrawer = new LineDrawer("goldencityslots", false);

        [SerializeField]
        CircularReel[] m_ReelObjects;
        /// <summary>
        /// Parallel to m_ReelObjects, each entry pairing a reel with the offset it landed on in the
        /// current spin event, so line wins can find their symbols.
        /// </summary>
        ReelHolder[] m_Reels;

        [SerializeField]
        tk2dUIItem m_ScreenButton;

        [SerializeField]
        AudioClip m_FeatureSound;

        long m_WinValue;

        /// <summary>
        /// Every set, including each frame of the LongTweenProperty tween on "Win", rewrites the
        /// line win text, which makes the displayed total count up.
        /// </summary>
        public long Win {
            get { return m_WinValue; }
            set {
                m_WinValue = value;
                m_LineWinText.text = m_WinValue.ToString();
            }
        }

        // Use this for initialization
        void Awake() {
            m_LineWinText = m_LineWinTextObject.GetComponent<ITextComponent>();
            m_InfoText = m_InfoTextObject.GetComponent<ITextComponent>();
            m_GamesCountText = m_GamesCountTextObject.GetComponent<ITextComponent>();

            // Each holder keeps offset 0 until the first spin event sets it.
            m_Reels = new ReelHolder[m_ReelObjects.Length];
            for(int i = 0; i < m_ReelObjects.Length; i++) {
                ReelHolder holder = new ReelHolder();
                m_Reels[i] = holder;
                holder.reel = m_ReelObjects[i];
            }
        }

        // Use this for initialization
        void Start() {
            // Hides the feature UI and camera so they appear only while mainRoutine runs, and
            // caches the machine GUI whose bars the routine hides and shows.
            m_GuiObject.SetActive(false);
            m_GamesCountTextObject.SetActive(false);
            m_InfoTextObject.SetActive(false);
            m_Camera.SetActive(false);
            m_MachineGui = m_Machine.machineGUI;
        }

        // Update is called once per frame
        void Update() {

        }
        #region ISideExperienceDisplayer implementation

        public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate) {
        }

        public void SetOnDisplayWinGain(System.Action<long> onWinGain) {
        }

        /// <summary>
        /// Draws one outline per triggering symbol from its top-left to its bottom-right corner,
        /// with both y values clamped into the reel viewport so partly scrolled symbols are boxed
        /// only where visible. Example: a symbol at y 100 with height 80 has top 140; a viewport
        /// centered at 0 with extent 120 gives max_y 120, so the top edge is drawn at 120.
        /// </summary>
        private void drawWinAnimation(GoldenReelsSymbolData[] symbols) {
            foreach(GoldenReelsSymbolData symbol_data in symbols) {
                Symbol symbol = symbol_data.symbol;
                Reel reel = symbol_data.reel;

                Bounds viewport_bounds = reel.getViewportBounds();
                Vector3 symbol_bounds = symbol.getSymbolBounds();
                Vector3 symbol_position = symbol.getSymbolPosition();
                Vector2 symbol_size = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());

                Vector3 first_point = new Vector3(symbol_position.x - symbol_size.x / 2f, symbol_position.y + symbol_size.y / 2f, symbol_position.z - Z_VALUE_OFFSET);
                float max_y = viewport_bounds.center.y + viewport_bounds.extents.y;
                if(max_y < first_point.y) {
                    first_point.Set(first_point.x, max_y, first_point.z);
                }

                float min_y = viewport_bounds.center.y - viewport_bounds.extents.y;
                Vector3 second_point = new Vector3(symbol_position.x + symbol_size.x / 2f, symbol_position.y - symbol_size.y / 2f, symbol_position.z - Z_VALUE_OFFSET);
                if(second_point.y < min_y) {
                    second_point.Set(second_point.x, min_y, second_point.z);
                }

                VectorLine square;
                // DrawSquare may return null, so the extra depth shift is applied only to squares
                // actually drawn.
                if((square = m_LineDrawer.DrawSquare(first_point, second_point, default(Color), 1.0f, true)) != null)
                    square.vectorObject.transform.position += new Vector3(0, 0, -Z_VALUE_OFFSET);
            }
        }

        IEnumerator mainRoutine(GoldenReelsWin win, System.Action<long> onWinEnd) {
            drawWinAnimation(win.triggeringSymbols);
            // Gives the outlines three seconds on screen before the feature scene replaces the
            // machine view.
            yield return new WaitForSeconds(3f);

            SoundManager.sharedManager().crossInBackgroundMusic(m_FeatureSound);
            m_Camera.SetActive(true);
            m_GuiObject.SetActive(true);
            m_BgObject.SetActive(false);
            m_LineWinTextObject.SetActive(false);
            m_SymbolCollectionObject.SetActive(false);

            // Keys are the reel symbol objects at positions whose symbol type is 0 in the first
            // spin event; each list holds stacked wild objects added later, newest first. Add
            // requires those objects to be distinct.
            Dictionary<GameObject, List<GameObject>> stacked_symbols = new Dictionary<GameObject, List<GameObject>>();
            for(int i = 0; i < win.data.spinEvents[0].set.REEL_COUNT; i++) {
                for(int j = 0; j < win.data.spinEvents[0].set.REEL_SIZE; j++) {
                    int type = win.data.spinEvents[0].set.symbols[i][j].type;
                    if(type == 0) {
                        stacked_symbols.Add(m_Reels[i].reel.getSymbolObject(j), new List<GameObject>());
                    }
                }
            }

            foreach(ReelHolder reel in m_Reels) {
                // Starts each reel at a random whole step of 30 degrees, from 0 to 330, twelve
                // steps making a full turn.
                reel.reel.RotationX = Random.Range(0, 12) * 30f;
            }

            m_MachineGui.HideBars(1.0f);
            m_EnviromentAnimations.Play("GR_StartAnim");
            // Polling isPlaying each frame holds the routine until the clip ends.
            while(m_EnviromentAnimations.isPlaying) {
                yield return null;
            }

            m_InfoTextObject.SetActive(true);
            m_InfoText.text = "YOU WON " + win.data.spinEvents.Length + "CLICK ON THE DOOR WHEN YOU ARE READY TO START";
            bool user_clicked = false;
            // The handler only sets a flag captured by the closure; the loop below polls it each
            // frame.
            System.Action user_click_action = () => {
                user_clicked = true;
            };

            m_ScreenButton.gameObject.SetActive(true);
            m_ScreenButton.OnClick += user_click_action;
            while(!user_clicked) {
                yield return null;
            }

            m_ScreenButton.gameObject.SetActive(false);
            // Removing the handler keeps later clicks, and later runs of the routine, from firing
            // this closure.
            m_ScreenButton.OnClick -= user_click_action;
            m_InfoTextObject.SetActive(false);

            m_EnviromentAnimations.Play("GR_EntryAnim");
            while(m_EnviromentAnimations.isPlaying) {
                yield return null;
            }

            m_GamesCountTextObject.SetActive(true);
            // Reset once before the spins, so the shown total accumulates across all line wins of
            // all spin events.
            Win = 0L;

            for(int spin_index = 0; spin_index < win.data.spinEvents.Length; spin_index++) {
                m_GamesCountText.text = "SPINS: " + (spin_index + 1) + "/" + win.data.spinEvents.Length;

                GoldenReelsSideExperience.SpinEvent spin_event = win.data.spinEvents[spin_index];
                GoTweenFlow tweens = new GoTweenFlow();
                for(int j = 0; j < m_Reels.Length; j++) {
                    ReelHolder holder = m_Reels[j];
                    // C# % keeps the dividend's sign, so a reel left at -420 becomes -60; the
                    // tween then starts within one turn instead of piling up angle across spins.
                    holder.reel.RotationX %= 360f;
                    int offset = spin_event.reelsOffset[j];
                    GoTweenConfig config = new GoTweenConfig();
                    // The end angle is absolute: one full backward turn plus 30 degrees per offset
                    // step, so offset 2 ends at -420. Each later reel gets half a second more, so
                    // the reels stop one after another.
                    config.floatProp("RotationX", -360f - 30 * (offset), false);
                    config.easeType = GoEaseType.BackOut;

                    GoTween reel_tweener = Go.to(holder.reel, 3f + 0.5f * j, config);
                    // Recorded so the line win code can add rows to it and reach the landed symbol
                    // through the ring's index wrap.
                    m_Reels[j].offset = offset;

                    reel_tweener.easeType = GoEaseType.BackOut;
                    tweens.insert(0f, reel_tweener);
                }
                tweens.play();
                yield return StartCoroutine(tweens.waitForCompletion());

                if(spin_event.lineWins.Length > 0) {
                    m_LineWinTextObject.SetActive(true);
                    float iteration_duration = 0.75f;

                    foreach(GoldenReelsSideExperience.LineWin line_win in spin_event.lineWins) {
                        GoTweenFlow line_tweens = new GoTweenFlow();
                        int stacked_symbol_count = 0;
                        // Walks reel by reel; line_win.line[j] is used as the row on reel j, and
                        // getSymbolObject wraps offset plus row into the ring.
                        for(int j = 0; j < line_win.symbols.Length; j++) {
                            ReelHolder holder = m_Reels[j];
                            GameObject symbol = holder.reel.getSymbolObject(holder.offset + line_win.line[j]);

                            GoTweenConfig translate_config = new GoTweenConfig();
                            // Raises the emission color of the symbol's material and lifts it 40
                            // units over iteration_duration.
                            translate_config.materialColor(m_LineWinHighLightColor * 3f, "_EmissionColor");
                            translate_config.localPosition(new Vector3(0f, 40.0f, 0.0f));
                            translate_config.easeType = GoEaseType.SineInOut;

                            GoTween symbol_tweener = Go.to(symbol.transform, iteration_duration, translate_config);
                            line_tweens.insert(0f, symbol_tweener);

                            // Each wild stacked on a lifted symbol glows in turn, then on
                            // completion spawns a particle at the wild's pose and destroys it;
                            // Clear then drops them so later lines or spins do not replay them.
                            if(stacked_symbols.ContainsKey(symbol)) {
                                List<GameObject> stacked = stacked_symbols[symbol];
                                for(int k = 0; k < stacked.Count; k++) {
                                    GameObject stacked_symbol = stacked[k];
                                    GoTweenConfig particle_config = new GoTweenConfig();
                                    particle_config.materialColor(m_StackedSymbolHightLightColor * 3f, "_EmissionColor", true);
                                    particle_config.easeType = GoEaseType.CircInOut;

                                    GoTween particle_color_tweener = Go.to(stacked_symbol, iteration_duration, particle_config);
                                    particle_color_tweener.setOnCompleteHandler((t) => {
                                        GameObject particle = GameObject.Instantiate(m_StackedWildParticlePrefab);
                                        GameObject stacked_symbol_obj = (GameObject)((GoTween)t).target;

                                        particle.transform.parent = transform;
                                        particle.transform.position = stacked_symbol_obj.transform.position;
                                        particle.transform.rotation = stacked_symbol_obj.transform.rotation;
                                        particle.transform.Rotate(new Vector3(90f, 0f), Space.Self);
                                        GameObject.Destroy(stacked_symbol_obj);
                                    });

                                    // Particles are staggered one iteration apart across the whole
                                    // line, after the lift. With 0.75 seconds, two wilds on the
                                    // first symbol start at 0.75 and 1.5, and one wild on the next
                                    // symbol starts at 2.25 because stacked_symbol_count is then
                                    // 2.
                                    line_tweens.insert(iteration_duration + (k + stacked_symbol_count) * iteration_duration, particle_color_tweener);
                                }
                                stacked_symbol_count += stacked.Count;
                                stacked.Clear();
                            }
                        }

                        GoTweenConfig win_config = new GoTweenConfig();
                        // The target is fixed when built as the current Win plus this line's
                        // amount, so each line adds onto the total already shown.
                        win_config.addTweenProperty(new LongTweenProperty("Win", line_win.win + Win));
                        win_config.easeType = GoEaseType.ExpoInOut;
                        // Starts with the particle sequence and runs one iteration past the last
                        // wild: with three wilds the last one finishes at 3.0 and the count ends
                        // at 3.75.
                        line_tweens.insert(iteration_duration, Go.to(this, iteration_duration + iteration_duration * stacked_symbol_count, win_config));

                        line_tweens.play();
                        yield return StartCoroutine(line_tweens.waitForCompletion());

                        line_tweens = new GoTweenFlow();
                        // Returns the same symbols to their rest position and black emission
                        // before the next line win.
                        for(int j = 0; j < line_win.symbols.Length; j++) {
                            ReelHolder holder = m_Reels[j];
                            GameObject symbol = holder.reel.getSymbolObject(holder.offset + line_win.line[j]);

                            GoTweenConfig translate_config = new GoTweenConfig();
                            translate_config.materialColor(Color.black, "_EmissionColor");
                            translate_config.localPosition(new Vector3(0f, 0.0f, 0.0f));
                            translate_config.easeType = GoEaseType.SineInOut;

                            GoTween symbol_tweener = Go.to(symbol.transform, iteration_duration, translate_config);
                            line_tweens.insert(0f * stacked_symbol_count, symbol_tweener);
                        }
                        line_tweens.play();
                        yield return StartCoroutine(line_tweens.waitForCompletion());
                    }
                }

                // Skipped after the last spin event, since no later spin could use new wilds.
                if(spin_index < win.data.spinEvents.Length - 1) {
                    GoTweenFlow stacked_wilds_tweens = new GoTweenFlow();
                    for(int j = 0; j < spin_event.set.REEL_COUNT; j++) {
                        ReelHolder holder = m_Reels[j];
                        for(int k = 0; k < spin_event.set.REEL_SIZE; k++) {
                            GoldenReelsSideExperience.Symbol symbol = spin_event.set.symbols[j][k];
                            // Only type 0 symbols with a positive multiplier get a new stacked
                            // wild; it is placed by the unshifted row k, and stacked_symbols must
                            // already hold that object from the first spin event or the indexer
                            // throws.
                            if(symbol.type == 0 && symbol.multiplier > 0) {
                                GameObject symbol_obj = m_Reels[j].reel.getSymbolObject(k);
                                GameObject stacked_wild = GameObject.Instantiate(m_StackedWildPrefab);
                                stacked_symbols[symbol_obj].Insert(0, stacked_wild);

                                stacked_wild.transform.SetParent(symbol_obj.transform, false);
                                // Spawned high above the symbol and tweened down, landing higher
                                // for larger multipliers: multiplier 1 gives y 357, multiplier 2
                                // gives 379.
                                stacked_wild.transform.localPosition = new Vector3(0f, 1000f, 0f);

                                GoTween tween = GoKitTweenExtensions.localPositionTo(stacked_wild.transform, 1.0f, new Vector3(0f, 355f - 20f + symbol.multiplier * 22f, 0f), false);
                                tween.easeType = GoEaseType.CircInOut;
                                stacked_wilds_tweens.insert(0f, tween);

                                GoTweenConfig particle_config = new GoTweenConfig();
                                particle_config.materialColor(m_StackedSymbolHightLightColor * 3f, "_EmissionColor", true);
                                particle_config.easeType = GoEaseType.CircInOut;

                                // Go.from runs from the highlight color back to the material's
                                // current color, starting at 1.0 once the drop has finished.
                                GoTween particle_color_tweener = Go.from(stacked_wild, 1.0f, particle_config);

                                stacked_wilds_tweens.insert(1.0f, particle_color_tweener);
                            }
                        }
                    }
                    stacked_wilds_tweens.play();
                    yield return StartCoroutine(stacked_wilds_tweens.waitForCompletion());
                }

                // A short pause before the next spin event; the line win text stays hidden until
                // the next spin's line wins show it.
                yield return new WaitForSeconds(0.5f);
                m_LineWinTextObject.SetActive(false);
            }

            foreach(ReelHolder holder in m_Reels) {
                // One sand particle per reel, shifted by the reel's world position.
                GameObject particle = GameObject.Instantiate(m_SandParticlePrefab);
                particle.transform.position += holder.reel.transform.position;
                particle.transform.parent = transform;
            }
            m_GamesCountTextObject.SetActive(false);

            m_EnviromentAnimations.Play("GR_ExitAnim");
            while(m_EnviromentAnimations.isPlaying) {
                yield return null;
            }

            // Removes wilds still stacked when the feature ends; those consumed by line wins were
            // already destroyed and removed from their lists.
            foreach(List<GameObject> stacked_from_reel in stacked_symbols.Values) {
                foreach(GameObject stacked in stacked_from_reel) {
                    Destroy(stacked);
                }
            }

            // Restores the machine view, reversing the setup done at the routine's start.
            m_Camera.SetActive(false);
            m_BgObject.SetActive(true);
            m_SymbolCollectionObject.SetActive(true);
            m_GuiObject.SetActive(false);
            m_MachineGui.ShowBars(1.0f);

            SoundManager.sharedManager().crossInSpinSound();
            // The callback gets the result data's win, not the animated Win total.
            onWinEnd(win.data.win);
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd) {
            // Expects a GoldenReelsWin, the type hasSideExperienceToDisplay tests for; the as-cast
            // gives null for any other IWin.
            StartCoroutine(mainRoutine(win as GoldenReelsWin, onWinEnd));
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {
        }

        public void DisplaySideExperienceOnSpinEnd() {
        }

        public void DisplayInitialState(ResultSet spinResult) {
        }

        public void DisplayInitialState(CompositeResultSet compResultSet) {
        }

        public bool hasSideExperienceToDisplay(IWin win) {
            // The && short-circuits, so the ISideExperienceWin cast runs only for side experience
            // wins.
            return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.GOLDEN_REELS_WIN;
        }

        public bool shouldPromptProgressLossOnExit() {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context) {
            return null;
        }

        public void OnMachineExit() {
        }

    	public void onBetUpPressed(){
    	}

    	public void onBetDownPressed(){
    	}

    	public void onMaxBetPressed(){
    	}

        public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue {
            get {
                return null;
            }
            set{}
        }
            
        public bool shouldDisableQuickSpin{
            get {
                return false;
            }
        }

        public bool shouldDisableStopSpin {
            get {
                return false;
            }
        }
            
        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
        #endregion

        /// <summary>
        /// Pairs a CircularReel with the offset from the latest spin event.
        /// </summary>
        class ReelHolder {
            public CircularReel reel;
            public int offset;
        }
    }
}
