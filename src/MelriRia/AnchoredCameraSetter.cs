using UnityEngine;

namespace MelriRia
{
	// Points every camera anchor of a GUI prefab at the scene's camera once it is instantiated.
	public class AnchoredCameraSetter : MonoBehaviour
	{
		public void SetCamera(Camera camera)
		{
			foreach (tk2dCameraAnchor anchor in GetComponentsInChildren<tk2dCameraAnchor>(true))
			{
				anchor.AnchorCamera = camera;
			}
		}
	}
}
