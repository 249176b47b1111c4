/*
 * Builds a sliding offer visual from any number of tag strings, including none.
 */
namespace MelriRia {
    public interface ISlidingOfferVisualController {
        void Construct(params string[] tags);
    }
}
