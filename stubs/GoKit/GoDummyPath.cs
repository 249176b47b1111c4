// Stand-in for the GoKit tweening library's GoDummyPath: a component holding path nodes set up in a scene, read to build a GoSpline.
using System.Collections.Generic;
using UnityEngine;

public class GoDummyPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
