using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The machine's spin button: its pressable item and its caption (SPIN / STOP).
	/// </summary>
	public class SpinButton : MonoBehaviour
	{
		public tk2dUIItem UIButton;
		public tk2dTextMesh buttonText;

		public void SetButtonText(string text)
		{
			buttonText.text = text;
		}
	}
}
