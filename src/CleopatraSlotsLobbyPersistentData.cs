/*
 * Holds a single public float, scrollPos, for a lobby scroll position.
 */
using UnityEngine;


public class CleopatraSlotsLobbyPersistentData : MonoBehaviour 
{
	public float scrollPos;
	
}
