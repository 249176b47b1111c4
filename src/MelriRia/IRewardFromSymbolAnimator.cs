/*
 * Animator initialised with a machine tag that animates a list of symbol data against reward
 * result data, taking a completion callback.
 */
using System.Collections.Generic;
using System;


namespace MelriRia {
    public interface IRewardFromSymbolAnimator {
        void StartAnimation(List<RewardFromSymbolSideExperienceSymbolData> symbolList, RewardFromSymbolSideExperienceResultData resultData, Action onComplete);
        void init(string machineTag);
    }
}
