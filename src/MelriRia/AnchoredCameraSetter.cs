using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Points every camera anchor of a GUI prefab at the scene's camera once it is instantiated.
	/// </summary>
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
