/*
 * The method returns void, so any change to the weights has to be written in place into the passed
 * array.
 */
namespace MelriRia {
    public interface IConstantReelWeightsModifier {
        void modifyVariableReelWeights(int[] variableReelWeights);
    }
}
