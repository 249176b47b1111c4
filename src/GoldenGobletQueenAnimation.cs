/*
 * Each frame writes a sine wave, paced by speed and scaled by displacementRange, into the w
 * component of the material's _Displacement_ST vector, keeping x, y and z at one.
 */
using UnityEngine;

public class GoldenGobletQueenAnimation : MonoBehaviour
{
	private static readonly string propertyName = "_Displacement_ST";

    private Material material;

	private Vector4 bufferedVector = Vector4.one;
	public float speed = 1;
	public float displacementRange = 1;

	private void Awake ()
	{
		material = GetComponent<SpriteRenderer>().material;
	}

    private void Update ()
	{
		bufferedVector.w = Mathf.Sin(Time.time * speed) * displacementRange;
		material.SetVector(propertyName, bufferedVector);	
	}
}
