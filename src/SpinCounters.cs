/// <summary>
/// Counters a spin service keeps across spins: spins played, queued free spins, and spins since
/// the last flying and diamond sack.
/// </summary>
public class SpinCounters {
	public int NumOfSpins { get; set; }
	public int CurrentFreeSpins { get; set; }
	public int NumOfSpinsBetweenFlyingSack { get; set; }
	public int NumOfSpinsBetweenDiamondSack { get; set; }
}
