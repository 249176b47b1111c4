/*
 * Draws a line square around a reel during scatter buildup: it takes the reel's viewport bounds,
 * builds the four corners 5 units lower in z than the bounds center, and has the LineDrawer stored
 * by Init animate along them, so Init must run first.
 */
using UnityEngine;

namespace MelriRia
{
	public class FireScatterBuildupExecutor : MonoBehaviour, IScatterBuildupExecutor
	{
		private LineDrawer lineDrawer;

		public void StopPreviousBuildups()
		{
			this.lineDrawer.stopSquareAnimation();
		}

		public void StartScatterBuildup(Reel reel, int scatterStage, float duration)
		{
			Bounds viewportBounds = reel.getViewportBounds();
			Vector3 cen = viewportBounds.center;
			Vector3 ext = viewportBounds.extents;
			float z = cen.z - 5f;
			// Example: center (0,0,10) with extents (1,2,0) gives corners from (-1,-2,5) to
			// (1,2,5).
			Vector3 upperLeft = new Vector3(cen.x - ext.x, cen.y + ext.y, z);
			Vector3 upperRight = new Vector3(cen.x + ext.x, cen.y + ext.y, z);
			Vector3 lowerRight = new Vector3(cen.x + ext.x, cen.y - ext.y, z);
			Vector3 lowerLeft = new Vector3(cen.x - ext.x, cen.y - ext.y, z);
			int colour = 1;
			bool gradient = false;
			this.lineDrawer.startSquareAnimation(lowerLeft, upperLeft, upperRight, lowerRight, duration, colour, gradient, FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP);
		}

		public void Init(MachineSettings settings, LineDrawer m_LineDrawer)
		{
			this.lineDrawer = m_LineDrawer;
		}
	}
}
