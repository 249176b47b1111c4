using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The coin store's bonus-collect part: its button raises onCollect while the bonus can be
	/// collected, the label shows the amount, and the button shows as taken once collected.
	/// </summary>
	public class CoinStoreCollectComponent : MonoBehaviour
	{
		public event Action onCollect;

		public tk2dUIItem collectButton;
		public GameObject amountLabelObject;
		public GameObject takenIndication;

		private bool m_CanCollect;

		void Awake()
		{
			collectButton.OnClick += () =>
			{
				if (m_CanCollect && onCollect != null)
				{
					onCollect();
				}
			};
		}

		public void setCollectState(bool canCollect, bool hasTakenCoinStoreBonus)
		{
			onStateChange(canCollect);
			if (takenIndication != null)
			{
				takenIndication.SetActive(hasTakenCoinStoreBonus && !canCollect);
			}
		}

		public void setCollectAmount(int amount)
		{
			((ITextComponent)amountLabelObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(amount);
		}

		public void onStateChange(bool canCollect)
		{
			m_CanCollect = canCollect;
			collectButton.enabled = canCollect;
		}
	}
}
