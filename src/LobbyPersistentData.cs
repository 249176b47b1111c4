/*
 * Lazily created singleton that records unlocked stage names in an in-memory ArrayList. Unlocking
 * the same name twice adds a duplicate entry; IsStageOpen only checks presence.
 */
using System.Collections;

public class LobbyPersistentData
{
	private static LobbyPersistentData m_instance = null;

	public ArrayList m_openedStages;

	public LobbyPersistentData()
	{
		m_openedStages = new ArrayList();
	}

	public static LobbyPersistentData instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new LobbyPersistentData();
			}
			return m_instance;
		}
	}

	public bool IsStageOpen(string stageName)
	{
		return m_openedStages.Contains(stageName);
	}

	public void SetStageUnlocked(string stageName)
	{
		m_openedStages.Add(stageName);
	}
}
