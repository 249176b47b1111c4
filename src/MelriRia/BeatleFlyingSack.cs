/*
 * Runs a bonus screen in which a sack flies along a path until tapped. StartMoving waits briefly
 * and then tweens the sack along a spline built from sackPath. If the path ends without a tap, the
 * screen closes and reports 0 and false. A tap stops the path, shows the win text and fires 20
 * coins along a curve to the target. It then closes the screen and reports the stored amount with
 * true. informAboutCoinTargetPosition and setInitialCoinAmount must be called before the tap,
 * because the coin flight and the reported amount read the fields they set. m_sackWasPressed is
 * shared by the tap, the delayed start and the path-complete handler, so only one of the two
 * endings runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

namespace MelriRia {
	/**
	 * Beatle bonus.
	 */
	public class BeatleFlyingSack : MonoBehaviour, IFlyingSackScreen
	{
		public GameObject scoreTextObj;
		private ITextComponent scoreText;
		public GameObject m_SackObject;
		public GameObject coinPrefab;
		public AudioClip pressedSound;
		private Vector3 shootingCoinMidPoint;
		public float sackSpeed = 1000f;
		public ParticleSystem particles;
		public GoDummyPath sackPath;
		public GameObject m_instructionsScreen;
		private Vector3 m_coinTargetPosition;
		private long m_coinAmount;
		private Screen screen;
		private Animator sackAnimator;
		private Action<long, bool> onClosed;
		private bool m_sackWasPressed;
		private GoSpline m_spline;
		private tk2dUIItem button;
		private GoTween pathTween;

		private void Awake ()
		{
			SoundManager.sharedManager ().stopSpinSound ();

			screen = GetComponent<Screen>();
			scoreTextObj.SetActive(false);
			m_sackWasPressed = false;
			m_coinAmount = 0;

			// Instructions stay visible on the first run. That run writes "yes", so later
			// instances hide them. A stored value other than "yes" leaves them visible.
			if(PlayerPreferencesWriter.HasKey("seen flying sack instructions"))
			{
				if(PlayerPreferencesWriter.GetString("seen flying sack instructions") == "yes")
					m_instructionsScreen.SetActive(false);
			}
			else
			{
				PlayerPreferencesWriter.SetString("seen flying sack instructions", "yes");
				PlayerPreferencesWriter.Save();
			}

			sackAnimator = m_SackObject.GetComponentInChildren<Animator>();
			scoreText = (ITextComponent)scoreTextObj.GetComponent (typeof(ITextComponent) );
			button = m_SackObject.GetComponentInChildren<tk2dUIItem>();
			button.OnDown += startEndSequence;
		}

		private void startEndSequence()
		{
			// Taps after the first are ignored, so the end sequence and coin burst run once.
			if(!m_sackWasPressed)
			{
				m_instructionsScreen.SetActive(false);
				m_sackWasPressed = true;
				// pathTween is still null if the tap comes during startMovingRoutine's 0.2 s
				// delay, before any path tween exists.
				if(pathTween != null)
					pathTween.clearTweenProperties();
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
			// The screen is closed only after the last coin has landed.
			yield return new WaitForSeconds(duration);

			onClose();
		}

		private float shotCoinsAtBalacne()
		{
			int coinsCount = 20;
			float time = 0.25f;
			float delayPerCoin = 0.1f;
			StartCoroutine(shootingRoutine(m_SackObject.transform.position, shootingCoinMidPoint, m_coinTargetPosition, time, delayPerCoin, coinsCount, coinPrefab));
			// The last coin starts after (20 - 1) * 0.1 = 1.9 s and flies for 0.25 s, so the wait
			// is 2.15 s.
			float duration = ((coinsCount - 1) * delayPerCoin) + time;
			return duration;
		}

		public void informAboutCoinTargetPosition(Vector3 targetPosition)
		{
			// The target keeps the sack's z so the coins fly in its depth plane. The midpoint is
			// 50 units left of the target and 10 up, which bends the coin path.
			this.m_coinTargetPosition = new Vector3(targetPosition.x, targetPosition.y, m_SackObject.gameObject.transform.position.z);
			this.shootingCoinMidPoint = m_coinTargetPosition + new Vector3(-50, 10, 0);
		}

		public void StartMoving()
		{
			StartCoroutine(startMovingRoutine());
		}

		private IEnumerator startMovingRoutine()
		{
			yield return new WaitForSeconds(0.2f);
			// A tap during the delay wins, and no path tween is created.
			if(m_sackWasPressed)
				yield break;
			List<Vector3> nodes = sackPath.nodes;
			for (int index = 0; index < nodes.Count; index ++)
			{
				// Every node is moved onto the sack's current z so the spline does not move it in
				// depth.
				nodes[index] = new Vector3(nodes[index].x, nodes[index].y, m_SackObject.transform.position.z);
			}
        	m_spline = new GoSpline (nodes, false);
			m_spline.buildPath ();
			// Speed is in path units per second. For example, a 2000-unit path at the default 1000
			// takes 2 s.
			float duration = m_spline.pathLength/sackSpeed;
			pathTween = m_SackObject.transform.FollowPath(duration, m_spline);
			pathTween.setOnCompleteHandler((AbstractGoTween tween) =>
				{
					// Reaching the end untapped counts as a miss: the screen closes and the
					// callback gets amount 0 and false.
					if(!m_sackWasPressed)
						screen.Close(() =>
								{
									if(onClosed != null)
										onClosed(0, false);
								});
				});
			Go.addTween(pathTween);
		}

		public void setOnClosedAction (Action<long, bool> action)
		{
			onClosed = action;
		}

	    public void setInitialCoinAmount( long coinAmount, long totalBet)
		{
			this.m_coinAmount = coinAmount;
		}

    	public void onClose()
    	{
			// Reports the amount set by setInitialCoinAmount, flagged as a win.
			screen.Close();
			if(onClosed != null)
				onClosed(m_coinAmount, true);
	    }

		private void showWin(long amount)
		{
			scoreTextObj.SetActive(true);
			scoreText.text =  "+" + amount;
			scoreTextObj.transform.position = m_SackObject.transform.position + new Vector3(0, 0, -3);

			GoTweenConfig scoreTextConfig = new GoTweenConfig();
			scoreTextConfig.setEaseType(GoEaseType.ExpoInOut);
			// Relative move of 100 units up over 3 s, starting from 3 units toward negative z in
			// front of the sack.
			PositionTweenProperty positionProperty = new PositionTweenProperty (new Vector3(0f, 100f, 0f), true, true);
			scoreTextConfig.addTweenProperty (positionProperty);
			scoreTextConfig.setEaseType(GoEaseType.QuadOut);
			float time = 3;
			// When the rise finishes, the score object is hidden again.
			GoTween popAfterTween = new GoTween(scoreText.transform, time, scoreTextConfig, (AbstractGoTween tween) =>
			{
				scoreTextObj.SetActive(false);
			});
			TMPro.TextMeshPro txtMesh = scoreTextObj.GetComponent<TMPro.TextMeshPro>();
			if (txtMesh != null)
			{
				// If the text is a TextMeshPro, it also fades to 0 over the same 3 s.
				Go.addTween(txtMesh.Fade(time, 0));
			}
			Go.addTween(popAfterTween);
	    }

		private IEnumerator shootingRoutine(Vector3 from, Vector3 mid, Vector3 to, float durationPerCoin, float delayPerCoin, int numberOfCoins, GameObject coinPrefab)
		{	
			// Every coin follows the same three-point spline from sack to midpoint to target.
			List<Vector3> nodes = new List<Vector3>(){ from, mid, to };
			GoSpline spline = new GoSpline (nodes, false);
			spline.buildPath ();

			for(int index = 0; index < numberOfCoins ; index++)
			{	
				GameObject coin = (GameObject)Instantiate(coinPrefab);
				// The coin starts 0.001 toward negative z from the sack, so it does not share the
				// sack's exact depth.
				coin.transform.position = from + new Vector3(0f, 0f, -.001f);
				GoTween shootTween = coin.transform.FollowPath(durationPerCoin, spline);
				shootTween.setOnCompleteHandler((AbstractGoTween returningTween) =>
				{	
					SoundManager.sharedManager().playEffect ("Sounds/coin_hit_balance_tune");
					// The tween's target is the coin's transform. The coin is hidden at once on
					// arrival and destroyed 0.1 s later.
					Transform returningCoin = (Transform)((GoTween)returningTween).target;
					GameObject temp = returningCoin.gameObject;
					temp.SetActive(false);
					Destroy(temp, 0.1f);
				});
				shootTween.easeType = GoEaseType.ExpoOut;
				Go.addTween(shootTween);
				// The coins are spaced out by the delay, giving a stream rather than a single
				// burst.
				yield return new WaitForSeconds(delayPerCoin);
			}	

			yield break;
		}
	}
}
