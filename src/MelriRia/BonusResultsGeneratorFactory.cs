namespace MelriRia
{
	// Hands out the results generator of a kind; callers cast it to the class they asked for.
	public static class BonusResultsGeneratorFactory
	{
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
