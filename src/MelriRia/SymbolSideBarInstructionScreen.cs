using UnityEngine;

namespace MelriRia
{
	// The symbol side bar's instructions screen; its close button closes the screen.
	[RequireComponent(typeof(Screen))]
	public class SymbolSideBarInstructionScreen : MonoBehaviour
	{
		public tk2dUIItem closeButton;

		private void Start()
		{
			closeButton.OnClick += () => GetComponent<Screen>().Close();
		}
	}
}
