// Stand-in for tk2d's tk2dCameraAnchor: pins its object to a corner of a camera; holds the camera and the corner.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera { get; set; }
    public tk2dBaseSprite.Anchor AnchorPoint { get; set; }
}
