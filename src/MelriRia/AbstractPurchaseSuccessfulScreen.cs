using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The "purchase successful" popup after a coin store purchase: shows the coins bought; collect
	/// closes it and then runs the caller's callback (which flies the coins to the balance).
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class AbstractPurchaseSuccessfulScreen : MonoBehaviour
	{
		public tk2dUIItem collectButton;
		public GameObject coinsTextObject;

		private Action onCollect;

		public void InitScreen(long coins, Action onCollect)
		{
			this.onCollect = onCollect;
			((ITextComponent)coinsTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(coins);
			collectButton.OnClick += onCollectClick;
		}

		private void onCollectClick()
		{
			collectButton.OnClick -= onCollectClick;
			GetComponent<Screen>().Close(onCollect);
		}
	}
}
