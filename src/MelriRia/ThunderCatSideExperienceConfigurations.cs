using System;

namespace MelriRia
{
	/// <summary>
	/// A machine's thunder cat settings: whether it has the experience, its weighted feature symbols and the non-paying symbol.
	/// </summary>
	[Serializable]
	public class ThunderCatSideExperienceConfigurations
	{
		public bool hasThunderCatSideExperience;
		public ThunderCatFeatureSymbol[] m_FeatureSymbols = new ThunderCatFeatureSymbol[0];
		public OddsData.SYMBOLS NonPayingSymbol;
	}
}
