/*
 * Coin-moving screen contract: a close callback taking a long and a bool, an initial coin amount
 * with total bet, a target position, and StartMoving to begin.
 */
using System;
using UnityEngine;

namespace MelriRia {
    public interface IFlyingSackScreen {
        void setOnClosedAction(Action<long, bool> action);
        void setInitialCoinAmount(long winAmount, long totalBet);
        void informAboutCoinTargetPosition(Vector3 targetPosition);
        void StartMoving();
    }
}
