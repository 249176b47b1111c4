using UnityEngine;

/// <summary>
/// Empty placeholder behaviour with no logic of its own.
/// </summary>
public class IChapterContainer : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
