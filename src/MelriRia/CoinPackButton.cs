using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One pack button in the regular coin store: base coins, bonus percentage, total coins and
	/// price labels, a selected mark and the pack id used when buying.
	/// </summary>
	public class CoinPackButton : MonoBehaviour
	{
		public GameObject normalCoinsTextObj;
		public GameObject percentageTextObj;
		public GameObject totalCoinsTextObj;
		public GameObject priceTextObj;
		public GameObject selectedIndication;

		public string coinPackID { get; private set; }

		public void setCoinPackID(string coinPackID)
		{
			this.coinPackID = coinPackID;
		}

		public void setIsSelected(bool isSelected)
		{
			if (selectedIndication != null)
			{
				selectedIndication.SetActive(isSelected);
			}
		}

		public void setDisplay(string normalCoins, string percentage, string totalCoins, string price)
		{
			setText(normalCoinsTextObj, normalCoins);
			setText(percentageTextObj, percentage);
			setText(totalCoinsTextObj, totalCoins);
			setText(priceTextObj, price);
		}

		private static void setText(GameObject textObject, string text)
		{
			if (textObject != null)
			{
				((ITextComponent)textObject.GetComponent(typeof(ITextComponent))).text = text;
			}
		}
	}
}
