using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// A card of the six-card bonus as the board sees it: it raises onCardTouch when touched, can be
    /// made touchable or not, and turns back face down with displayReset (a card that was not
    /// revealed has nothing to turn and does not call back).
    /// </summary>
    public abstract class AbstractGameCard : MonoBehaviour
    {
        public EventHandler onCardTouch { get; set; }
        public List<Sprite> sprites { get; set; }
        public bool wasRevealed { get; set; }

        public abstract void Enable();
        public abstract void Disable();
        public abstract void Reset();
        public abstract void displayReset(Action onAnimationEnd);
    }
}
