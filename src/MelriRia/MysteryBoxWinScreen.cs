using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The mystery box win popup: shows the amount the box gave; collect closes it and then runs
	/// Machine's callback.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class MysteryBoxWinScreen : MonoBehaviour
	{
		public tk2dUIItem collectButton;
		public GameObject winAmountTextObject;

		private Screen screen;
		private long winAmount;
		private string resourceRequestTag;
		private Action onClose;

		public static void Construct(string resourceRequestTag, long winAmount, GameObject parent, Action onClose)
		{
			GameObject mysteryBoxWinScreenPrefab = ResourceManager.sharedManager.LoadPrefab("MysteryBoxWinScreen", resourceRequestTag);
			GameObject mysteryBoxWinScreenObject = (GameObject)Instantiate(mysteryBoxWinScreenPrefab);
			mysteryBoxWinScreenObject.transform.parent = parent.transform;
			MysteryBoxWinScreen mysteryBoxWinScreen = mysteryBoxWinScreenObject.GetComponent<MysteryBoxWinScreen>();
			mysteryBoxWinScreen.resourceRequestTag = resourceRequestTag;
			mysteryBoxWinScreen.winAmount = winAmount;
			mysteryBoxWinScreen.onClose = onClose;
		}

		void Start()
		{
			screen = GetComponent<Screen>();
			((ITextComponent)winAmountTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(winAmount);
			collectButton.OnClick += onCollect;
		}

		private void onCollect()
		{
			// Unwired first so a second tap during the close animation does nothing.
			collectButton.OnClick -= onCollect;
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag));
			screen.Close(onClose);
		}
	}
}
