/*
 * Runs the skeleton-smashing bonus, with bonusCamera rendering the scene into a texture shown on
 * m_ScreenRenderer. StartBonus splits the win into a list of prize indices. The go button shrinks
 * the instructions, hooks up the holes and starts the spawner. A click is ray-cast through
 * bonusCamera to an IClickableButton, and a hole click makes the hammer slam that hole. Every
 * spawned skeleton hears every slam, and skeletonDestroyed hands out the next prize. The last list
 * entry ends the round: skeletons stop, the hammer leaves, and endGame counts up the final amount
 * before the screen closes and onBonusEnd receives it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses  {

    public class SkeletonSmashBonus : AbstractBonus {
        
        public System.Action<int> onBonusEnd;
        
        private RenderTexture m_TargetTexture;
        
        public List<HoleController> holes;
        
        [SerializeField]
        private MeshRenderer m_ScreenRenderer;
        
        /// <summary>
        /// Prize values; their positions in items, 0 to 2, are the indices stored in
        /// winItemsDataList and used with winItemPrefabs.
        /// </summary>
        private const int COIN_SCORE = 25;
        private const int CHALICE_SCORE = 50;
        private const int TREASURE_CHEST_SCORE = 75;
        /// <summary>
        /// Prize indices in award order; the final entry is always 3, the closing prize, which has
        /// no score value.
        /// </summary>
        private List<int> winItemsDataList;
        public List<GameObject> winItemPrefabs;
        
        private List<int> items;
        public GameObject background;
        //all of the skeletons
        public SkeletonSpawner skeletonSpawner;
        private List<GameObject> generatedItems;
        private float amountPerSkeleton;

        public int maxSkeletonsToHit;
        public HammerController hammer;
        public GameObject instructionScreen;
        public GameObject instructions;
        public ClickButton goButton;
        public GameObject darkenLayer;

        //track our win for display purposes
        private int score;
        public TMPro.TextMeshPro scoreTextObject;

        private float finalWinAmount;
        private float _finalWinAmount;
        public GameObject finalScore;
        public TMPro.TextMeshPro finalScoreTextObject;
        public float finalWinProp {
            get {
                return _finalWinAmount;
            }
            set {
                _finalWinAmount = value;
                finalScoreTextObject.text = Tools.getNumericFormatString(_finalWinAmount);
            }
        }
        
        public GameObject finalScoreAmount;


        //start inside the instuctions screen and move out when we start the game
        //move into the middle when we are done and display the amount won

        public Camera bonusCamera;

        private void Awake()
        {
            // The texture size matches the 1136 by 768 values used in Update.
            m_TargetTexture = new RenderTexture(1136, 768, 24, RenderTextureFormat.ARGB32);
            bonusCamera.targetTexture = m_TargetTexture;
            
            items = new List<int>();
            items.Add(COIN_SCORE);
            items.Add(CHALICE_SCORE);
            items.Add(TREASURE_CHEST_SCORE);
            
            goButton.clicked += startGame;
            skeletonSpawner.itemGenerated += itemGenerated;
            hammer.hammerFinishSlam += onHammerSlammed;
            generatedItems = new List<GameObject>();
        }
        
        
        public AudioClip backGroundMusic;
        public AudioClip winBonusSound;
        public AudioClip snakeSound;
        
        private Screen screen;
        
        private void Start() {
            screen = this.GetComponent<Screen>();
            // Shows the bonus camera's output on the screen mesh.
            m_ScreenRenderer.sharedMaterial.SetTexture ("_MainTex", m_TargetTexture);
            showInstructions();
            SoundManager.sharedManager().crossInBackgroundMusic(backGroundMusic);
        }
        
        void Update() {
            // Refreshed every frame from score, which grows only as prizes reach the score text.
            scoreTextObject.text = score.ToString();
            if(Input.GetMouseButtonDown(0)) {
                float ratioW = 1136f / UnityEngine.Screen.currentResolution.width;
                float ratioH = 768f / UnityEngine.Screen.currentResolution.height;
                
                Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                // The click is mapped through the main camera to world space, and those world x
                // and y are then used as a screen point for bonusCamera, whose view is drawn on
                // the screen mesh.
                Vector3 mouseInWorldCoordinates = Camera.main.ScreenToWorldPoint(mousePos);
              
                Ray ray = bonusCamera.ScreenPointToRay(new Vector2(mouseInWorldCoordinates.x, mouseInWorldCoordinates.y));

                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) {
                    if (hit.collider != null && hit.collider.gameObject != null) {
                        // Holes implement IClickableButton, so hole clicks reach slamHammer once
                        // startGame subscribes it.
                        var clickable = hit.collider.gameObject.GetComponent<IClickableButton>();
                        if (clickable != null) {
                            clickable.Clicked();
                        }
                    }
                }
            }
        }

        private int resultsIndex;
        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd) {
            finalWinAmount = scoreAmount;
            this.onBonusEnd = onBonusEnd;
            generateItems(scoreAmount);
        }
        
        
        private void generateItems(int score) {
            winItemsDataList = new List<int>();
            // Trace for 100: a chest leaves 25; a second chest gives -50, so it is taken back and
            // swapped for a chalice (-25), which is in turn swapped for a coin, leaving 0 and the
            // list [2, 0].
            while(score > 0) {
              
                
                // Each pass draws one of the three prize values at random.
                var index = UnityEngine.Random.Range(0, items.Count); 
                switch(items[index]) {
                    case COIN_SCORE:
                        winItemsDataList.Add(0);
                        score -= COIN_SCORE;
                        break;
                    case CHALICE_SCORE:
                        winItemsDataList.Add(1);
                        score -= CHALICE_SCORE;
                        break;
                    case TREASURE_CHEST_SCORE:
                        winItemsDataList.Add(2);
                        score -= TREASURE_CHEST_SCORE;
                        break;
                }
                // On overshoot the drawn prize is taken back and a cheaper one is tried: a chest
                // becomes a chalice, and a chalice that still overshoots becomes a coin.
                if(score < 0) {
                    winItemsDataList.RemoveAt(winItemsDataList.Count - 1);
                    bool replaced = false;
                    var current = items[index];
                    if (current == TREASURE_CHEST_SCORE) {
                        current = CHALICE_SCORE;
                        score += TREASURE_CHEST_SCORE;
                        winItemsDataList.Add(1);
                        score -= CHALICE_SCORE;
                        replaced = true;
                    }
                    if(score < 0 && current == CHALICE_SCORE) {
                        score += CHALICE_SCORE;
                        if (replaced) {
                            winItemsDataList.RemoveAt(winItemsDataList.Count - 1);
                        }
                        winItemsDataList.Add(0);
                        score -= COIN_SCORE;
                    }
                } 
            }
            // Index 3 is the closing prize; with a win of 0 it is the only entry.
            winItemsDataList.Add(3);
        }
        
        private void showInstructions() {
            darkenLayer.SetActive(true);
        } 
        
        private void hideInstructions() {
            instructions.SetActive(false);
            goButton.gameObject.SetActive(false);
        }
        
        private void showFinalScore() {
            darkenLayer.SetActive(true);
            finalScore.SetActive(true);
            instructionScreen.SetActive(true);
        }

        void OnDestroy() {
            Destroy(m_TargetTexture);
        }
        
        private void startGame() {
            // Holes only start slamming after the instruction screen has finished shrinking.
            var scaleDown = instructionScreen.transform.scaleTo(0.3f, Vector3.zero);
            scaleDown.setOnCompleteHandler( (AbstractGoTween TweenTest) => {
                instructionScreen.SetActive(false);
                darkenLayer.SetActive(false);
                foreach(var hole in holes) {
                    hole.clicked += slamHammer; 
                }
                hammer.resetHammerPosition();
                // From here on, skeletons arrive through itemGenerated.
                skeletonSpawner.StartSpawn(null);
            });
        }
        
        //stop the spawner and reveal the score
        public void endGame() {
            hideInstructions();
            showFinalScore();
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            SoundManager.sharedManager().playEffectFromClip(winBonusSound);
            // The chain first grows the instruction screen back in 0.3 s, then counts finalWinProp
            // up from 0 to finalWinAmount over 1.5 s.
            var actionSequence = new GoTweenChain();
            var scaleUp = instructionScreen.transform.scaleTo(0.3f, Vector3.one);
            
            var amount = finalWinAmount;
            
            var instructionConfig = new GoTweenConfig ();
            instructionConfig.setEaseType(GoEaseType.Linear);
            
            FloatTweenProperty displayedScoreTween = new FloatTweenProperty("finalWinProp", amount);
            instructionConfig.addTweenProperty(displayedScoreTween);
            amountCounterTween = new GoTween(this, 1.5f, instructionConfig, 
                                         tween3 => {
            
            
            });
            amountCounterTween.setOnCompleteHandler(tween2 => {
                isAnimationComplete = true;
                StartCoroutine(finishGame());
            });

            actionSequence.append(scaleUp);
            actionSequence.append(amountCounterTween);
            actionSequence.play();
        }


        private bool isAnimationComplete;
        
        private IEnumerator finishGame() {
            // Three seconds after the count ends the screen is closed, and onBonusEnd is called
            // right after Close starts rather than from its callback.
            yield return new WaitForSeconds(3f);
            
            screen.Close(() => {
            });

            onBonusEnd((int)finalWinAmount);
        }


        private void itemGenerated(GameObject item) {
            var skeleton = item.GetComponent<SkeletonController>();
            skeleton.destroyed += skeletonDestroyed;
            // Every skeleton hears every slam; crush itself filters by hole index and readiness.
            hammer.hammerStartSlam += skeleton.crush;
            generatedItems.Add(item);
        }

        private bool isFinished;

        private void slamHammer (GameObject hole) {
            // After the last prize, clicks on holes no longer move the hammer.
            if (!isFinished) {
                var holeController = hole.GetComponent<HoleController> ();
                hammer.SlamTarget (holeController.holeIndex);
            }
        }
        private void onHammerSlammed() {
            // Shakes this bonus object for 0.5 s with a (2, 2, 0) amplitude after each finished
            // slam.
            GoTween hammerHit = transform.shake(0.5f, new Vector3(2, 2, 0));
        }


        private GoTween amountCounterTween;

        
        //taking our random item we'll generate a gameObject to display
        //show the win amount and send it to the score holder
        private void skeletonDestroyed(int holeindex, GameObject skeleton) {
            var skeletonController = skeleton.GetComponent<SkeletonController>();
            var itemHolder = skeleton.transform.parent;
            // Bottom of the skeleton in its parent's space, where the prize appears.
            var bottomOfSkeleton = skeleton.transform.localPosition.y - skeleton.GetComponent<SpriteRenderer>().bounds.extents.y;
            var bottomOfSkeletonPosition = new Vector3(skeleton.transform.localPosition.x, bottomOfSkeleton, skeleton.transform.localPosition.z);
            // resultsIndex picks the prize when the skeleton is destroyed, and it advances only in
            // the non-final branch.
            var prizeClone = Instantiate(winItemPrefabs[winItemsDataList[resultsIndex]]);

            prizeClone.transform.localScale = Vector3.zero;
            prizeClone.transform.parent = itemHolder;
            prizeClone.transform.localPosition = bottomOfSkeletonPosition;
            var moveAwayFromSkeleton = prizeClone.transform.localPositionTo(2.0f, instructionScreen.gameObject.transform.localPosition);
            moveAwayFromSkeleton.easeType = GoEaseType.QuartInOut;
            var growPrize = prizeClone.transform.scaleTo(2f, new Vector3(1.5f, 1.5f, 1f));

            // The last entry, index 3, ends the round instead of scoring, so items is never read
            // with it.
            if (resultsIndex+1 == winItemsDataList.Count) {
                isFinished = true;
                for(int i = 0; i < generatedItems.Count; i++) {
                    if(generatedItems[i] != null) {
                        generatedItems[i].gameObject.GetComponent<SkeletonController>().Stop();
                    }
                }

                hammer.LeaveScreen();


                // After the prize grows for 2 s it is removed, and endGame runs 2 s later.
                growPrize.setOnCompleteHandler( (AbstractGoTween tween) => {
                    SoundManager.sharedManager().playEffectFromClip(snakeSound);
                    Destroy (prizeClone, 2);
                    Invoke("endGame",2f);
                });
            } else {
                var index = resultsIndex;
                // Maps the prize index back to its value, e.g. index 1 gives 50.
                int scoreValue = items[winItemsDataList[index]];
                var floatingScore = Instantiate(scoreTextObject.gameObject);
                floatingScore.transform.SetParent(prizeClone.transform.parent);
                floatingScore.transform.localPosition = prizeClone.transform.localPosition;
                floatingScore.GetComponent<TMPro.TextMeshPro>().text = "+" + scoreValue; 
                // The +value text drifts 200 units up and 10 nearer on z over 2 s, then is
                // destroyed.
                var moveAwayFromPrize = floatingScore.transform.localPositionTo(2f, new Vector3(floatingScore.transform.localPosition.x, floatingScore.transform.localPosition.y + 200.0f, floatingScore.transform.localPosition.z - 10f));
                moveAwayFromPrize.setOnCompleteHandler((AbstractGoTween tween) => {
                    Destroy(floatingScore);
                });

                //only move on to declare the score once we're done growing
                moveAwayFromSkeleton.setOnCompleteHandler( (AbstractGoTween tween) => {
                    //as we shrink, move to the score
                    var moveToScore = prizeClone.transform.localPositionTo(2f, scoreTextObject.gameObject.transform.localPosition);
                    moveToScore.easeType = GoEaseType.QuartInOut;
                    var shrinkPrize = prizeClone.transform.scaleTo(2f, Vector3.zero);
                    
                    // Score rises only when the prize lands on the score text, and the hole gets a
                    // new skeleton at its original position unless the round has ended meanwhile.
                    moveToScore.setOnCompleteHandler( (AbstractGoTween tween2) => { 
                        score += scoreValue;

                        var clone = prizeClone.gameObject;
                        Go.killAllTweensWithTarget(clone.gameObject.transform);
                    	Destroy (prizeClone);
                        
                        if(!isFinished) {
                            skeletonSpawner.SpawnItem(skeletonController.holeIndex, skeletonController.originalPosition);
                        }
                    });


                });

                // Advanced right away, so a second skeleton crushed before this prize lands gets
                // the next entry.
                resultsIndex += 1;
            }
        }
    }
}
