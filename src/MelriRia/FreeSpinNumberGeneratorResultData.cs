namespace MelriRia
{
	/// <summary>
	/// The free spins a scatter drew and the counts it was drawn from, for the generator's display.
	/// </summary>
	public class FreeSpinNumberGeneratorResultData : ISideExperienceResultData
	{
		public FreeSpinNumberGeneratorResultData(int freeSpins, int[] numbers)
		{
			this.freeSpins = freeSpins;
			this.numbers = numbers;
		}

		public int freeSpins { get; private set; }
		public int[] numbers { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR; } }
	}
}
