using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The VEGAS line look: a particle trail travels along each winning line instead of a drawn
	/// line; squares and everything else are as in LineAnimator. Scatter wins play their sound.
	/// </summary>
	public class ParticleDistanceTrailLineAnimator : LineAnimator
	{
		public const string LINE_WIN_ANIMATION_PREFAB_NAME = "LineWinParticleTrail";
		public const string LINE_WIN_ANIMATION_3D_PREFAB_NAME = "LineWinParticleTrail3D";
		public const string SCATTER_LINE_WIN_SOUND_NAME = "scatter_line_win_sound";

		private const float k_TrailDuration = 0.7f;

		public ParticleDistanceTrailLineAnimator(ReelSystem reelSystem, MachineSettings machineSettings) : base(reelSystem, machineSettings)
		{
		}

		public override void showLineWithSquares(WinningSymbolsCombination lineWin, bool shouldDrawLine = true)
		{
			if (lineWin.symbolType == OddsData.SYMBOLS.SCATTER)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(SCATTER_LINE_WIN_SOUND_NAME, machineSettings.MACHINE_TAG));
			}
			base.showLineWithSquares(lineWin, shouldDrawLine);
		}

		// The trail crosses the whole line in the given time (or the default), then removes itself.
		protected override void drawWinLine(WinningSymbolsCombination lineWin, Color color, float duration)
		{
			string prefabName = machineSettings.SpecialEffects.drawWinningLineIn3DLayer ? LINE_WIN_ANIMATION_3D_PREFAB_NAME : LINE_WIN_ANIMATION_PREFAB_NAME;
			GameObject trailObject = (GameObject)Object.Instantiate(ResourceManager.sharedManager.LoadPrefab(prefabName, machineSettings.MACHINE_TAG));
			IAnimatedLineDrawer trail = (IAnimatedLineDrawer)trailObject.GetComponent(typeof(IAnimatedLineDrawer));
			Vector3[] points = getLinePoints(lineWin);
			float trailDuration = (0 < duration) ? duration : k_TrailDuration;
			animatedLines.Add(trail);
			trail.onAnimationComplete += () =>
			{
				animatedLines.Remove(trail);
				Object.Destroy(trailObject);
			};
			trail.SetMovementPoints(points);
			trail.SetMovementSpeedPerSegment(trailDuration / Mathf.Max(points.Length - 1, 1));
			trail.SetColor(color);
			trail.startMoving();
		}
	}
}
