/*
 * Serializable Lifestreet settings: switches for ad integration and the tracker, tag site, key and
 * slot strings, and tracker URLs for app start and purchase events. Every string defaults to
 * empty.
 */
using System;

namespace MelriRia
{
	[Serializable()]
	public class LifestreetConfiguration
	{
		public bool useLifestreetAdIntegration;
		public bool useLifestreetTracker;
		public string lifestreetTagSite = string.Empty;
		public string lifestreetTagKey = string.Empty;
		public string lifestreetTagSlot = string.Empty;
		public string lifestreetTrackerURL_APPSTART = string.Empty;
		public string lifestreetTrackerURL_PURCHASE = string.Empty;
	}
}
