using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The first-time prompt before spinning with premium coins: approve or decline raises
	/// onPremiumSpinApprovalClick with the choice, then the prompt closes.
	/// </summary>
	public class PremiumCoinSpinIndicationScript : MonoBehaviour
	{
		public event Action<bool> onPremiumSpinApprovalClick;

		public tk2dUIItem approveButton;
		public tk2dUIItem declineButton;

		void Awake()
		{
			approveButton.OnClick += () => decide(true);
			declineButton.OnClick += () => decide(false);
		}

		private void decide(bool spinDecision)
		{
			if (onPremiumSpinApprovalClick != null)
			{
				onPremiumSpinApprovalClick(spinDecision);
			}
			Destroy(gameObject);
		}
	}
}
