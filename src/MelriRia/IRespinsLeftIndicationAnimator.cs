/*
 * Runs a respins-left indication from result data, taking a completion callback.
 */
using System;


namespace MelriRia {
    public interface IRespinsLeftIndicationAnimator {
        void RunRespinIndicationAnimation(RespinsLeftResultData resultData, Action onComplete);
    }
}
