using System;
using UnityEngine;

namespace MelriRia {
    /// <summary>
    /// Shows a line win count-up; onWinGainEnd receives the win once it is done.
    /// </summary>
    public interface ILineWinGainAnimation {
        Action OnPlayLineWinSound { get; set; }

        void ShowLineWinGain(long win, Action<long> onWinGainEnd);

        /// <summary>
        /// Resets the animation so the next line win starts fresh.
        /// </summary>
        void Reset();
    }
}
