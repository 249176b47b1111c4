namespace MelriRia
{
	/// <summary>
	/// Kind of a bonus result entry: a score value, or a value of an enum such as UnlimitedLengthEnum.
	/// </summary>
	public enum BonusEntryType
	{
		Value,
		EnumValue,
	}
}
