using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Makes the free-spins win screen: the one the scatter scene Machine loaded, or one built from
	/// the machine's scatter screen prefab. The screen calls onComplete when it closes.
	/// </summary>
	public static class ScatterWinScreenFactory
	{
		public static void Create(MachineSettings machineSettings, IWin win, GameObject parent, Action onComplete, bool isAutoSpin)
		{
			IScatterWinScreen scatterWinScreen;
			if (machineSettings.data.useScenesInsteadOfScreens)
			{
				scatterWinScreen = UnityEngine.Object.FindObjectOfType(typeof(IScatterWinScreen)) as IScatterWinScreen;
			}
			else
			{
				GameObject scatterWinScreenPrefab = ResourceManager.sharedManager.LoadPrefab(machineSettings.SCATTER_CONFIGURATION.scatterScreenName, machineSettings.MACHINE_TAG);
				GameObject scatterWinScreenObject = (GameObject)UnityEngine.Object.Instantiate(scatterWinScreenPrefab);
				scatterWinScreenObject.transform.parent = parent.transform;
				scatterWinScreen = (IScatterWinScreen)scatterWinScreenObject.GetComponent(typeof(IScatterWinScreen));
			}
			scatterWinScreen.IsAutoSpin = isAutoSpin;
			scatterWinScreen.Construct(machineSettings, win, onComplete);
		}
	}
}
