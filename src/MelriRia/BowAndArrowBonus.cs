using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The bow and arrow bonus: the needle of the power bar swings while the player aims; each shot
	/// stops it, the bar tells which ring of the target the arrow hits and the bow shows the hit.
	/// The bonus score is split over the tries beforehand (a shot pays its part whatever ring it
	/// hits, so the game pays the score it was started with); after the last try the screen closes
	/// and the score is handed back.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class BowAndArrowBonus : AbstractBonus
	{
		/// <summary>
		/// The area of the power bar, and so the ring of the target, a shot hits.
		/// </summary>
		public enum HitArea
		{
			RED,
			YELLOW,
			GREEN,
			DARK_GREEN,
			BLACK,
		}

		private const float TIME_BETWEEN_SHOTS = 1.5f;

		public BowScript bow;
		public BowPowerBar powerBar;
		public BowTriesBar triesBar;
		public tk2dUIItem shootButton;
		public tk2dTextMesh scoreText;
		public int numberOfTries = 3;
		public float needleSwing = 200f;
		public float needleSpeed = 400f;

		private System.Action<int> m_OnBonusEnd;
		private int m_ScoreAmount;
		private List<BonusResultEntry> m_ShotResults;
		private int m_TriesLeft;
		private int m_Score;
		private bool m_Aiming;

		void Awake()
		{
			shootButton.OnClick += onShoot;
		}

		public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
		{
			m_ScoreAmount = scoreAmount;
			m_OnBonusEnd = onBonusEnd;
			m_ShotResults = new LimitedLengthBonusResultsGenerator().GenerateBonusResults(scoreAmount, numberOfTries, LOWEST_BONUS_DENOMINATOR);
			m_TriesLeft = numberOfTries;
			m_Score = 0;
			scoreText.text = Tools.getNumericFormatString(m_Score);
			triesBar.SetTries(m_TriesLeft);
			m_Aiming = true;
		}

		void Update()
		{
			if (m_Aiming)
			{
				Vector3 needle = powerBar.powerBarNiddle.localPosition;
				needle.y = Mathf.PingPong(Time.time * needleSpeed, needleSwing * 2f) - needleSwing;
				powerBar.powerBarNiddle.localPosition = needle;
			}
		}

		private void onShoot()
		{
			if (!m_Aiming || m_TriesLeft <= 0)
			{
				return;
			}
			m_Aiming = false;
			bow.AnimateHit(powerBar.Evaluate());
			int shot = numberOfTries - m_TriesLeft;
			if (shot < m_ShotResults.Count)
			{
				m_Score += (int)m_ShotResults[shot].EntryValue;
				scoreText.text = Tools.getNumericFormatString(m_Score);
			}
			m_TriesLeft--;
			triesBar.SetTries(m_TriesLeft);
			StartCoroutine(afterShot());
		}

		private IEnumerator afterShot()
		{
			yield return new WaitForSeconds(TIME_BETWEEN_SHOTS);
			if (m_TriesLeft > 0)
			{
				m_Aiming = true;
			}
			else
			{
				GetComponent<Screen>().Close(() => m_OnBonusEnd(m_ScoreAmount));
			}
		}
	}
}
