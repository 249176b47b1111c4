using System;

namespace MelriRia
{
	[Serializable]
	public class WeightedValue : IWeightedProperty
	{
		public int value;
		public int weight;

		public int Weight { get { return weight; } }
	}
}
