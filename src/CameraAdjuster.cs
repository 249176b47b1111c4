/*
 * Sets the tk2dCamera's orthographicPixelsPerMeter once in Awake: cameraSizeForiPad when
 * MelriRia.Tools.IS_IPad() is true, 1.0 otherwise. ExecuteInEditMode makes this also run in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAdjuster : MonoBehaviour {
    public bool is_iPad = false;
	private float cameraSizeForiPad = 0.92f;
	// Use this for initialization
	void Awake () {
		tk2dCamera camera = this.GetComponent<tk2dCamera>();
        if (MelriRia.Tools.IS_IPad())
        {
            Debug.Log("setup for iPad");
			camera.CameraSettings.orthographicPixelsPerMeter = cameraSizeForiPad;
        }
        else
        {
			camera.CameraSettings.orthographicPixelsPerMeter = 1.0f;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
