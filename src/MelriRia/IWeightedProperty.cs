/*
 * Anything carrying an integer weight, exposed read-only.
 */
namespace MelriRia
{
    public interface IWeightedProperty
    {
        int Weight { get; }
    }
}
