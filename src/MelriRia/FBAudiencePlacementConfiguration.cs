/*
 * Serializable pairing of a placement name with its Facebook Audience identifier.
 */
using System;

namespace MelriRia
{
	[Serializable()]
	public class FBAudiencePlacementConfiguration
	{
		public string placement;
		public string adPlacementId;
	}
}
