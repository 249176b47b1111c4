/*
 * Free-spin counter display that sets count and position, plays an added-spins animation for a
 * machine tag, and reports whether to hide the spin button.
 */
using UnityEngine;

namespace MelriRia {
    public interface IFreeSpinsContainer {
        /// <summary>
        /// isGift defaults to false here and in playAddedFreeSpinsAnimation, so callers may omit it
        /// for ordinary spins.
        /// </summary>
        void setFreeSpins(int freeSpins, bool isGift = false);
        void setPosition(Vector3 position);
        void playAddedFreeSpinsAnimation(int freeSpins, string machineTag, bool isGift = false);
        bool shouldHideSpinButton { get;}
    }
}
