/*
 * A lever-style card that drops into view, spins through sprites to reveal a result, and flies
 * away to reset. Start moves it 1000 units up and lets FlyDown bring it back. Display cycles the
 * shared sprites for about two seconds, then shows the result sprite, the amount and a sound, and
 * runs the stored callback. displayReset flies up, blanks the card while it is out of view, flies
 * back down, and runs the callback on landing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DarkTonic.MasterAudio;

namespace MelriRia.Bonuses
{
    public class Card : AbstractCard
    {
        public Action onAnimationEnd;
        public tk2dUIItem cardButton;
        public tk2dTextMesh cardText;
        public SpriteRenderer spriteRenderer;
        public string leverDownSpriteName;
        public string leverUpSpriteName;
        public Sprite startSprite;

        public float flyDelay;
        /// <summary>
        /// Display picks SPARK for AGAIN, NONE for END, and WIN for every other type.
        /// </summary>
        private enum WinSound
        {
            NONE,
            SPARK,
            WIN
        }
        public GameObject ElectricParticleSystem;
        public AudioClip metal_impact;
        public AudioClip spin_sound;
        public AudioClip spin_win_sound;
        public AudioClip spark_sound;
        
        void Start() 
        {
            cardText.gameObject.SetActive(false);
            cardButton.OnClick += OnCardClick;
            Reset();
            // This is a relative offset in local space, and FlyDown moves the card by -1000
            // relative, so the entry animation ends at the position the card had in the scene.
            gameObject.transform.position += new Vector3(0, 1000, 0);
            FlyDown(flyDelay);
        }
        
        public override void OnCardClick()
        {
            if(null != onCardTouch)
            {
                onCardTouch(this, null);
            }
        }

        public override void displayReset(Action onAnimationEnd)
        {
            this.onAnimationEnd = onAnimationEnd;
            wasRevealed = true;
            cardButton.enabled = false;

            // The flight down starts one second after the card reaches the top. Its landing then
            // calls the onAnimationEnd stored just above.
            FlyUp(flyDelay, () => { this.FlyDown(1f); });
        }

        private void FlyUp(Action onEnd)
        {
            FlyUp(0, onEnd);
        }

        private void FlyUp(float delay, Action onEnd)
        {
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoIn);
            tweenConfig.delay = delay;

            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, 1000, 0), true, true);
            tweenConfig.addTweenProperty(positionTweenProperty);
            // This call overwrites the ExpoIn set above, so the tween uses BackOut.
            tweenConfig.setEaseType(GoEaseType.BackOut);
            // The sprite, lever and text are reset while the card is 1000 units away, so the
            // player never sees the blank card swapped in.
            GoTween tween = new GoTween(gameObject.transform, 0.5f, tweenConfig, completedTween =>
                {
                    //set blank sprite
                    spriteRenderer.sprite = startSprite;
                    Tools.replaceSprite(cardButton, leverUpSpriteName);
                    cardText.text = String.Empty; 
                    
                    //continue flow
                    onEnd();
                });

            Go.addTween(tween);
        }

        private void FlyDown()
        {
            FlyDown(0);
        }

        private void FlyDown(float flyDelay)
        {
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoIn);
            tweenConfig.delay = flyDelay;

            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, -1000, 0), true, true);
            tweenConfig.addTweenProperty(positionTweenProperty);
            tweenConfig.setEaseType(GoEaseType.BackOut);
            // The callback is captured when the flight starts, so a later change to the field does
            // not change what this landing calls. When Start calls this, Reset has just set the
            // field to null, so the first landing only plays the impact sound.
            Action onLanded = this.onAnimationEnd;
            GoTween tween = new GoTween(gameObject.transform, 0.5f, tweenConfig, completedTween =>
            {
                SoundManager.sharedManager().playEffect(metal_impact);
                if(null != onLanded)
                {
                    onLanded();
                }
            });

            Go.addTween(tween);
        }
        
        public override void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
        {
            // A card that is already revealed ignores later Display calls, so its callback cannot
            // fire twice.
            if (!wasRevealed)
            {
                this.onAnimationEnd = onAnimationEnd;
                wasRevealed = true;

                cardText.gameObject.SetActive(true);
                cardButton.enabled = false;

                string text = String.Empty;
                // A zero amount, as with AGAIN or END, leaves the text empty.
                if (0 < treasureData.winAmount)
                {
                    text = treasureData.winAmount.ToString();
                }
                WinSound winSound = WinSound.NONE;

                if (treasureData.type == TreasureType.AGAIN)
                    winSound = WinSound.SPARK;
                else if (treasureData.type != TreasureType.END)
                    winSound = WinSound.WIN;
                
                StartCoroutine(DisplayRoutine(text, sprite, winSound));
            }
        }

        IEnumerator DisplayRoutine(String text, Sprite sprite, WinSound winSound)
        {
            cardText.text = String.Empty;

            SoundManager.sharedManager().playEffect(spin_sound);
            Tools.replaceSprite(cardButton, leverDownSpriteName);
            
            spriteRenderer.gameObject.SetActive(true);
            // The index is increased before use, so the spin starts at sprite 1. With three
            // sprites it shows 1, 2, 0, 1, … for ten frames of 0.2 s each. The sprites list must
            // have at least one entry, because sprites[0] is read whenever the index wraps.
            int updates = 10;
            int spritesIndex = 0;
            for (int i = 0; i < updates; i++)
            {
                spritesIndex++;
                if (sprites.Count <= spritesIndex)
                    spritesIndex = 0;
                spriteRenderer.sprite = sprites[spritesIndex];
                yield return new WaitForSeconds(0.2f);
            }
            spriteRenderer.sprite = sprite;
            cardText.text = text;
            if (winSound == WinSound.SPARK)
            {
                SoundManager.sharedManager().playEffect(spark_sound);
                ElectricParticleSystem.SetActive(true);
            }
            else if (winSound == WinSound.WIN)
            {
                SoundManager.sharedManager().playEffect(spin_win_sound);
            }

            // This reads the field when the spin ends, not when Display was called.
            if (null != onAnimationEnd)
            {
                onAnimationEnd();
            }
        }

        public override void Disable()
        {
            cardButton.enabled = false;
        }

        /// <summary>
        /// Enable leaves a revealed card disabled, so the game can call Enable on every card
        /// without reopening ones already played.
        /// </summary>
        public override void Enable()
        {
            if (!wasRevealed)
            {
                cardButton.enabled = true;
            }
        }

        public override void Reset()
        {
            // This hides the effect that a SPARK reveal turned on.
            ElectricParticleSystem.SetActive(false);
            spriteRenderer.sprite = startSprite;
            Tools.replaceSprite(cardButton, leverUpSpriteName);
            cardText.text = String.Empty;
            // Clears the last reveal's callback.
            onAnimationEnd = null;
            wasRevealed = false;
            cardText.gameObject.SetActive(false);
            cardButton.enabled = true;
        }

        void Update()
        {

        }
    }
}
