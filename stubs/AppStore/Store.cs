// Stand-in for the device's app store billing service: it charges nothing and answers every purchase unpaid (the buyer cancelled), unless a test's own call to ApproveNextPurchase has approved one payment beforehand.
using System;

namespace AppStore
{
	public static class Store
	{
		private static int approvedPayments;

		public static bool HasProduct(string productId)
		{
			return !string.IsNullOrEmpty(productId);
		}

		public static void ApproveNextPurchase()
		{
			approvedPayments++;
		}

		public static void Purchase(string productId, Action<string> onPaid, Action<string> onUnpaid)
		{
			if (approvedPayments > 0 && HasProduct(productId))
			{
				approvedPayments--;
				onPaid("{\"productId\":\"" + productId + "\",\"orderId\":\"" + Guid.NewGuid() + "\"}");
			}
			else
			{
				onUnpaid("cancelled");
			}
		}
	}
}
