using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows cascade steps. The first step of a chain drops the whole table in from above; each
	/// later step bursts the previous step's winning symbols, lets the others fall into the gaps
	/// and drops new symbols in on top. Columns and rows land with the configured delays, and each
	/// step plays the next cascade hit sound.
	/// </summary>
	public class CascadingSpinAnimator : ISpinAnimator
	{
		private const float k_BurstDuration = 0.2f;
		private const float k_FallDurationPerRow = 0.08f;

		public Action onAnimationEnd { get; set; }
		public Action<Symbol> onSymbolStoppedOnReel { get; set; }

		private readonly ReelSystem m_ReelSystem;
		private readonly MachineSettings m_MachineSettings;
		private readonly List<GoTween> m_RunningTweens = new List<GoTween>();
		private ISpinResult m_PreviousSpinResult;
		private bool m_IsAnimating;
		private int m_CascadeStep;
		private int m_ColumnsLeft;

		public CascadingSpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
		{
			m_ReelSystem = reelSystem;
			m_MachineSettings = machineSettings;
		}

		public void handleInitialresultSetData(ResultSet resultSet)
		{
			if (m_PreviousSpinResult == null)
			{
				m_PreviousSpinResult = new SpinResult(resultSet);
			}
		}

		public bool IsAnimatingSpin()
		{
			return m_IsAnimating;
		}

		// Cascade steps are not stopped reel by reel.
		public bool CanStopReelAnimation(int reelIndex)
		{
			return false;
		}

		public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
		{
		}

		public void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
		{
			m_IsAnimating = true;
			CascadingSpinResult previousStep = m_PreviousSpinResult as CascadingSpinResult;
			bool continuesCascade = previousStep != null && previousStep.hasCascade;
			m_CascadeStep = continuesCascade ? m_CascadeStep + 1 : 0;
			List<Vector2> removedCells = new List<Vector2>();
			if (continuesCascade)
			{
				foreach (WinningSymbolsCombination lineWin in previousStep.lineWinsList)
				{
					removedCells.AddRange(lineWin.winningSymbols);
				}
			}
			m_PreviousSpinResult = spinResult;
			float speedFactor = (speed == SPIN_SPEED_SETTINGS.QUICK) ? 0.5f : 1f;
			if (continuesCascade)
			{
				burstCells(removedCells, speedFactor);
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collapse_sound", m_MachineSettings.MACHINE_TAG));
				GoTween burstWait = new GoTween(m_ReelSystem.transform, k_BurstDuration * speedFactor, new GoTweenConfig(), tween => dropColumns(spinResult, removedCells, true, speedFactor));
				Go.addTween(burstWait);
			}
			else
			{
				dropColumns(spinResult, removedCells, false, speedFactor);
			}
		}

		private void burstCells(List<Vector2> cells, float speedFactor)
		{
			foreach (Vector2 cell in cells)
			{
				Go.addTween(new GoTween(m_ReelSystem.getSymbol((int)cell.x, (int)cell.y).transform, k_BurstDuration * speedFactor, new GoTweenConfig().scale(0f)));
			}
		}

		/// <summary>
		/// Loads the step's symbols on every column, then moves each cell up by the rows it falls
		/// and tweens it home: a survivor falls by the removed cells below it, a new symbol by the
		/// number of removed cells in its column (the whole column on a full drop).
		/// </summary>
		private void dropColumns(ISpinResult spinResult, List<Vector2> removedCells, bool continuesCascade, float speedFactor)
		{
			ResultSymbolData[][] symbols = spinResult.resultSet.actualSymbolsArray.resultSymbols;
			CascadeAnimationSettings settings = m_MachineSettings.data.cascadeAnimationSettings;
			m_ColumnsLeft = m_ReelSystem.numberOfReels;
			m_RunningTweens.Clear();
			for (int column = 0; column < m_ReelSystem.numberOfReels; column++)
			{
				Reel reel = m_ReelSystem.reelsList[column];
				int rows = reel.symbolList.Count;
				reel.resetPositions();
				reel.loadResultSymbols(symbols[column], (0 < column) ? m_ReelSystem.reelsList[column - 1] : null);
				int[] fallRows = new int[rows];
				int removedInColumn = continuesCascade ? 0 : rows;
				if (continuesCascade)
				{
					for (int row = rows - 1; row >= 0; row--)
					{
						if (removedCells.Contains(new Vector2(column, row)))
						{
							removedInColumn++;
						}
					}
					// After the fall the new symbols fill the top removedInColumn rows, and the
					// survivors keep their order below them.
					int survivorRow = rows - 1;
					for (int oldRow = rows - 1; oldRow >= 0; oldRow--)
					{
						if (!removedCells.Contains(new Vector2(column, oldRow)))
						{
							fallRows[survivorRow] = survivorRow - oldRow;
							survivorRow--;
						}
					}
				}
				for (int row = 0; row < removedInColumn; row++)
				{
					fallRows[row] = removedInColumn;
				}
				int columnTweens = 0;
				int columnTweensDone = 0;
				float height = reel.getSymbolHeight();
				List<Symbol> columnSymbols = new List<Symbol>(reel.symbolList);
				for (int row = 0; row < rows; row++)
				{
					Symbol symbol = columnSymbols[row];
					symbol.transform.localScale = Vector3.one;
					if (fallRows[row] == 0)
					{
						continue;
					}
					Vector3 home = symbol.transform.localPosition;
					symbol.transform.position += new Vector3(0f, height * fallRows[row], 0f);
					GoTweenConfig config = new GoTweenConfig().localPosition(home);
					config.delay = (column * settings.delayPerColumn + (rows - 1 - row) * settings.delayPerRow) * speedFactor;
					config.setEaseType(GoEaseType.QuadIn);
					columnTweens++;
					GoTween fall = new GoTween(symbol.transform, k_FallDurationPerRow * fallRows[row] * speedFactor, config, tween =>
					{
						columnTweensDone++;
						if (columnTweensDone == columnTweens)
						{
							onColumnLanded(columnSymbols);
						}
					});
					m_RunningTweens.Add(fall);
					Go.addTween(fall);
				}
				if (columnTweens == 0)
				{
					onColumnLanded(columnSymbols);
				}
			}
		}

		private void onColumnLanded(List<Symbol> columnSymbols)
		{
			if (onSymbolStoppedOnReel != null)
			{
				foreach (Symbol symbol in columnSymbols)
				{
					onSymbolStoppedOnReel(symbol);
				}
			}
			m_ColumnsLeft--;
			if (m_ColumnsLeft == 0)
			{
				int lastHitSound = m_MachineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds - 1;
				int hit = Mathf.Min(m_CascadeStep, lastHitSound);
				string hitSound = (0 < hit) ? "cascade_hit_" + hit : "cascade_hit";
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(hitSound, m_MachineSettings.MACHINE_TAG));
				m_IsAnimating = false;
				onAnimationEnd();
			}
		}
	}
}
