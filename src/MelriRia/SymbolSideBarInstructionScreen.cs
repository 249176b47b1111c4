using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The symbol side bar's instructions screen; its close button closes the screen.
	/// </summary>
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
