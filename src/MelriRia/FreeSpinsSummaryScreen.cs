using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The free spins summary screen: shows the spins played and their win; its close button closes
	/// the screen.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class FreeSpinsSummaryScreen : MonoBehaviour
	{
		public GameObject closeButtonObject;
		public GameObject spinsTextObject;
		public GameObject winTextObject;

		public void Setup(int freeSpinsPlayed, long freeSpinsWinAmount)
		{
			((ITextComponent)spinsTextObject.GetComponent(typeof(ITextComponent))).text = freeSpinsPlayed.ToString();
			((ITextComponent)winTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(freeSpinsWinAmount);
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick += () => GetComponent<Screen>().Close();
		}
	}
}
