/*
 * Read-only access to a jackpot value stored as long.
 */
namespace MelriRia {
    public interface IMachineData {
        long Jackpot { get; }
    }
}
