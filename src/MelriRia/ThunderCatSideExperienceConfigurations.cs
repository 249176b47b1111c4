using System;

namespace MelriRia
{
	[Serializable]
	public class ThunderCatSideExperienceConfigurations
	{
		public bool hasThunderCatSideExperience;
		public ThunderCatFeatureSymbol[] m_FeatureSymbols = new ThunderCatFeatureSymbol[0];
		public OddsData.SYMBOLS NonPayingSymbol;
	}
}
