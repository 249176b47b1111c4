/// <summary>
/// A machine's pay table as shown on its info screen: the value one symbol pays for (index + 1)
/// of a kind.
/// </summary>
public interface IPayTable {
	long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int index);
}
