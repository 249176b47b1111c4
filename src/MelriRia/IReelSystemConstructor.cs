/*
 * Builds a reel system from machine settings; Create returns nothing, so anything built stays with
 * the implementer.
 */
namespace MelriRia {
    public interface IReelSystemConstructor {
        void Create(MachineSettings machineSettings);
    }
}
