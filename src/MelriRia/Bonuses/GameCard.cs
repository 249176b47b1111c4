/*
 * Turns a bonus card over with a two-step scale tween and routes its taps. Start records the
 * card's resting scale and hooks the button, and a tap raises onCardTouch. startFlip and
 * displayReset both use flip, which shrinks the card's width to zero, swaps the sprite and widens
 * it again before calling back. Reset jumps straight back to the face-down state.
 */
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// A six-card bonus card: its button raises onCardTouch; startFlip turns it over (the card
    /// narrows to nothing, shows the given face and widens again) and then calls back.
    /// </summary>
    public class GameCard : AbstractGameCard
    {
        private const float HALF_FLIP_DURATION = 0.2f;

        public tk2dUIItem cardButton;
        public SpriteRenderer spriteRenderer;
        public Sprite backSprite;

        private Vector3 m_FullScale;

        void Start()
        {
            // Flips widen back to this scale, so Start must run before any flip; until then it is
            // zero.
            m_FullScale = transform.localScale;
            cardButton.OnClick += onCardClick;
        }

        private void onCardClick()
        {
            if (onCardTouch != null)
            {
                onCardTouch(this, EventArgs.Empty);
            }
        }

        // cardData is null when the board shows the leftover faces at the end.
        public void startFlip(CardData cardData, Sprite face, Action onFlipEnd)
        {
            // The button is turned off so the card takes no taps while it turns.
            cardButton.enabled = false;
            flip(face, onFlipEnd);
        }

        public override void displayReset(Action onAnimationEnd)
        {
            // Only a revealed card flips back; otherwise onAnimationEnd is never called.
            if (wasRevealed)
            {
                flip(backSprite, onAnimationEnd);
            }
        }

        private void flip(Sprite face, Action onFlipEnd)
        {
            // Stopping earlier tweens keeps an unfinished flip from fighting this one; the two 0.2
            // s halves make a 0.4 s flip.
            Go.killAllTweensWithTarget(transform);
            Go.to(transform, HALF_FLIP_DURATION, new GoTweenConfig().scale(new Vector3(0f, m_FullScale.y, m_FullScale.z)).onComplete(narrowed =>
            {
                // The sprite is swapped while the card has zero width, so the change is never
                // seen.
                spriteRenderer.sprite = face;
                Go.to(transform, HALF_FLIP_DURATION, new GoTweenConfig().scale(m_FullScale).onComplete(widened =>
                {
                    if (onFlipEnd != null)
                    {
                        onFlipEnd();
                    }
                }));
            }));
        }

        public override void Enable()
        {
            if (!wasRevealed)
            {
                cardButton.enabled = true;
            }
        }

        public override void Disable()
        {
            cardButton.enabled = false;
        }

        public override void Reset()
        {
            // Cancels any running flip, so the card jumps to face-down at full width with no
            // animation.
            Go.killAllTweensWithTarget(transform);
            transform.localScale = m_FullScale;
            spriteRenderer.sprite = backSprite;
            wasRevealed = false;
        }
    }
}
