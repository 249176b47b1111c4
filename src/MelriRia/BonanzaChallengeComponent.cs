/*
 * Holds inspector-set data for one challenge: a name, a coin reward and a reward type whose only
 * value is coins.
 */
using UnityEngine;

namespace MelriRia
{
public class BonanzaChallengeComponent : MonoBehaviour
{
	public enum ChallengeComponentRewardType
	{
		COINS,
	}

	public string challengeName;
	public int challengeCoinReward;

	public ChallengeComponentRewardType type = ChallengeComponentRewardType.COINS;

	void Start()
	{

	}
	
	void Update()
	{
	
	}
}
}
