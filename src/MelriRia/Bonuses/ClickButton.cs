using UnityEngine;

namespace MelriRia.Bonuses
{
	// A button pressed through the skeleton smash bonus's raycast; a press raises clicked.
	public class ClickButton : MonoBehaviour, IClickableButton
	{
		public System.Action clicked;

		public void Clicked()
		{
			if (clicked != null)
			{
				clicked();
			}
		}
	}
}
