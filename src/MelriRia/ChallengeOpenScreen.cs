/*
 * Loads the open-screen prefab, fills its details child from the challenge data and wires the go
 * button. A go tap raises onGoClick first and then closes the screen.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The screen a challenge machine opens with: the challenge's details and a go button that
	/// closes it.
	/// </summary>
	public class ChallengeOpenScreen : MonoBehaviour
	{
		public event Action onGoClick;
		public tk2dUIItem goButton;

		public static ChallengeOpenScreen Create(ChallengeConstructorData data, SymbolSpritesDefinitions symbolSprites, string requestTag)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ChallengeOpenScreen", requestTag);
			GameObject screenObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			ChallengeOpenScreen screen = screenObject.GetComponent<ChallengeOpenScreen>();
			IChallengeDetailsDisplay details = screenObject.GetComponentInChildren(typeof(IChallengeDetailsDisplay)) as IChallengeDetailsDisplay;
			details.Display(data, symbolSprites, requestTag);
			// The go button is wired here rather than in Awake, so only screens built through
			// Create respond to it.
			screen.goButton.OnClick += screen.onGoButtonClick;
			return screen;
		}

		private void onGoButtonClick()
		{
			if (onGoClick != null)
			{
				onGoClick();
			}
			// Listeners run before Close, so they still find the screen open.
			GetComponent<Screen>().Close();
		}
	}
}
