/*
 * Drives one falling coin or coin bag in the vault bonus. The spawner sets its score, which picks
 * the sprite, the collider size and a random fall time, and starts a tween that drops and spins
 * the object. When its trigger touches another collider it destroys itself. If that collider's
 * object is named treasureBox, it first plays a hit sound and adds its score through the
 * VaultController singleton.
 */
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class VaultCoinController : MonoBehaviour
    {
        /// <summary>
        /// Collider radius and Y offset used when the score shows a coin; the bag pair below is
        /// used for bags.
        /// </summary>
        public float coinRadius;
        public float coinYPosition;
        public float bagRadius;
        public float bagYPosition;
        public AudioClip coinHit;
        public AudioClip bagHit;
        private const float COIN_FALLING_DURATION_MIN = 1.7f;
        private const float COIN_FALLING_DURATION_MAX = 2.2f;
        private const float BAG_FALLING_DURATION_MIN = 1.2f;
        private const float BAG_FALLING_DURATION_MAX = 1.7f;
        private const float SPEED_TOLERANCE = 40;
        private const float ANGULAR_VELOCITY_RANGE = 150;
        private const float RELATIVE_FALLING_ALTITUDE = -1000;
        private CircleCollider2D circleCollider;
        private tk2dSprite sprite;
        private int score;
        private Rigidbody2D rigidbody;
        /// <summary>
        /// Set by SetBagImage or SetCoinImage, and chooses which hit sound plays on a catch.
        /// </summary>
        private bool isCoin;

        private void Awake()
        {
            sprite = gameObject.GetComponent<tk2dSprite>();
            circleCollider = GetComponent<CircleCollider2D>();
            rigidbody = gameObject.GetComponent<Rigidbody2D>();
        }

        private void Start()
        {

        }

        private void Update()
        {
        }

        /// <summary>
        /// Any trigger contact destroys this object, but only a contact with treasureBox scores.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.name == "treasureBox")
            {

                if (isCoin)
                {
                    SoundManager.sharedManager().playEffect(coinHit);
                }
                else
                {
                    SoundManager.sharedManager().playEffect(bagHit);
                }
                VaultController.instance.AddScore(score);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Scores above 50, and 25, show a bag, and other scores below 50 show a coin. Exactly 50
        /// picks either one with equal odds. For example, 10 gives coin-10-hd and 25 gives
        /// coinbag-25-hd.
        /// </summary>
        public void SetScore(int value)
        {
            score = value;

            if (score > 50 || score == 25)
            {
                SetBagImage(score);
            }
            else if (score < 50)
            {
                SetCoinImage(score);
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    SetCoinImage(score);
                }
                else
                {
                    SetBagImage(score);
                }
            }
        }

        private void SetBagImage(int score)
        {
            sprite.SetSprite("coinbag-" + score + "-hd");
            circleCollider.radius = bagRadius;
            circleCollider.offset = new Vector2(circleCollider.offset.x, bagYPosition);
            getFallTween(gameObject, UnityEngine.Random.Range(BAG_FALLING_DURATION_MIN, COIN_FALLING_DURATION_MIN)).play();
            isCoin = false;
        }

        private void SetCoinImage(int score)
        {
            sprite.SetSprite("coin-" + score + "-hd");
            circleCollider.radius = coinRadius;
            circleCollider.offset = new Vector2(circleCollider.offset.x, coinYPosition);
            getFallTween(gameObject, UnityEngine.Random.Range(COIN_FALLING_DURATION_MIN, COIN_FALLING_DURATION_MAX)).play();
            isCoin = true;
        }

        /// <summary>
        /// Both tweens are inserted at time 0, so over the same duration the object falls 1000
        /// units below where it starts and turns by a random whole angle from -180 to 180 degrees.
        /// Callers must call play on the returned flow.
        /// </summary>
        private GoTweenFlow getFallTween(GameObject gameObj, float duration)
        {
            GoTween positionTween = gameObj.transform.positionTo(duration, new Vector3(0, RELATIVE_FALLING_ALTITUDE, 0), true);

            GoTween AngularVelocityTween = gameObj.transform.eulerAnglesTo(duration, new Vector3(0,0,UnityEngine.Random.Range(-180,181)), true);

            GoTweenFlow flow = new GoTweenFlow();

            flow.insert(0, positionTween);
            flow.insert(0, AngularVelocityTween);

            return flow;
        }
    }
}
