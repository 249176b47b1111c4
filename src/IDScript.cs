using UnityEngine;

/// <summary>
/// Tags a game object with the ID of the item it shows.
/// </summary>
public class IDScript : MonoBehaviour {

	public int itemIdentifier;		//This will have the data of the item it represents
}
