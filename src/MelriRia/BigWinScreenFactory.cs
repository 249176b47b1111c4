using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Makes the win screen for a big win type: the one the win scene Machine loaded, or one built
	/// from the prefab the machine's win screen definitions name for that type.
	/// </summary>
	public static class BigWinScreenFactory
	{
		public static IBigWinScreen Create(MachineSettings machineSettings, BIG_WIN_TYPE bigWinType, long winAmount, GameObject parent, long totalBet, bool isAutoSpin)
		{
			IBigWinScreen bigWinScreen;
			if (machineSettings.data.useScenesInsteadOfScreens)
			{
				bigWinScreen = Object.FindObjectOfType(typeof(IBigWinScreen)) as IBigWinScreen;
			}
			else
			{
				WinScreenPrefabNames prefabNames = machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen;
				if (bigWinType == BIG_WIN_TYPE.MEGA_WIN)
				{
					prefabNames = machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen;
				}
				else if (bigWinType == BIG_WIN_TYPE.ULTRA_WIN)
				{
					prefabNames = machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen;
				}
				GameObject bigWinScreenPrefab = ResourceManager.sharedManager.LoadPrefab(prefabNames.mainPrefab, machineSettings.MACHINE_TAG);
				GameObject bigWinScreenObject = (GameObject)Object.Instantiate(bigWinScreenPrefab);
				bigWinScreenObject.transform.parent = parent.transform;
				bigWinScreen = (IBigWinScreen)bigWinScreenObject.GetComponent(typeof(IBigWinScreen));
			}
			bigWinScreen.Construct(bigWinType, winAmount, machineSettings.MACHINE_TAG, totalBet, isAutoSpin);
			return bigWinScreen;
		}
	}
}
