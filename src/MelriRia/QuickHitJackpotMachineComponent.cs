using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Jackpot component of a quick-hit machine: the 3- to 9-symbol jackpots the machine's
	/// configuration lists. They start at their initial values the first time the machine is
	/// played, rise by their rise per tick every rise interval, are kept by the player, and the one
	/// won goes back to its initial value. Each shows on the jackpot GUI's child named after its
	/// jackpot type (e.g. "QUICK_HIT_JACKPOT_5"), multiplied by its bet multiplier.
	/// </summary>
	public class QuickHitJackpotMachineComponent : IJackpotMachineComponent
	{
		private Player player;
		private MachineSettings machineSettings;
		private Dictionary<eJackpotType, ITextComponent> jackpotLabels = new Dictionary<eJackpotType, ITextComponent>();

		public QuickHitJackpotMachineComponent(Player player, MachineSettings machineSettings)
		{
			this.player = player;
			this.machineSettings = machineSettings;
			if (!player.hasQuickJackpotBeenSet(machineSettings))
			{
				player.setInitialQuickHitJackpots(machineSettings);
				foreach (QuickHitJackpotParams jackpotParams in jackpots)
				{
					player.setQuickHitJackpot(jackpotParams.jackpotType, machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
				}
			}
		}

		public GameObject jackpotMachineGUIObjet { get; set; }

		private QuickHitJackpotParams[] jackpots
		{
			get { return machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots; }
		}

		public void setJackpotGUI()
		{
			jackpotMachineGUIObjet.SetActive(true);
			jackpotLabels.Clear();
			foreach (QuickHitJackpotParams jackpotParams in jackpots)
			{
				Transform label = jackpotMachineGUIObjet.transform.Find(jackpotParams.jackpotType.ToString());
				if (label != null)
				{
					jackpotLabels[jackpotParams.jackpotType] = (ITextComponent)label.GetComponent(typeof(ITextComponent));
				}
			}
		}

		public void setJackpots(long bet)
		{
			foreach (QuickHitJackpotParams jackpotParams in jackpots)
			{
				showJackpot(jackpotParams);
			}
		}

		public void setJackpotsOnJackpotWin(JackpotWin jackpotWin, long bet)
		{
			foreach (QuickHitJackpotParams jackpotParams in jackpots)
			{
				if (jackpotParams.jackpotType == jackpotWin.JackpotType)
				{
					player.setQuickHitJackpot(jackpotParams.jackpotType, machineSettings.MACHINE_TAG, jackpotParams.initialJackpot);
					showJackpot(jackpotParams);
				}
			}
		}

		public void refreshJackpots(long bet)
		{
			setJackpots(bet);
		}

		// True when a rise interval has passed and the jackpots rose, so Machine takes the interval
		// off its counter.
		public bool updateOnTick(float jackpotTickCounter)
		{
			if (jackpotTickCounter <= machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.jackpotRiseIntervalSeconds)
			{
				return false;
			}
			foreach (QuickHitJackpotParams jackpotParams in jackpots)
			{
				player.setQuickHitJackpot(jackpotParams.jackpotType, machineSettings.MACHINE_TAG, getJackpot(jackpotParams.jackpotType) + jackpotParams.jackpotRisePerTick);
				showJackpot(jackpotParams);
			}
			return true;
		}

		public void updateOnSpin(long bet)
		{
		}

		private void showJackpot(QuickHitJackpotParams jackpotParams)
		{
			ITextComponent label;
			if (jackpotLabels.TryGetValue(jackpotParams.jackpotType, out label))
			{
				long multiplier = jackpotParams.QuickHitJackpotBetMultiplierConfig.hasBetMultiplier && jackpotParams.QuickHitJackpotBetMultiplierConfig.betMultiplier > 0 ? jackpotParams.QuickHitJackpotBetMultiplierConfig.betMultiplier : 1;
				label.text = Tools.getNumericFormatString(getJackpot(jackpotParams.jackpotType) * multiplier);
			}
		}

		private long getJackpot(eJackpotType jackpotType)
		{
			switch (jackpotType)
			{
			case eJackpotType.QUICK_HIT_JACKPOT_3: return player.quickHitJackpotThree;
			case eJackpotType.QUICK_HIT_JACKPOT_4: return player.quickHitJackpotFour;
			case eJackpotType.QUICK_HIT_JACKPOT_5: return player.quickHitJackpotFive;
			case eJackpotType.QUICK_HIT_JACKPOT_6: return player.quickHitJackpotSix;
			case eJackpotType.QUICK_HIT_JACKPOT_7: return player.quickHitJackpotSeven;
			case eJackpotType.QUICK_HIT_JACKPOT_8: return player.quickHitJackpotEight;
			case eJackpotType.QUICK_HIT_JACKPOT_9: return player.quickHitJackpotNine;
			default: return 0;
			}
		}
	}
}
