/*
 * Jackpot display item with a long amount, a qualified status flag and its jackpot type.
 */
namespace MelriRia {
    public interface IProgressiveJackpotItem {

        void SetJackpotAmount(long amount);

        void SetJackpotQualifiedStatus(bool status);

        eJackpotType JackpotType { get; }
    }
}
