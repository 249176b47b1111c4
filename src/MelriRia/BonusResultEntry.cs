namespace MelriRia
{
	/// <summary>
	/// One step of a bonus game's pre-generated result: a boxed int score for Value entries, a boxed
	/// enum (e.g. UnlimitedLengthEnum.AGAIN) for EnumValue entries.
	/// </summary>
	public class BonusResultEntry
	{
		public BonusEntryType EntryType { get; set; }

		public object EntryValue { get; set; }
	}
}
