/*
 * Shows the level needed to become eligible for progressive jackpots and closes when its close
 * button is pressed.
 */
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	[RequireComponent(typeof (Screen))]
	public class ProgressiveJackpotsLockScreen : MonoBehaviour
	{
		Screen myScreen;

		public GameObject closeButton;

		public GameObject textObject;

		ITextComponent lockText;

		void Awake() {
			myScreen = GetComponent<Screen>();
			var closeBtn = closeButton.GetComponent<tk2dUIItem>();
			closeBtn.OnClick += HandleOnClick;
			lockText = (ITextComponent)textObject.GetComponent (typeof(ITextComponent));
		}

		/// <summary>
		/// Must be called after Awake, which caches lockText. Example: level 12 produces a two-line
		/// message ending in A MINIMAL LEVEL OF 12 IS REQUIRED.
		/// </summary>
		public void SetLevelToUnlock(int level){
			lockText.text = "TO ENJOY PROGRESSIVE JACKPOT ELIGIBILITY, \nA MINIMAL LEVEL OF " + level + " IS REQUIRED";
		}

		private void HandleOnClick() {
			// Closes with a callback that does nothing.
			myScreen.Close (() => {
				return;
			});
		}
	}

}
