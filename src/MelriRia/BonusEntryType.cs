namespace MelriRia
{
	// Kind of a bonus result entry: a score value, or a value of an enum such as UnlimitedLengthEnum.
	public enum BonusEntryType
	{
		Value,
		EnumValue,
	}
}
