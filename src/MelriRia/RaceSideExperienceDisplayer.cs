using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the running race in a machine on the race board (the "RaceLeaderboard" prefab, placed
	/// under the machine): the board opens as the machine opens, grayed out while the machine's total
	/// bet is outside the race's bet range; bet changes show whether the bet counts, a spin collapses
	/// the full board and its end shows the new score. Once a second the board's timer follows the
	/// race's time, and the board follows the race's start and end, the server connection and the
	/// player's rank.
	/// </summary>
	public class RaceSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private const string BOARD_PREFAB_NAME = "RaceLeaderboard";

		private RaceManager m_RaceManager;
		private Machine m_Machine;
		private RaceLeaderboardScript m_Board;
		// The board starts as a running, connected race.
		private bool m_WasRaceEnabled = true;
		private bool m_WasRaceConnected = true;

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings, RaceManager raceManager, Player player)
		{
			RaceSideExperienceDisplayer displayer = new RaceSideExperienceDisplayer();
			displayer.m_RaceManager = raceManager;
			displayer.m_Machine = machine.GetComponent<Machine>();
			displayer.m_Board = LoadController<RaceLeaderboardScript>(BOARD_PREFAB_NAME, machineSettings.MACHINE_TAG, machine);
			if (displayer.m_Board != null)
			{
				displayer.openBoard();
			}
			return displayer;
		}

		private void openBoard()
		{
			m_Board.setRaceManager(m_RaceManager);
			MachineGUI gui = m_Machine.machineGUI;
			m_Board.setBetLabelPositionForBetEligibilityTooltip((gui.betLabel != null ? gui.betLabel.gameObject : gui.betLabelObject).transform.position);
			m_Board.setLeaderboardInitialState();
			m_Board.grayOutLeaderboardOnMachineEnter(!isBetInRange());
			m_Board.StartCoroutine(followRace());
		}

		// The machine's total bet counts within the race's range; a maximal bet of 0 sets no top.
		private bool isBetInRange()
		{
			long totalBet = m_Machine.getBet() * m_Machine.getLines();
			return totalBet >= m_RaceManager.minimalRaceBet && (m_RaceManager.maximalRaceBet <= 0 || totalBet <= m_RaceManager.maximalRaceBet);
		}

		private IEnumerator followRace()
		{
			while (true)
			{
				m_Board.updateRaceTimer();
				if (m_RaceManager.isRaceEnabled != m_WasRaceEnabled)
				{
					m_WasRaceEnabled = m_RaceManager.isRaceEnabled;
					if (m_WasRaceEnabled)
					{
						m_Board.onRaceStart();
					}
					else
					{
						m_Board.onRaceDisabled();
					}
				}
				if (m_RaceManager.isRaceConnected != m_WasRaceConnected)
				{
					m_WasRaceConnected = m_RaceManager.isRaceConnected;
					if (m_WasRaceConnected)
					{
						m_Board.runConnectedBack();
					}
					else
					{
						m_Board.handleMidRaceDisconnect();
					}
				}
				if (m_RaceManager.playerRankWasUpdated)
				{
					m_Board.onRaceInfoPollingSuccess();
				}
				yield return new WaitForSeconds(1f);
			}
		}

		private void showBetRange()
		{
			if (m_Board == null)
			{
				return;
			}
			if (isBetInRange())
			{
				m_Board.showPlayerInBetRange();
			}
			else
			{
				m_Board.showPlayerOutOfBetRange();
			}
		}

		public override void onBetUpPressed()
		{
			showBetRange();
		}

		public override void onBetDownPressed()
		{
			showBetRange();
		}

		public override void onMaxBetPressed()
		{
			showBetRange();
		}

		public override void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			if (m_Board != null)
			{
				m_Board.onSpinPressed();
			}
		}

		public override void DisplaySideExperienceOnSpinEnd()
		{
			if (m_Board != null)
			{
				m_Board.onRaceInfoPollingSuccess();
			}
		}
	}
}
