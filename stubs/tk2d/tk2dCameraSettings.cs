// Stand-in for tk2d's tk2dCameraSettings: the camera's projection settings.
public class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter = 100f;
}
