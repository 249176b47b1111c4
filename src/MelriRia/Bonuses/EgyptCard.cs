/*
 * A card covered by a door. Display places the result sprite and amount behind the door, then
 * lifts the door 300 local units over three seconds while a coroutine shakes it. After that it
 * plays the win or again sound and runs the stored callback. displayReset lowers the door, but
 * only if it has moved, and snaps it back to the position saved in Start. TreasureData, the
 * immutable pair of amount and type that every card is shown, is defined here too.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using DarkTonic.MasterAudio;

namespace MelriRia.Bonuses
{
    public class EgyptCard : AbstractCard
    {
        public Action onAnimationEnd;
        public tk2dTextMesh cardText;
        public tk2dUIItem cardButton;
        public GameObject doorSprite;
        public SpriteRenderer spriteRenderer;
        public ParticleSystem hitParticles;

        private enum DisplaySound
        { 
            WIN,
            AGAIN,
            NONE
        }
	    public AudioClip coffinOpenSound;
	    public AudioClip coffinCloseSound;
	    public AudioClip againSound;
	    public AudioClip winSound;
        public ParticleSystem againParticles;

        private Vector3 doorSpriteStartPosition;
        
        void Start()
        {
            cardButton.OnClick += OnCardClick;
            // The saved position lets displayReset tell whether the door was lifted and put it
            // back exactly after lowering.
            doorSpriteStartPosition = doorSprite.transform.localPosition;
            Reset();
        }

        public override void OnCardClick()
        {
            if(onCardTouch != null)
            {
				onCardTouch(this, null);
            }
        }

        public override void displayReset(Action onAnimationEnd)
        {
            this.onAnimationEnd = onAnimationEnd;
            cardButton.enabled = false;
            wasRevealed = true;
            if (doorSprite.transform.localPosition != doorSpriteStartPosition)
            {
                // Inside these lambdas, onAnimationEnd is the method parameter, which hides the
                // field of the same name. The caller's callback is therefore run directly, even if
                // Reset clears the field meanwhile.
                lowerDoor(()=>
                {
                    doorSprite.transform.localPosition = doorSpriteStartPosition;
                    onAnimationEnd();
                });
            }
            else
            {
                // For a card that was never opened, the callback runs at once, so the counter in
                // redoAll still reaches zero.
                onAnimationEnd();
            }
        }

        private void lowerDoor(Action animationEnd)
        {
			// The open sound is kept so it can be stopped when the door lands. Then the close
			// sound, the hit particles and the callback follow.
			AudioSource effectSource = SoundManager.sharedManager().playEffectFromClip(coffinOpenSound);

            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoIn);
            tweenConfig.delay = 0.5f;
			
            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, -300, 0), true, true);
            tweenConfig.addTweenProperty(positionTweenProperty);
			
            tweenConfig.setEaseType(GoEaseType.BackOut);

            // This is a one-second BackOut move after a 0.5 s delay, so the whole close takes
            // about 1.5 s.
            GoTween tween = new GoTween(doorSprite.transform, 1f, tweenConfig, completedTween =>
            {
                againParticles.gameObject.SetActive(false);
				SoundManager.sharedManager().StopEffect(effectSource);
				SoundManager.sharedManager().playEffect(coffinCloseSound);
				hitParticles.Play();
                animationEnd();
            });
            Go.addTween(tween);
        }

        private IEnumerator shakeDoorRoutine()
        {
            float max_duration = 2.5f;
            float max_sideways_duration = 0.1f;
            // The timer starts at half a swing, so the first swing lasts about 0.05 s and every
            // later one about 0.1 s. At 50 units per second that is about +2.5, then -5, +5, and
            // so on, which keeps the door wobbling around its start x. A frame that reaches the
            // swing length moves nothing and only reverses the direction.
            float sideways_duration = max_sideways_duration / 2;
            float duration = 0;
            float xShakeOffset = 50;
            while(duration < max_duration)
            {
                duration += Time.deltaTime;
                sideways_duration += Time.deltaTime;
                if(sideways_duration < max_sideways_duration)
                {
                    doorSprite.transform.localPosition += new Vector3(xShakeOffset * Time.deltaTime, 0, 0);
                }
                else
                {
                    sideways_duration = 0;
                    xShakeOffset *= -1;
                }
                yield return null;
            }
            
        }

        private void liftDoor(Action animationEnd)
        {
            AudioSource effectSource = SoundManager.sharedManager().playEffectFromClip(coffinOpenSound);

            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoIn);
            tweenConfig.delay = 0.2f;

            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, 300, 0), true, true);
            tweenConfig.addTweenProperty(positionTweenProperty);

            tweenConfig.setEaseType(GoEaseType.Linear);

            // The lift runs for three seconds after a 0.2 s delay. The shake started below stops
            // after 2.5 s, so the last part of the rise is steady.
            GoTween tween = new GoTween(doorSprite.transform, 3f, tweenConfig, completedTween =>
            {
                SoundManager.sharedManager().StopEffect(effectSource);
                animationEnd();
            });
            Go.addTween(tween);
            StartCoroutine(shakeDoorRoutine());
        }

        public override void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
        {
            if (!wasRevealed)
            {
                this.onAnimationEnd = onAnimationEnd;
                wasRevealed = true;
                cardButton.enabled = false;

                string text = String.Empty;
                DisplaySound sound = DisplaySound.NONE;
                // This clears the effect left over from an earlier AGAIN before the new result is
                // set.
                againParticles.gameObject.SetActive(false);

                // A positive amount always counts as a win. Only a zero amount is checked for
                // AGAIN, and END gets no sound.
                if (0 < treasureData.winAmount)
                {
                    text = treasureData.winAmount.ToString();
                    sound = DisplaySound.WIN;
                }
                else if(treasureData.type == TreasureType.AGAIN)
                {
                    sound = DisplaySound.AGAIN;
                    againParticles.gameObject.SetActive(true);
                }
                  

                StartCoroutine(DisplayRoutine(text, sprite, sound));
            }
        }

        IEnumerator DisplayRoutine(String text, Sprite sprite, DisplaySound sound)
        {
            spriteRenderer.gameObject.SetActive(true);
            spriteRenderer.sprite = sprite;
            cardText.text = text;
            liftDoor(()=> 
            {
                if(sound == DisplaySound.WIN)
                {
                    SoundManager.sharedManager().playEffect(winSound);
                }
                else if (sound == DisplaySound.AGAIN)
                {
                    SoundManager.sharedManager().playEffect(againSound);
                }
                // This calls the field at the moment the door finishes rising.
                onAnimationEnd();
            });
            // Only the start of the lift happens here. Everything else runs in the liftDoor
            // callback, so the coroutine ends after one frame.
            yield return null;
        }

        public override void Disable()
        {
            cardButton.enabled = false;
        }

        public override void Enable()
        {
            if (!wasRevealed)
            {
                cardButton.enabled = true;
            }
        }

        public override void Reset()
        {
            // Unlike the lever card, this does not touch the door or the sprites, because
            // displayReset has already put the door back.
            onAnimationEnd = null;
            wasRevealed = false;
            cardButton.enabled = true;
        }

        void Update()
        {

        }
    }

    public class TreasureData
    {
        public TreasureData(int winAmount, TreasureType type)
        {
            this.type = type;
            this.winAmount = winAmount;
        }

        public TreasureType type { get; private set; }
        public int winAmount { get; private set; }

    }
}
