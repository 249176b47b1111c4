using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A label that shows its English text in the loaded language, through the tk2d text mesh on
	/// the same object.
	/// </summary>
	[RequireComponent(typeof(tk2dTextMesh))]
	public class LocalisedText : MonoBehaviour
	{
		public void SetText(string englishText)
		{
			GetComponent<tk2dTextMesh>().text = LocalizationManager.sharedManager.GetTextValue(englishText);
		}
	}
}
