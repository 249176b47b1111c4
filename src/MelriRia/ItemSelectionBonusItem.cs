using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// An item the player can pick in an item selection bonus; an IItemSelectionAnimationComponent
	/// animates the picked item with its result.
	/// </summary>
	public class ItemSelectionBonusItem : MonoBehaviour
	{
	}
}
