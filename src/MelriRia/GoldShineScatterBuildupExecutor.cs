/*
 * Shows a gold frame on a reel during scatter buildup: each start instantiates the frame prefab at
 * the reel's viewport center and starts a fade tween on it, and a stop fades out and destroys the
 * frame from the most recent start.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class GoldShineScatterBuildupExecutor : MonoBehaviour, IScatterBuildupExecutor
	{
		private LineDrawer lineDrawer;

		private SpriteRenderer goldFrameRenderer;

		public GameObject goldFrameObjectPrefab;

		private GameObject goldFrameObject;

		private SpriteRenderer previousGoldFrameSpriteRenderer;

		private GameObject previousGoldFrameObject;

		public void StopPreviousBuildups()
		{
			if (this.previousGoldFrameObject != null)
			{
				GoTween tween = this.previousGoldFrameSpriteRenderer.FadeUUShader(0.75f, 0f);
				Go.addTween(tween);
				// Destruction is delayed 1 second so the fade tween started just above has time to
				// run.
				UnityEngine.Object.Destroy(this.previousGoldFrameObject, 1f);
			}
		}

		public void StartScatterBuildup(Reel reel, int scatterStage, float duration)
		{
			Bounds viewportBounds = reel.getViewportBounds();
			Vector3 cen = viewportBounds.center;
			this.goldFrameObject = (GameObject)UnityEngine.Object.Instantiate(this.goldFrameObjectPrefab);
			this.goldFrameObject.transform.position = cen;
			this.goldFrameRenderer = this.goldFrameObject.GetComponent<SpriteRenderer>();
			GoTween tween = this.goldFrameRenderer.FadeUUShader(0.2f, 1f);
			Go.addTween(tween);
			// Only the latest frame is remembered; a frame from an earlier start with no stop in
			// between is no longer reachable here.
			this.previousGoldFrameObject = this.goldFrameObject;
			this.previousGoldFrameSpriteRenderer = this.goldFrameRenderer;
		}

		public void Init(MachineSettings settings, LineDrawer m_LineDrawer)
		{
			this.lineDrawer = m_LineDrawer;
		}
	}
}
