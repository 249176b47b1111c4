/*
 * Holds four corner positions of a reel area.
 */
using UnityEngine;

public class ReelDimension
{
	public Vector3 lowerLeft;
	public Vector3 upperLeft;
	public Vector3 upperRight;
	public Vector3 lowerRight;
}
