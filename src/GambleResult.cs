using MelriRia;

/// <summary>
/// Outcome of one gamble: the stake and what it paid (0 on a loss).
/// </summary>
public class GambleResult : IGambleResult {
	public long winAmount { get; set; }
	public long bet { get; set; }
}
