using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Jackpot component of a machine with bronze, silver and gold progressive jackpots. Machine keeps
	/// their values itself (rise per tick, reset on a win, eligibility per bet, through the player and
	/// the GUI's setProgressiveJackpotAmount/Status); this component only shows the jackpots' GUI.
	/// </summary>
	public class ProgressiveJackpotMachineComponent : IJackpotMachineComponent
	{
		public GameObject jackpotMachineGUIObjet { get; set; }

		public void setJackpotGUI()
		{
			jackpotMachineGUIObjet.SetActive(true);
		}

		public void setJackpots(long bet)
		{
		}

		public void setJackpotsOnJackpotWin(JackpotWin jackpotWin, long bet)
		{
		}

		public void refreshJackpots(long bet)
		{
		}

		public bool updateOnTick(float jackpotTickCounter)
		{
			return false;
		}

		public void updateOnSpin(long bet)
		{
		}
	}
}
