/*
 * Sets up one chapter of challenge nodes from saved progress. Awake collects the child nodes and
 * the text components under the bronze, silver and gold progress objects, so Create must run after
 * Awake. Create gives each node a medal count, with -1 for locked. It then shows the chapter in
 * one of three states: locked when the previous chapter is incomplete, complete when all three
 * medal totals meet the serialized requirements, or in progress with earned/required counters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
public class BonanzaChapter : MonoBehaviour, IChapter
{
	public int chapterIndex;
	public GameObject bronzeProgressObject;
	public GameObject silverProgressObject;
	public GameObject goldProgressObject;
	public GameObject gateDoorObject;
	
	[SerializeField]
	private int m_RequiredBronzeMedals;
	[SerializeField]
	private int m_RequiredSilverMedals;
	[SerializeField]
	private int m_RequiredGoldMedals;

	private bool m_IsChapterComplete = false;
	private ITextComponent m_BronzeProgress;
	private ITextComponent m_SilverProgress;
	private ITextComponent m_GoldProgress;
	
	private IChallengeNode[] m_ChallengeNodes;

	private System.Action<IChapter, IChallengeNode> m_OnChallengeClick;
	public System.Action<IChapter, IChallengeNode> OnChallengeClick
	{
		set { m_OnChallengeClick = value; }
	}
	
	void Awake()
	{
		m_ChallengeNodes = GetComponentsInChildren<IChallengeNode>();

		m_BronzeProgress = bronzeProgressObject.GetComponentInChildren<ITextComponent>();
		m_SilverProgress = silverProgressObject.GetComponentInChildren<ITextComponent>();
		m_GoldProgress = goldProgressObject.GetComponentInChildren<ITextComponent>();
	}

	void Start()
	{

	}

	public void Create(bool lastChapterComplete, BonanzaChapterData chapter_data, Dictionary<string, BonanzaChallengeData> challenge_data)
	{
		int bronze_medals = 0;
		int silver_medals = 0;
		int gold_medals = 0;

		// A node's ids are checked from index 2 down. Completing a higher one counts toward every
		// lower tally: a node whose index-1 challenge is complete but index-2 is not gets 2 medals
		// and adds one to bronze and silver.
		foreach(var challenge_node in m_ChallengeNodes)
		{
			int medal_count = 0;

			if (lastChapterComplete)
			{
				string[] challenge_ids = challenge_node.GetChallengeIds();

				// Every id a node returns must be a key in challenge_data, or the dictionary
				// indexer throws KeyNotFoundException.
				if (challenge_data[challenge_ids[2]].complete)
				{
					medal_count = 3; 
					++bronze_medals;
					++silver_medals;
					++gold_medals;
				}
				else if (challenge_data[challenge_ids[1]].complete)
				{
					medal_count = 2; 
					++bronze_medals;
					++silver_medals;
				}
				else if (challenge_data[challenge_ids[0]].complete)
				{
					medal_count = 1;
					++bronze_medals;
				}
				else
				{
					// A node with no medals stays at 0 unless any of its required challenges is
					// incomplete, in which case it becomes -1. A node with no required ids stays
					// at 0.
					string[] required_challenge_ids = challenge_node.GetRequiredChallengeIds();

					if (required_challenge_ids.Length > 0)
					{
						bool lockWithChain = false;

						foreach (var required_challenge_id in required_challenge_ids)
						{
							if (challenge_data[required_challenge_id].complete == false)
							{
								lockWithChain = true;
								break;
							}
						}

						if(lockWithChain == true)
						{
							medal_count = -1;
						}
					}
				}
			}
			else
			{
				// When the previous chapter is incomplete, every node is created locked and no
				// medals are tallied.
				medal_count = -1;
			}

			challenge_node.Create("?", medal_count);
		}

		int state = 1;

		if (lastChapterComplete == false)
		{
			state = 0; // locked by last chapter completion
		}
		else
		{
			// All three totals must meet their requirements. With requirements 5/3/1 and tallies
			// 6/3/0, gold fails and the state stays in progress.
			m_IsChapterComplete = (bronze_medals >= m_RequiredBronzeMedals) && (gold_medals >= m_RequiredGoldMedals) && 
				(silver_medals >= m_RequiredSilverMedals);
			
			if(m_IsChapterComplete == true)
			{
				state = 2;
			}
		}
		
		switch(state)
		{
		case 1:
			// in progress setup
			bronzeProgressObject.SetActive(true);
			silverProgressObject.SetActive(true);
			goldProgressObject.SetActive(true);
			gateDoorObject.SetActive(true);

			// Mathf.Min caps the shown count at the requirement: 7 bronze medals against 5
			// required shows "5/5".
			m_BronzeProgress.text = string.Format("{0}/{1}", Mathf.Min(bronze_medals, m_RequiredBronzeMedals), m_RequiredBronzeMedals);
			m_SilverProgress.text = string.Format("{0}/{1}", Mathf.Min(silver_medals, m_RequiredSilverMedals), m_RequiredSilverMedals);
			m_GoldProgress.text = string.Format("{0}/{1}", Mathf.Min(gold_medals, m_RequiredGoldMedals), m_RequiredGoldMedals);
			break;
		case 2:
			// complete setup
			bronzeProgressObject.SetActive(false);
			silverProgressObject.SetActive(false);
			goldProgressObject.SetActive(false);
			gateDoorObject.SetActive(false);
			break;
		default:
			bronzeProgressObject.SetActive(false);
			silverProgressObject.SetActive(false);
			goldProgressObject.SetActive(false);
			gateDoorObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Forwards a node click to the callback set through OnChallengeClick, passing this chapter
	/// along.
	/// </summary>
	void onChallengeClick(IChallengeNode challenge)
	{
		m_OnChallengeClick(this, challenge);
	}

	public IChallengeNode[] GetChallengeNodes()
	{
		return m_ChallengeNodes;
	}

	public void SetChapterCompleteImmediate()
	{

	}

	public void SetChapterCompleteAnimation(System.Action onComplete)
	{

	}

	public void SetChapterActiveImmediate()
	{

	}

	public void SetChapterActiveAnimation(System.Action onComplete)
	{

	}

	public int GetChapterIndex()
	{
		return chapterIndex;
	}

	/// <summary>
	/// Reflects the last Create call and stays false until then, or whenever the previous chapter
	/// was incomplete.
	/// </summary>
	public bool isChapterComplete()
	{
		return m_IsChapterComplete;
	}
}
}
