/*
 * Shows a jackpot win amount, swaps the spin sound for a win sound, and closes either when the
 * player taps close or on its own after ten seconds. The close button only starts working after
 * five seconds. isClosing keeps the timed close from running the close path a second time once a
 * tap has started it.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class JackpotWinScreen : AbstractJackpotWinScreen {
        public tk2dUIItem m_CloseButton = null;
        public tk2dTextMesh m_WinAmountLayer = null;
    
        private Screen screen = null;
    
        private void OnDestroy() {
            m_CloseButton = null;
            m_WinAmountLayer = null;
            screen = null;
        }
    
        // Use this for initialization
        void Start() {
            screen = GetComponent<Screen>();
            // winAmount is inherited; Start shows whatever it holds at that moment, and later
            // changes made through WinAmount refresh the label.
            m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));
            StartCoroutine(registerCloseButton());
            StartCoroutine(scheduleAutomaticClose());
        }

        public long WinAmount {
            get { return winAmount; }
            set {
                winAmount = value;
                m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);
            }
        }
    
        private bool isClosing = false;
    
        void onCloseButtonClick() {
            isClosing = true;
            // Removing the handler keeps a second tap from calling Close again during the close;
            // the spin sound resumes only once the close callback runs.
            m_CloseButton.OnClick -= onCloseButtonClick;
            screen.Close(() => {
                SoundManager.sharedManager().playSpinSound();
                OnScreenClose();
            });
        }
        private IEnumerator registerCloseButton() {
            yield return new WaitForSeconds(5);
            m_CloseButton.OnClick += onCloseButtonClick;
        }
        private IEnumerator scheduleAutomaticClose() {
            yield return new WaitForSeconds(10);
            if (!isClosing) {
                onCloseButtonClick();
            }
        }
    
        // Update is called once per frame
        void Update() {

        }
    }
}
