using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Two buttons bonus.
    /// This class handles the buttons, the start of the bonus and the closing of the screen when
    /// the bonus ends.
    /// To use, attach this script to a game.
    /// Afterwards, create a logics script, which implements <see cref="ITwoButtonsBonusLogics"/>, and
    /// attach it to the game.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class TwoButtonsBonus : AbstractBonus
    {
        /// <summary>
        /// A background music clip.
        /// </summary>
        public AudioClip a_background;
        /// <summary>
        /// The left button.
        /// </summary>
        public tk2dUIItem leftButton;
        /// <summary>
        /// The right button.
        /// </summary>
        public tk2dUIItem rightButton;
        /// <summary>
        /// The bonus' logics.
        /// </summary>
        private ITwoButtonsBonusLogics logics;

        /// <summary>
        /// A reference to the screen.
        /// </summary>
        private Screen screen;

        /// <summary>
        /// The score amount.
        /// </summary>
        private int scoreAmount;

        /// <summary>
        /// A callback to complete the bonus.
        /// </summary>
        private Action<int> onBonusEnd;

        private int finalWinAmount;

        /// <summary>
        /// scoreAmount is both the total the logics spreads over the results and the amount
        /// reported when the screen closes.
        /// </summary>
        public override void StartBonus(int scoreAmount,Action<int> onBonusEnd)
        {
            this.finalWinAmount = scoreAmount;
            this.scoreAmount = scoreAmount;
            this.onBonusEnd = onBonusEnd;
            this.screen = GetComponent<Screen>();
            this.setLogics();
            this.logics.startBonus();
        }

        

        /// <summary>
        /// Retrieve the specific logics components from the game type class and initialize
        /// <see cref="logics"/> to that.
        /// </summary>
        private void setLogics()
        {
            leftButton.enabled = false;
            rightButton.enabled = false;
            // The logics component must be on the same game object, or this cast leaves logics
            // null and setup throws.
            logics = (ITwoButtonsBonusLogics)GetComponent(typeof(ITwoButtonsBonusLogics));
            logics.setup(scoreAmount, leftButton, rightButton, () => {
                this.OnBonusEnd();
            });
        }

        /// <summary>
        /// Gets called when the bonus ends.
        /// </summary>
        private void OnBonusEnd()
        {
            SoundManager.sharedManager().crossInSpinSound();
            // The result is reported only after the screen has finished closing.
            screen.Close(()=> {
                if (this.onBonusEnd != null)
                    this.onBonusEnd(finalWinAmount);
            });
        }
    }

}
