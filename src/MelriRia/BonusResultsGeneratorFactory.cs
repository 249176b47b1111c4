namespace MelriRia
{
	/// <summary>
	/// Hands out the results generator of a kind; callers cast it to the class they asked for.
	/// </summary>
	public static class BonusResultsGeneratorFactory
	{
		/// <summary>
		/// The kinds of results generator the factory hands out.
		/// </summary>
		public enum BonusResultsGeneratorType
		{
			UnlimitedLengthWithInventory,
		}

		public static object GetResultsGenerator(BonusResultsGeneratorType type)
		{
			switch (type)
			{
				case BonusResultsGeneratorType.UnlimitedLengthWithInventory:
					return new UnlimitedLengthWithInventoryBonusResultsGenerator();
				default:
					return null;
			}
		}
	}
}
