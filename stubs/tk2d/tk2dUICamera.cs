// Stand-in for tk2d's tk2dUICamera: marks a camera that UI touches are cast through.
using UnityEngine;

public class tk2dUICamera : MonoBehaviour
{
}
