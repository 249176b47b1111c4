/*
 * Runs a wild path animation over symbol data with a win-end callback.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public interface IWildPathAnimationController
    {
        void RunWildPathAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd);
    }
}
