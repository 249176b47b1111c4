/*
 * Contract for a clickable card that is shown with treasure data and a sprite, reset, and enabled
 * or disabled; both display calls take an end-of-animation Action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public interface ICard
    {
        EventHandler onCardTouch { get; set; }
        List<Sprite> sprites { set; }
        bool wasRevealed { get; }

        void OnCardClick();
        void displayReset(Action onAnimationEnd);
        void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd);
        void Disable();
        void Enable();
        void Reset();
    }
}
