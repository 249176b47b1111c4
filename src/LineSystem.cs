/*
 * Plain class with empty Start and Update; holds no state.
 */
using UnityEngine;

public class LineSystem
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
