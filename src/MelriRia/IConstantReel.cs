/*
 * Supplies two groups of constant reel definitions, regular and scatter, each as a jagged string
 * array.
 */
namespace MelriRia {
    public interface IConstantReel {

        string[][] getScatterConstantReelsDefinitions();

        string[][] getConstantReelsDefinitions();
    }
}
