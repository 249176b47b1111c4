/*
 * Pairs a symbol string with an integer weight and exposes it through IWeightedProperty, so
 * Tools.getRandomProperty can pick symbols in proportion to weight.
 */
using System;

namespace MelriRia
{
	[Serializable]
	public class WeightedSymbol : IWeightedProperty
	{
		public string symbol;
		public int weight;

		public WeightedSymbol( string symbol, int weight )
		{
			this.symbol = symbol;
			this.weight = weight;
		}

		private WeightedSymbol() { }

		public int Weight { get { return weight; } }
	}
}
