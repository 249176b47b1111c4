// Stand-in for the Unity Test Tools' IntegrationTest: a test object reports its result as a log message naming the test GameObject.
using UnityEngine;

public static class IntegrationTest
{
	public static void Pass(GameObject go)
	{
		Debug.Log("IntegrationTest Pass: " + go.name, go);
	}

	public static void Fail(GameObject go)
	{
		Debug.Log("IntegrationTest Fail: " + go.name, go);
	}
}
