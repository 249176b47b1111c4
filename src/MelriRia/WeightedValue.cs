using System;

namespace MelriRia
{
	/// <summary>
	/// A value with its weight in a weighted draw.
	/// </summary>
	[Serializable]
	public class WeightedValue : IWeightedProperty
	{
		public int value;
		public int weight;

		public int Weight { get { return weight; } }
	}
}
