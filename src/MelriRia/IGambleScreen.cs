/*
 * Gamble screen shown with the current win and a constant payout, using settable hooks to produce
 * and receive results.
 */
using System;

namespace MelriRia {
    public interface IGambleScreen {
        Func<float, long, IGambleResult> onGamble { get; set; }
        void Show(long currentWinAmount, float constantGamblePayout);
        Action<IGambleResult> onScreenClose { get; set; }
    }
}
