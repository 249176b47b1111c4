/*
 * Runs the flying-sack screen. A sack follows a path across the screen, and the player taps it to
 * collect a coin amount that was set beforehand. A tap stops the path tween, shows "+amount"
 * rising, fires 20 coins along a curve toward the target position and then closes with (amount,
 * true). If the sack reaches the end of its path without a tap, the screen closes with (0, false).
 * The caller should pass the target position, the amount and the close action before StartMoving.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace MelriRia
{
	public class EmperorFlyingSack : MonoBehaviour, IFlyingSackScreen
	{
		public GameObject scoreTextObj;
		private ITextComponent scoreText;

		public GameObject m_SackObject;
		public GameObject coinPrefab;
		public AudioClip pressedSound;
		private Vector3 shootingCoinMidPoint;
		public ParticleSystem particles;
		public GoDummyPath sackPath;
		public GameObject m_instructionsScreen;

		private Vector3 m_coinTargetPosition;
		private long m_coinAmount;

		private Screen screen;
		private Animator sackAnimator;
		private System.Action<long, bool> onClosed;
		private bool m_sackWasPressed = false;
		public float sackSpeed = 1000;
		private GoSpline m_spline;
		private tk2dUIItem button;
		private GoTween pathTween;

		void Awake()
		{
			SoundManager.sharedManager().stopSpinSound();
			screen = GetComponent<Screen>();
			scoreTextObj.SetActive(false);
			m_sackWasPressed = false;
			m_coinAmount = 0;
			
			// On first run the key is missing, so it is written and the instructions stay visible.
			// On later runs a stored "yes" hides them.
			if (PlayerPreferencesWriter.HasKey("seen flying sack instructions"))
			{
				if (PlayerPreferencesWriter.GetString("seen flying sack instructions") == "yes")
				{
					
					m_instructionsScreen.SetActive(false);
				}
			}
			else
			{
				PlayerPreferencesWriter.SetString("seen flying sack instructions", "yes");
				PlayerPreferencesWriter.Save();
			}
			
			sackAnimator = m_SackObject.GetComponentInChildren<Animator>();
			scoreText = (ITextComponent) scoreTextObj.GetComponent(typeof (ITextComponent));
			button = m_SackObject.GetComponentInChildren<tk2dUIItem>();
			button.OnDown += this.startEndSequence;
		}

		/// <summary>
		/// m_sackWasPressed makes this run once; a second tap, or a path completion after the tap,
		/// does nothing.
		/// </summary>
		private void startEndSequence()
		{
			if (!m_sackWasPressed)
			{
				m_instructionsScreen.SetActive(false);
				m_sackWasPressed = true;
				if (pathTween != null)
				{
					// Removing the tween's properties stops the sack where it was tapped.
					pathTween.clearTweenProperties();
				}
				particles.Stop();
				Vector3 position = m_SackObject.gameObject.transform.position;
				StartCoroutine("endSequence", position);
			}
		}

		private IEnumerator endSequence(Vector3 position)
		{
			SoundManager.sharedManager().playEffect(pressedSound);
			showWin(m_coinAmount);

			float duration = shotCoinsAtBalacne();
			yield return new WaitForSeconds(duration);

			onClose();
		}

		private float shotCoinsAtBalacne()
		{
			int num = 20;
			float durationPerCoin = 0.25f;
			float delayPerCoin = 0.1f;

			StartCoroutine(this.shootingRoutine(m_SackObject.transform.position, shootingCoinMidPoint,
				m_coinTargetPosition,
				durationPerCoin, delayPerCoin, num, this.coinPrefab));

			// The last coin starts after (num - 1) delays and then flies for one coin duration: 19
			// * 0.1 + 0.25 = 2.15 s before onClose.
			float duration = (num - 1)*delayPerCoin + durationPerCoin;

			return duration;
		}

		//
		// public interface functions
		//

		public void informAboutCoinTargetPosition(Vector3 targetPosition)
		{
			// The target keeps the sack's z so coins travel in its plane. The midpoint lies 50
			// left and 10 up of the target, which gives the coin path its curve.
			m_coinTargetPosition =
				new Vector3(targetPosition.x, targetPosition.y, m_SackObject.gameObject.transform.position.z);
			shootingCoinMidPoint = m_coinTargetPosition + new Vector3(-50.0f, 10.0f, 0);
		}

		//
		// this starts the actual movement
		//

		public void StartMoving()
		{
			StartCoroutine(startMovingRoutine());
		}

		private IEnumerator startMovingRoutine()
		{
			// The short delay lets a tap made right away cancel the movement before the path is
			// built.
			yield return new WaitForSeconds(0.2f);
			if (m_sackWasPressed)
			{
				yield break;
			}

			// The path nodes are overwritten in place with the sack's z.
			var path = sackPath.nodes;
			for (var i = 0; i < path.Count; i++)
			{
				path[i] = new Vector3(path[i].x, path[i].y, m_SackObject.transform.position.z);
			}

			m_spline = new GoSpline(path);
			m_spline.buildPath();
			// The speed is in units per second, so a path 3000 long at 1000 takes 3 s.
			float duration = m_spline.pathLength/sackSpeed;

			pathTween = m_SackObject.transform.FollowPath(duration, m_spline);
			pathTween.setOnCompleteHandler(tween =>
			{
				if (!m_sackWasPressed)
				{
					screen.Close(delegate
					{
						if (onClosed != null)
						{
							onClosed(0, false);
						}
					});
				}
			});
			Go.addTween(pathTween);
		}

		public void setOnClosedAction(System.Action<long, bool> action)
		{
			onClosed = action;
		}

		/// <summary>
		/// totalBet is accepted but not used.
		/// </summary>
		public void setInitialCoinAmount(long coinAmount, long totalBet)
		{
			m_coinAmount = coinAmount;
		}

		public void onClose()
		{
			screen.Close();
			if (onClosed != null)
			{
				onClosed(m_coinAmount, true);
			}
		}

		private void showWin(long amount)
		{
			scoreTextObj.SetActive(true);
			scoreText.text = "+" + amount;
			scoreTextObj.transform.position = m_SackObject.transform.position + new Vector3(0, 0, -3.0f);
			var config = new GoTweenConfig();
			config.setEaseType(GoEaseType.QuadIn);
			// A relative move of 100 units up, applied together with the 3 s fade; on completion
			// the label is hidden.
			var propertyPosition = new PositionTweenProperty(new Vector3(0, 100, 0), true, true);
			config.addTweenProperty(propertyPosition);
			config.setEaseType(GoEaseType.ExpoOut);
			float fadeOutSeconds = 3f;
			var tween = new GoTween(scoreText.transform, fadeOutSeconds, config, t => scoreTextObj.SetActive(false));

			var textMeshPro = scoreTextObj.GetComponent<TextMeshPro>();
			if (textMeshPro != null)
			{
				Go.addTween(textMeshPro.Fade(fadeOutSeconds, 0));
			}

			Go.addTween(tween);
		}

		private IEnumerator shootingRoutine(Vector3 from, Vector3 mid, Vector3 to, float durationPerCoin,
			float delayPerCoin, int numberOfCoins, GameObject coinPrefab)
		{
			var nodes = new List<Vector3>() {from, mid, to};
			var spline = new GoSpline(nodes);
			spline.buildPath();
			for (var i = 0; i < numberOfCoins; i++)
			{
				var coin = Instantiate(coinPrefab);
				coin.transform.position = from + new Vector3(0, 0, -0.001f);
				var shootTween = coin.transform.FollowPath(durationPerCoin, spline);


				// Each coin hides itself when it arrives and is destroyed 0.1 s later, playing the
				// balance-hit sound.
				shootTween.setOnCompleteHandler(returningTween =>
				{
					SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
					var target = (Transform) ((GoTween) returningTween).target;
					var currentGameObject = target.gameObject;
					currentGameObject.SetActive(false);
					Destroy(currentGameObject, 0.1f);
				});
				shootTween.easeType = GoEaseType.QuadOut;

				Go.addTween(shootTween);
				yield return new WaitForSeconds(delayPerCoin);
			}
		}
	}
}
