/// <summary>
/// One entry of a pay table: a value and how it pays. BET_MULTIPLIER pays value times the bet per
/// line; CONSTANT pays value coins whatever the bet.
/// </summary>
public class PayTableValue {
	/// <summary>
	/// How a pay table value pays.
	/// </summary>
	public enum PayTableValueType {
		BET_MULTIPLIER,
		CONSTANT
	}

	public long value;
	public PayTableValueType valueType;

	public PayTableValue(long value, PayTableValueType valueType) {
		this.value = value;
		this.valueType = valueType;
	}
}
