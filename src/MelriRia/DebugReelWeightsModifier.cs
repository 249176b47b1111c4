/*
 * Hands the variable reel weights array to an optional callback that may change it in place; with
 * no callback set nothing happens.
 */
using System;

namespace MelriRia
{
    public class DebugReelWeightsModifier : IConstantReelWeightsModifier
    {
        public Action<int[]> onModifiyReelWeights;

        public void modifyVariableReelWeights(int[] variableReelWeights)
        {
            if (onModifiyReelWeights != null)
            {
                onModifiyReelWeights(variableReelWeights);
            }
        }
    }
}
