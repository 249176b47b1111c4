/*
 * Serializable pairing of a placement name with its AdMob ad unit.
 */
using System;

namespace MelriRia
{
	[Serializable()]
	public class AdMobPlacementConfiguration
	{
		public string placement;
		public string adUnitId;
	}
}
