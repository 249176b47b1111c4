/*
 * Spin animation contract: animates a spin result at a speed, stops a single reel at a given first
 * visible symbol, reports whether it is animating and whether a reel can stop, handles initial
 * result data, and exposes settable callbacks for animation end and each stopped symbol.
 */
using UnityEngine;
using MelriRia;


namespace MelriRia {
    public interface ISpinAnimator {
        void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);
        void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel);
        bool IsAnimatingSpin();
        bool CanStopReelAnimation(int reelIndex);
        System.Action onAnimationEnd { get; set; }
        System.Action<Symbol> onSymbolStoppedOnReel { get; set; }

        void handleInitialresultSetData(ResultSet resultSet);
    }
}
