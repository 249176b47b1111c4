/*
 * Runs the timed vault bonus. Awake registers the static instance, shows the starting score and
 * time, and hooks up the go button. Clicking go hides the start layer, starts the countdown, the
 * coin spawner and the music, and caught coins then add to the score through AddScore. When the
 * countdown ends, the screen closes and the accumulated score is passed to the end callback.
 */
using MelriRia.Bonuses;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia.Bonuses
{
    [RequireComponent(typeof(Screen))]
    public class VaultController : AbstractBonus
    {
        public static VaultController instance;
        private int score;
        public GameObject winText;
        public GameObject timeText;
        public float time;
        public tk2dUIItem goButton;
        public string enabledButtonName;
        public string pressedButtonName;
        public GameObject startLayer;
        public AudioClip backgroundMusic;
        private Action<int> onBonusEnd;
        private Screen myScreen;

        private void Awake()
        {
            instance = this;
            
            winText.GetComponent<TextMeshPro>().text = score.ToString();
            timeText.GetComponent<TextMeshPro>().text = formatTime(time);

            goButton.OnClick += () => {
                onButtonClick();
            };

            goButton.OnUp += () => {
                onButtonUp();
            };

            goButton.OnDown += () => {
                onButtonDown();
            };

            myScreen = GetComponent<Screen>();

        }

        private void Update()
        {

        }

        /// <summary>
        /// Only stores the callback, adding it to any callback already registered. scoreAmount is
        /// not read, and the bonus actually begins on the go button click.
        /// </summary>
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            this.onBonusEnd += onBonusEnd;
        }

        public void AddScore(int scoreToAdd)
        {
            score += scoreToAdd;

            winText.GetComponent<TextMeshPro>().text = score.ToString();
        }

        public void onButtonClick()
        {

            

            startLayer.SetActive(false);

            StartCoroutine(Timer());

            VaultCoinsAndSackSpwaner.instance.BeginSpawn();

            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
            SoundManager.sharedManager().playEffect(backgroundMusic);
        }

        public void onButtonDown()
        {
            goButton.GetComponent<tk2dSprite>().SetSprite(pressedButtonName);
        }

        public void onButtonUp()
        {
            goButton.GetComponent<tk2dSprite>().SetSprite(enabledButtonName);
        }

        /// <summary>
        /// Truncates to whole seconds and pads values below 10 with a zero; for example, 9.7 gives
        /// 00:09 and 15 gives 00:15.
        /// </summary>
        private string formatTime(float time)
        {
            if ((int)time >= 10)
            {
                return "00:" + ((int)time).ToString();
            }

            return "00:0" + ((int)time).ToString();
        }

        /// <summary>
        /// Lowers time by one each second and redraws it, so a start of 30 shows 29 at once, and
        /// the spawner stops once time reaches 0. Three seconds later the screen closes and the
        /// callback receives the score.
        /// </summary>
        private IEnumerator Timer()
        {
            while (time>0)
            {
                time--;
                timeText.GetComponent<TextMeshPro>().text = formatTime(time);
                yield return new WaitForSeconds(1);
            }
            yield return new WaitForSeconds(3);
            SoundManager.sharedManager().crossInSpinSound();
            myScreen.Close(() => {
                this.onBonusEnd(this.score);
            });
        }
    }
}
