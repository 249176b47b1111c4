/*
 * Builds and spins a reward wheel: init makes one slice per reward, 30 degrees apart, keyed by
 * reward index; SpinWheel turns the wheel so the chosen index lands and remembers it;
 * playWinAnimation plays that slice's win effect, adding a coins particle for coin rewards. init
 * must run first, and only once, since a second call re-adds key 0 and Dictionary.Add throws.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;


namespace MelriRia
{
	public class PayWheelDisplay : MonoBehaviour
	{
		private float RANDOM_OFFSET = 5f;

		public GameObject m_Slice;

		public AudioClip m_SpinSound;
		public AudioClip m_StopSoundEffect;

		public GameObject m_CoinsParticle;

		public int numOfSpins = 7;

		private int winningIndex = 0;

		private RewardFromSymbolSideExperience.RewardType rewardType;

		private Dictionary<int, PayWheelSlice> slicesDict;

		private void Awake()
		{
			slicesDict = new Dictionary<int, PayWheelSlice>();
		}

		public void SpinWheel(float duration, int stopIndex)
		{
			winningIndex = stopIndex;
			float offset = Random.Range(-RANDOM_OFFSET, RANDOM_OFFSET);
			// Whole turns plus 30 degrees per slice, negated; e.g. 7 spins, stopIndex 3 and offset
			// 2 give -(2520 + 90 - 2) = -2608 degrees, applied relative to the current rotation.
			float toAngle = -(360 * numOfSpins + stopIndex * 30 - offset);
			GoTween tween = transform.localRotationTo(duration, new Vector3(0f, 0f, toAngle), true);
			tween.easeType = GoEaseType.QuadOut;
			// The completion lambda captures this variable, so the settle step uses this second
			// value in [0, 5), not the first offset.
			offset = Random.Range(0, RANDOM_OFFSET);
			tween.setOnCompleteHandler((AbstractGoTween t) =>
			{
				float angle = transform.rotation.eulerAngles.z;
				GoTween backTween = transform.localRotationTo(0.5f, new Vector3(0f, 0f, angle + offset));
				backTween.easeType = GoEaseType.QuadOut;
				Go.addTween(backTween);
			});
			SoundManager.sharedManager().playEffect(m_SpinSound);
			Go.addTween(tween);
		}

		public void init(RewardFromSymbolSideExperienceResultData resultData)
		{
			PayWheelSlice slice = m_Slice.GetComponent<PayWheelSlice>();
			rewardType = resultData.m_Reward.type;
			slice.init(resultData.m_AllRewards[0], resultData.m_Bet);
			slicesDict.Add(0, slice);
			for (int i = 1; i < resultData.m_AllRewards.Length; i++)
			{
				GameObject g = Instantiate(m_Slice);
				g.transform.SetParent(transform, false);
				// Slice i sits i × 30 degrees past the template slice, so key i matches the angle
				// SpinWheel uses for stopIndex i.
				Vector3 eulerAngles = new Vector3(0, 0, i * 30 + m_Slice.transform.localRotation.eulerAngles.z);
				g.transform.localRotation = Quaternion.Euler(eulerAngles);

				slice = g.GetComponent<PayWheelSlice>();
				slice.init(resultData.m_AllRewards[i], resultData.m_Bet);
				slicesDict.Add(i, slice);
			}
		}

		public void playWinAnimation(float duration)
		{
			SoundManager.sharedManager().playEffect(m_StopSoundEffect);
			if (rewardType == RewardFromSymbolSideExperience.RewardType.COINS)
			{
				GameObject go = Instantiate(m_CoinsParticle);
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, transform.position.z - 5);
			}
			// winningIndex stays 0 until SpinWheel runs; an index with no slice makes this lookup
			// throw KeyNotFoundException.
			slicesDict[winningIndex].playWinAnimation(duration);
		}
	}
}
