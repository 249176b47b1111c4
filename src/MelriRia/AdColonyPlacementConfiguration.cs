/*
 * Serializable pairing of a placement name with its AdColony identifier.
 */
using System;

namespace MelriRia
{
	[Serializable()]
	public class AdColonyPlacementConfiguration
	{
		public string placement;
		public string adPlacementId;
	}
}
