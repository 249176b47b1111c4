/*
 * Runs a bonus in which a sack flies along a scene path and a tap on it collects a stored coin
 * amount. StartMoving sends the sack along the path after a short delay. If the path ends with no
 * tap, the screen closes and reports zero with false. The first tap stops the sack and particles,
 * floats a "+amount" label and fires a stream of coins toward the point given by
 * informAboutCoinTargetPosition. After the last coin lands, it closes and reports the amount with
 * true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]

    public class BonanzaFlyingSack : MonoBehaviour, IFlyingSackScreen {
        public GameObject scoreTextObj;
        private ITextComponent scoreText;
        
        public float sackSpeed = 1000f;
        public GameObject m_SackObject;
        public GameObject coinPrefab;
        public AudioClip pressedSound;
        public GameObject particlesObj;
        private Vector3 shootingCoinMidPoint;
        private IParticleSystem particles;
        public GoDummyPath sackPath;
        public GameObject m_instructionsScreen;
        
        private Vector3 m_coinTargetPosition;
        private long m_coinAmount;
        private Screen screen;
        private Animator sackAnimator;
        private System.Action<long, bool> onClosed;

        /// <summary>
        /// Set on the first tap; it blocks further taps, stops a late StartMoving from starting the
        /// path and keeps the path's end from closing the screen.
        /// </summary>
        private bool m_sackWasPressed;
        
        private GoSpline m_spline;
        private tk2dUIItem button;
        private GoTween pathTween;
        
        void Awake() {
            SoundManager.sharedManager().stopSpinSound();
            screen = GetComponent<Screen>();
            scoreTextObj.SetActive(false);
            m_sackWasPressed = false;
            m_coinAmount = 0;
            
            // On the first run the key is missing, so the overlay stays visible and the key is
            // saved; later runs find "yes" and hide it.
            if(PlayerPreferencesWriter.HasKey("seen flying sack instructions")) {
                if(PlayerPreferencesWriter.GetString("seen flying sack instructions") == "yes") {
                    m_instructionsScreen.SetActive(false);
                }
            }
            else {
                PlayerPreferencesWriter.SetString("seen flying sack instructions", "yes");
                PlayerPreferencesWriter.Save();
            }
            sackAnimator = m_SackObject.GetComponentInChildren<Animator>();
            scoreText = (ITextComponent)scoreTextObj.GetComponent(typeof(ITextComponent));
            particles = (IParticleSystem)particlesObj.GetComponent(typeof(IParticleSystem));
            button = m_SackObject.GetComponentInChildren<tk2dUIItem>();
            button.OnDown += startEndSequence;
        }
        
        void startEndSequence() {
            if(m_sackWasPressed == false) {
                //stop path tween
                m_instructionsScreen.SetActive(false);
                m_sackWasPressed = true;
                if(pathTween != null) {
                    // Clearing the tween's properties stops it moving the sack, so the coins start
                    // from where it was tapped.
                    pathTween.clearTweenProperties();
                }
                particles.Stop();
                Vector3 currentSackPosition = m_SackObject.gameObject.transform.position;
                // Started by name so one argument can be passed; the string must match the
                // coroutine's method name.
                StartCoroutine("endSequence", currentSackPosition);
            }
        }
        
        IEnumerator endSequence(Vector3 position) {
            SoundManager.sharedManager().playEffect(pressedSound);
            showWin(m_coinAmount);
            float duration = shotCoinsAtBalacne();
            yield return new WaitForSeconds(duration);
            onClose();
        }
        
        private float shotCoinsAtBalacne() {
            // With 20 coins launched 0.1 s apart and 0.25 s each, the last lands at 19 × 0.1 +
            // 0.25 = 2.15 s, the wait endSequence uses before closing.
            int numberOfCoins = 20;
            float durationPerCoin = 0.25f;
            float delayPerCoin = 0.1f;
            
            StartCoroutine(
                shootingRoutine(
                    m_SackObject.transform.position, 
                    shootingCoinMidPoint, 
                    m_coinTargetPosition, 
                    durationPerCoin, 
                    delayPerCoin, 
                    numberOfCoins, 
                    coinPrefab
                    )
                );
            
            //calculate delay
            float duration = ((((float)numberOfCoins) - 1f) * delayPerCoin) + durationPerCoin;
            return duration;
        }
        
        public void informAboutCoinTargetPosition(Vector3 targetPosition) {
            // The target keeps the sack's z so coins travel in its plane, and the midpoint 50 left
            // and 10 up bends their path; until this is called both points are zero vectors.
            m_coinTargetPosition = new Vector3(targetPosition.x, targetPosition.y, m_SackObject.gameObject.transform.position.z);
            shootingCoinMidPoint = m_coinTargetPosition + new Vector3(-50f, 10f, 0f);
        }
        
        public void StartMoving() {
            StartCoroutine(startMovingRoutine());
        }

        IEnumerator startMovingRoutine() {
            yield return new WaitForSeconds(0.2f);
            if(m_sackWasPressed) {
                yield break;
            }
            List<Vector3> nodes = sackPath.nodes;
            for(int i = 0; i < nodes.Count; ++i){
                // Nodes are flattened to the sack's z so following the path never moves it in
                // depth.
                nodes[i] = new Vector3(nodes[i].x, nodes[i].y, m_SackObject.transform.position.z);
            }
            m_spline = new GoSpline(nodes);
            m_spline.buildPath();
            // Constant speed: a 2000-unit path at the default 1000 units per second takes 2 s.
            float duration = m_spline.pathLength / sackSpeed;
            pathTween = m_SackObject.transform.FollowPath(duration, m_spline);
            pathTween.setOnCompleteHandler( tween => {
                if(m_sackWasPressed == false) {
                    // Only an untapped sack closes here, reporting no coins and false; a tapped
                    // sack closes through onClose.
                    screen.Close(delegate {
                        if(onClosed != null) {
                            onClosed(0, false);
                        }
                    });
                }
            });
            Go.addTween(pathTween);
        }
        
        public void setOnClosedAction(System.Action<long, bool> action){
            onClosed = action;
        }
        
        public void setInitialCoinAmount(long coinAmount, long totalBet) {
            m_coinAmount = coinAmount;
        }
        
        public void onClose() {
            // Unlike the path-end case, the callback runs right away rather than after the close
            // finishes.
            screen.Close();
            if(onClosed != null){
                onClosed(m_coinAmount, true);
            }
        }
        
        private void showWin(long amount) {
            scoreTextObj.SetActive(true);
            scoreText.text = "+" + amount;
            scoreTextObj.transform.position = m_SackObject.transform.position + new Vector3(0f, 0f, -3f);
            
            var config = new GoTweenConfig();
            config.setEaseType(GoEaseType.ExpoInOut);
            // Moves the label 100 units up from its start in local position; QuadOut, set last, is
            // the ease in effect.
            var posTweenProp = new PositionTweenProperty(new Vector3(0f, 100f, 0f), true, true);
            config.addTweenProperty(posTweenProp);
            config.setEaseType(GoEaseType.QuadOut);
            float duration = 3.0f;
            // The last argument is the complete handler, which hides the label after 3 s.
            var t = new GoTween(scoreText.transform, duration, config, tween => {
                scoreTextObj.SetActive(false);
            });
            
            var pennyText = scoreTextObj.GetComponent<TMPro.TextMeshPro>();
            if(pennyText != null) {
                Go.addTween(pennyText.Fade(duration, 0));
            }
            Go.addTween(t);
        }
        
        IEnumerator shootingRoutine(Vector3 from, Vector3 mid, Vector3 to, float durationPerCoin, float delayPerCoin, int numberOfCoins, GameObject coinPrefab) {
            List<Vector3> nodes = new List<Vector3> (){ from, mid, to };
            // One spline is built and shared by every coin.
            GoSpline spline = new GoSpline(nodes);
            spline.buildPath();
            
            for(int i = 0 ; i < numberOfCoins; i++) {
                
                GameObject coin = Instantiate(coinPrefab) as GameObject;
                // The tiny z offset keeps each new coin off the sack's exact depth.
                coin.transform.position = from + new Vector3(0, 0, -0.001f);
                GoTween shootTween = coin.transform.FollowPath(durationPerCoin, spline);
                
                // Each coin plays the hit sound on arrival, is hidden at once and is destroyed 0.1
                // s later.
                shootTween.setOnCompleteHandler( returningTween => {
                    SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
                    Transform returningTransform = (Transform)returningTween.target;
                    GameObject temp = returningTransform.gameObject;
                    temp.SetActive(false);
                    Destroy(temp, 0.1f);
                });
                
                shootTween.easeType = GoEaseType.ExpoOut;
                Go.addTween(shootTween);
                yield return new WaitForSeconds(delayPerCoin);
            }
        }
    }
}
