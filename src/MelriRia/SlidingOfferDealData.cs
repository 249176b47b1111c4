namespace MelriRia
{
	/// <summary>
	/// A one-pack sale shown as a sliding offer; the reply is read as for a single pack deal, and
	/// its visualIndicationTags decorate the slider.
	/// </summary>
	public class SlidingOfferDealData : SinglePackDealData
	{
		public override string promotionType
		{
			get { return AdManager.SLIDING_PACK_PROMOTION; }
		}

		public override string prefabName
		{
			get { return "SlidingOfferScreen"; }
		}

		public override string promotionName
		{
			get { return "Sliding offer promotion"; }
		}
	}
}
