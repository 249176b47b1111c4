/*
 * Serializable trail node: id, required challenge ids, its associated challenge id and node type.
 */
using System;

namespace MelriRia
{
    [System.Serializable]
    public struct PandaStageInChapterData
    {
        public int nodeID;
        public int[] challengeRequirementID;
        public int associatedChallengeID;
        public ePandaTrailNodeType nodeType;
    }
}
