/*
 * Draws pay lines and win squares for a reel system through one LineDrawer. Every drawn VectorLine
 * is kept so clearLine can destroy them together. When the machine has scatter build-ups, they go
 * to an executor instantiated from the machine's prefab. Line points come from the LineDefinitions
 * of the machine's table type, and each point is a symbol's position shifted in z by the
 * configured offset. Colours cycle through a fixed palette by line index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace MelriRia
{
	/// <summary>
	/// Draws pay lines through the centres of their cells and squares around winning symbols with
	/// a LineDrawer; scatter build-ups go to the machine's ScatterBuildupExecutor prefab.
	/// </summary>
	public class LineAnimator : ILineAnimator
	{
		private static readonly Color[] s_LineColors =
		{
			new Color(1f, 0.85f, 0f), new Color(0f, 0.8f, 1f), new Color(1f, 0.2f, 0.2f), new Color(0.3f, 1f, 0.3f),
			new Color(1f, 0.4f, 1f), new Color(1f, 0.6f, 0.1f), new Color(0.6f, 0.4f, 1f), new Color(1f, 1f, 1f)
		};

		public event Action<WinningSymbolsCombination> onLineShown;

		protected ReelSystem reelSystem;
		protected MachineSettings machineSettings;
		protected LineDrawer lineDrawer;
		/// <summary>
		/// Lines and squares drawn here are listed so clearLine can remove them. A line destroyed
		/// earlier by its timer stays listed until then and is passed over by the null check.
		/// </summary>
		protected readonly List<VectorLine> drawnLines = new List<VectorLine>();
		protected readonly List<IAnimatedLineDrawer> animatedLines = new List<IAnimatedLineDrawer>();
		private LineDefinitions m_LineDefinitions;
		private IScatterBuildupExecutor m_ScatterBuildupExecutor;

		public LineAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
		{
			this.reelSystem = reelSystem;
			this.machineSettings = machineSettings;
			lineDrawer = new LineDrawer(machineSettings.MACHINE_TAG, machineSettings.SpecialEffects.drawWinningLineIn3DLayer);
			// Only machines with scatter build-up create the executor. Otherwise the field stays
			// null, and ClearData and stopPreviousBuildup skip it.
			if (machineSettings.HAS_SCATTER_BUILD_UP)
			{
				GameObject executorObject = (GameObject)UnityEngine.Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("ScatterBuildupExecutor", machineSettings.MACHINE_TAG));
				m_ScatterBuildupExecutor = (IScatterBuildupExecutor)executorObject.GetComponent(typeof(IScatterBuildupExecutor));
				m_ScatterBuildupExecutor.Init(machineSettings, lineDrawer);
			}
		}

		public virtual bool isDuringAnimation
		{
			get { return animatedLines.Count > 0; }
		}

		public void clearLine()
		{
			// Destroys each object still alive, skipping ones already gone (such as the timed
			// lines from showActiveLines), then forgets them all.
			foreach (VectorLine line in drawnLines)
			{
				if (line != null && line.vectorObject != null)
				{
					UnityEngine.Object.Destroy(line.vectorObject);
				}
			}
			drawnLines.Clear();
		}

		public void ClearData()
		{
			// Unlike clearLine, this also drops the animated lines without finishing them and
			// stops any build-ups.
			clearLine();
			animatedLines.Clear();
			if (m_ScatterBuildupExecutor != null)
			{
				m_ScatterBuildupExecutor.StopPreviousBuildups();
			}
		}

		// The machine's first lines, shown for the given time when the line count changes.
		public void showActiveLines(int numberOfActiveLines, float duration)
		{
			Vector2[][] lines = getLineDefinitions().lines;
			// Stops at the smaller of the requested count and the defined lines, so asking for 30
			// lines on a 20-line table draws 20.
			for (int i = 0; i < numberOfActiveLines && i < lines.Length; i++)
			{
				VectorLine line = lineDrawer.DrawLine(getLinePoints(lines[i]), getLineColor(i), LineDrawer.r_DefaultLineWidth);
				UnityEngine.Object.Destroy(line.vectorObject, duration);
				drawnLines.Add(line);
			}
		}

		public void showAllLines(List<WinningSymbolsCombination> lineWins, float duration)
		{
			foreach (WinningSymbolsCombination lineWin in lineWins)
			{
				// A negative winningLine has no line definition to index, so no line is drawn for
				// it.
				if (0 <= lineWin.winningLine)
				{
					drawWinLine(lineWin, getLineColor(lineWin.winningLine), duration);
				}
			}
		}

		/// <summary>
		/// Draws the win's pay line (when it has one and shouldDrawLine is set) and a square around
		/// each of its symbols, then reports the win as shown.
		/// </summary>
		public virtual void showLineWithSquares(WinningSymbolsCombination lineWin, bool shouldDrawLine = true)
		{
			// getLineColor clamps a negative index to the first colour, so squares still get one.
			Color color = getLineColor(lineWin.winningLine);
			if (shouldDrawLine && 0 <= lineWin.winningLine)
			{
				drawWinLine(lineWin, color, 0f);
			}
			foreach (Vector2 cell in lineWin.winningSymbols)
			{
				if (lineWin.winningSymbolsToIgnoreOnLineDrawing.Contains(cell))
				{
					continue;
				}
				Vector3 topLeft;
				Vector3 bottomRight;
				getSquareCorners(cell, out topLeft, out bottomRight);
				VectorLine square = lineDrawer.DrawSquare(topLeft, bottomRight, color, LineDrawer.r_DefaultLineWidth, false);
				drawnLines.Add(square);
			}
			if (onLineShown != null)
			{
				onLineShown(lineWin);
			}
		}

		// A duration above zero is the first show of all the lines together.
		protected virtual void drawWinLine(WinningSymbolsCombination lineWin, Color color, float duration)
		{
			// A positive duration uses the drawer's first-show drawing with that timing; zero or
			// less draws a plain line.
			if (0 < duration)
			{
				drawnLines.Add(lineDrawer.DrawLineForFirstShow(getLinePoints(lineWin), color, LineDrawer.r_DefaultLineWidth, duration));
			}
			else
			{
				drawnLines.Add(lineDrawer.DrawLine(getLinePoints(lineWin), color, LineDrawer.r_DefaultLineWidth));
			}
		}

		public List<IEnumerator> showAnimationForLineWin(WinningSymbolsCombination lineWin, SymbolAnimationEvents animationEvent)
		{
			List<IEnumerator> animations = new List<IEnumerator>();
			// A null win yields an empty list, so callers can iterate without a check.
			if (lineWin == null)
			{
				return animations;
			}
			for (int i = 0; i < lineWin.winningSymbols.Count; i++)
			{
				Vector2 cell = lineWin.winningSymbols[i];
				// The symbol's place in the win is passed with the event. A symbol with no
				// animation for it returns null and is left out.
				IEnumerator animation = reelSystem.getSymbol((int)cell.x, (int)cell.y).getAnimationForEvent(animationEvent, i);
				if (animation != null)
				{
					animations.Add(animation);
				}
			}
			return animations;
		}

		public void finishLineAminationNow()
		{
			// Walks a copy, so animatedLines can change during the calls without breaking the
			// loop.
			foreach (IAnimatedLineDrawer animatedLine in animatedLines.ToArray())
			{
				lineDrawer.finishLineAnimationNow(animatedLine);
			}
			animatedLines.Clear();
		}

		public void ExecuteScatterBuildUpAnimation(int reelNumber, int scatterStage, float duration)
		{
			// reelNumber counts from 1, so reel 1 is reelsList[0].
			m_ScatterBuildupExecutor.StartScatterBuildup(reelSystem.reelsList[reelNumber - 1], scatterStage, duration);
		}

		public void stopPreviousBuildup()
		{
			if (m_ScatterBuildupExecutor != null)
			{
				m_ScatterBuildupExecutor.StopPreviousBuildups();
			}
		}

		// Classic machines: the pay table blinks while the win is counted.
		public void BlinkPayTable(float duration, SpinDirector spinDirector)
		{
			GameObject payTable = GameObject.Find("PayTable");
			if (payTable != null && 0 < duration)
			{
				// The coroutine runs on the spin director because this class is not a
				// MonoBehaviour.
				spinDirector.StartCoroutine(blinkRoutine(payTable, duration));
			}
		}

		// Classic machines: coins fly out of the reels for the given time.
		public void ShootCoinsFromClassicMachine(float duration, SpinDirector spinDirector, bool shouldPlaySound)
		{
			Vector3 from = getReelsCenter();
			// Coins fall from the reels' centre to three symbol heights below it. The fourth
			// argument is the duration times ten, truncated, so 1.5 seconds gives 15.
			Tools.ShootCoinsAt(from, from + new Vector3(0f, -reelSystem.symbolHeight * 3f, 0f), duration, (int)(duration * 10f), spinDirector);
			if (shouldPlaySound)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("coins_fall_sound", machineSettings.MACHINE_TAG));
			}
		}

		private IEnumerator blinkRoutine(GameObject payTable, float duration)
		{
			// Toggles visibility every quarter second until the time is up, then shows the table
			// whatever the last toggle left. One second gives about four toggles.
			float endTime = Time.time + duration;
			while (Time.time < endTime)
			{
				payTable.SetActive(!payTable.activeSelf);
				yield return new WaitForSeconds(0.25f);
			}
			payTable.SetActive(true);
		}

		protected LineDefinitions getLineDefinitions()
		{
			if (m_LineDefinitions == null)
			{
				m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);
			}
			return m_LineDefinitions;
		}

		protected Color getLineColor(int lineIndex)
		{
			return s_LineColors[Mathf.Max(lineIndex, 0) % s_LineColors.Length];
		}

		protected Vector3[] getLinePoints(WinningSymbolsCombination lineWin)
		{
			// Indexing with a negative winningLine would throw, which is why callers draw only
			// lines with an index of 0 or more.
			return getLinePoints(getLineDefinitions().lines[lineWin.winningLine]);
		}

		// One point per reel on the cell's centre, in front of the symbols.
		protected Vector3[] getLinePoints(Vector2[] line)
		{
			// This is the same offset the squares use, so lines and squares sit at one depth.
			float offset = machineSettings.SpecialEffects.winningSquaresDrawSettings.offsetFromSymbol;
			Vector3[] points = new Vector3[line.Length];
			for (int i = 0; i < line.Length; i++)
			{
				Vector3 position = reelSystem.getSymbol((int)line[i].x, (int)line[i].y).getSymbolPosition();
				points[i] = new Vector3(position.x, position.y, position.z + offset);
			}
			return points;
		}

		// The square is the configured absolute size, the symbol's full (tall) bounds, or one cell.
		private void getSquareCorners(Vector2 cell, out Vector3 topLeft, out Vector3 bottomRight)
		{
			// The absolute size overrides the symbol bounds; with neither, the square is one
			// symbol width by one symbol height.
			WinningSquaresDrawSettings settings = machineSettings.SpecialEffects.winningSquaresDrawSettings;
			Symbol symbol = reelSystem.getSymbol((int)cell.x, (int)cell.y);
			Vector3 center = symbol.getSymbolPosition();
			Vector2 size = new Vector2(reelSystem.symbolWidth, reelSystem.symbolHeight);
			if (settings.drawWinningSquaresByAbsuloteSize)
			{
				size = new Vector2(settings.width, settings.height);
			}
			else if (machineSettings.SpecialEffects.drawWinningSquaresBySymbolBounds)
			{
				Vector3 bounds = symbol.getGraphicsNodeBounds();
				// Graphics bounds are scaled by the symbol's world scale, and the square centres
				// on the graphics node at the symbol's depth. Bounds of 2 by 3 at scale 0.5 give a
				// 1 by 1.5 square.
				size = new Vector2(bounds.x * symbol.transform.lossyScale.x, bounds.y * symbol.transform.lossyScale.y);
				Vector3 graphics = symbol.getGraphicsNodePosition();
				center = new Vector3(graphics.x, graphics.y, center.z);
			}
			float z = center.z + settings.offsetFromSymbol;
			// Y grows upward, so the top-left corner adds half the height and the bottom-right
			// corner subtracts it.
			topLeft = new Vector3(center.x - size.x / 2f, center.y + size.y / 2f, z);
			bottomRight = new Vector3(center.x + size.x / 2f, center.y - size.y / 2f, z);
		}

		private Vector3 getReelsCenter()
		{
			Bounds first = reelSystem.reelsList[0].getViewportBounds();
			Bounds last = reelSystem.reelsList[reelSystem.numberOfReels - 1].getViewportBounds();
			return (first.center + last.center) / 2f;
		}
	}
}
