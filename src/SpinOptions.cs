/// <summary>
/// Options of one paid spin; with removeTotalBetFromBalance false the bet is not charged.
/// </summary>
public class SpinOptions {
	public bool removeTotalBetFromBalance = true;
}
