using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One pack button in the horizontal offers store: base, free and total coin labels, the price,
	/// a display-option sprite and, for a discounted pack, the total before and after the discount.
	/// The selection bar moves to its anchor.
	/// </summary>
	public class HorizontalCoinPackButton : MonoBehaviour
	{
		public GameObject normalCoinsTextObj;
		public GameObject freeCoinsTextObj;
		public GameObject totalCoinsTextObj;
		public GameObject priceTextObj;
		public GameObject previousTotalCoinsTextObj;
		public GameObject discountTotalCoinsTextObj;
		public SpriteRenderer displayOptionRenderer;
		public Transform selectionBarAnchor;

		public string coinPackID { get; private set; }

		public void setCoinPackID(string coinPackID)
		{
			this.coinPackID = coinPackID;
		}

		public void setDisplay(string normalCoins, string freeCoins, string totalCoins, string price)
		{
			setText(normalCoinsTextObj, normalCoins);
			setText(freeCoinsTextObj, freeCoins);
			setText(totalCoinsTextObj, totalCoins);
			setText(priceTextObj, price);
		}

		/// <summary>
		/// Shows the total before the discount; the discounted total waits hidden for
		/// showDiscountTransitionAnimation.
		/// </summary>
		public void ShowDiscount(string coinsBeforeDiscount, string totalCoins)
		{
			setText(previousTotalCoinsTextObj, coinsBeforeDiscount);
			setText(discountTotalCoinsTextObj, totalCoins);
			if (previousTotalCoinsTextObj != null) previousTotalCoinsTextObj.SetActive(true);
			discountTotalCoinsTextObj.SetActive(false);
		}

		public void setDisplayOptionSprite(Sprite sprite)
		{
			displayOptionRenderer.sprite = sprite;
		}

		public Vector3 getPositionForSelectionBar()
		{
			return selectionBarAnchor != null ? selectionBarAnchor.position : transform.position;
		}

		/// <summary>
		/// Fades the total before the discount out and the discounted total in.
		/// </summary>
		public IEnumerator showDiscountTransitionAnimation()
		{
			GoTweenChain chain = new GoTweenChain();
			chain.append(previousTotalCoinsTextObj.GetComponent<TMPro.TextMeshPro>().Fade(0.25f, 0));
			GoTween fadeIn = discountTotalCoinsTextObj.GetComponent<TMPro.TextMeshPro>().Fade(0.25f, 1);
			fadeIn.setOnBeginHandler(t =>
			{
				previousTotalCoinsTextObj.SetActive(false);
				discountTotalCoinsTextObj.SetActive(true);
			});
			chain.append(fadeIn);
			chain.play();
			yield return StartCoroutine(chain.waitForCompletion());
		}

		/// <summary>
		/// Fades the label out, swaps in the new amount and fades it back in.
		/// </summary>
		public IEnumerator updateCoinAmountAnimation(GameObject textObject, string newAmount)
		{
			GoTweenChain chain = new GoTweenChain();
			chain.append(textObject.GetComponent<TMPro.TextMeshPro>().Fade(0.25f, 0));
			GoTween fadeIn = textObject.GetComponent<TMPro.TextMeshPro>().Fade(0.25f, 1);
			fadeIn.setOnBeginHandler(t => setText(textObject, newAmount));
			chain.append(fadeIn);
			chain.play();
			yield return StartCoroutine(chain.waitForCompletion());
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
