/*
 * Exposes an int Order, giving side experiences a value they can be sorted by.
 */
namespace MelriRia {
    public interface IOrderableSideExperience {
        int Order { get; }
    }
}
