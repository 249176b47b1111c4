using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Lives on its own object beside the stages, so the Panda lobby finds its last tab and each tab's scroll
	/// position again when the player comes back from a machine. Every tab starts scrolled to the top; the
	/// popular tab opens first.
	/// </summary>
	public class PandaSlotsLobbyPersistentData : MonoBehaviour
	{
		public Dictionary<eTabType, Vector3> tabTypeToContainerPositionDict = new Dictionary<eTabType, Vector3>();
		public eTabType m_currentTabType = eTabType.POPULAR;

		void Awake()
		{
			foreach (eTabType tabType in Enum.GetValues(typeof(eTabType)))
			{
				tabTypeToContainerPositionDict[tabType] = Vector3.zero;
			}
			DontDestroyOnLoad(gameObject);
		}
	}
}
