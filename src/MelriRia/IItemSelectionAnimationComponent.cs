using System;
using UnityEngine;

namespace MelriRia {
    /// <summary>
    /// init must run before the game start, selection and game over animations.
    /// </summary>
    public interface IItemSelectionAnimationComponent {
        void init();
        void PlayGameStartAnimation(Action onComplete);
        /// <summary>
        /// Animates a single picked item together with its result entry; onComplete moves the bonus
        /// game on.
        /// </summary>
        void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete);
        void playGameOverAnimation(Action onComplete);
    }
}
