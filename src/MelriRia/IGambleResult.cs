/*
 * Mutable pair of a win amount and a bet, both stored as long.
 */
namespace MelriRia {
    public interface IGambleResult {
        long winAmount { get; set; }
        long bet { get; set; }
    }
}
