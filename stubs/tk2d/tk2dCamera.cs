// Stand-in for tk2d's tk2dCamera: the scene's 2D camera; Instance is the first one awake, ScreenCamera its Camera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    private static tk2dCamera inst;
    private tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

    public static tk2dCamera Instance { get { if (inst == null) inst = FindObjectOfType<tk2dCamera>(); return inst; } }
    public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }
    public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
    public Vector2 TargetResolution { get { return new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height); } }

    void Awake() { if (inst == null) inst = this; }
}
