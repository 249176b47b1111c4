using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Counts a screen's score text up from zero to score over countDuration once the screen starts.
	/// </summary>
	public class ScreenScoreCountUpAnimaton : MonoBehaviour
	{
		public GameObject scoreTextObject;
		public float countDuration = 1.5f;
		public long score;

		private IEnumerator Start()
		{
			GameObject textObject = scoreTextObject != null ? scoreTextObject : gameObject;
			ITextComponent text = (ITextComponent)textObject.GetComponent(typeof(ITextComponent));
			if (text == null)
			{
				yield break;
			}
			float elapsed = 0f;
			while (elapsed < countDuration)
			{
				text.text = Tools.getNumericFormatString((long)(score * (elapsed / countDuration)));
				yield return null;
				elapsed += Time.deltaTime;
			}
			text.text = Tools.getNumericFormatString(score);
		}
	}
}
