using UnityEngine;

namespace MelriRia
{
	// An item the player can pick in an item selection bonus; an IItemSelectionAnimationComponent
	// animates the picked item with its result.
	public class ItemSelectionBonusItem : MonoBehaviour
	{
	}
}
