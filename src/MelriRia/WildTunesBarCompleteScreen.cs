/*
 * Shows the bar-completion reward. On Awake it finds its Screen and wires the close button to
 * close it. runWin writes the amount with group separators and no decimals, then shows the
 * first-stage view for stage 1 or the second-stage view for any other value.
 */
namespace MelriRia
{
    using UnityEngine;
    using TMPro;

    public class WildTunesBarCompleteScreen : MonoBehaviour
    {
        public tk2dUIItem closeButton;

        public TextMeshPro winAmount;

        public GameObject firstStage;

        public GameObject secondStage;

        private Screen screen;

        void Awake()
        {
            this.screen = this.GetComponent<Screen>();
            this.closeButton.OnClick += closeScreen;
        }

        public void runWin(int stageCompleted, long additionalWinValue)
        {
            this.winAmount.text = additionalWinValue.ToString("N0");
            if (stageCompleted == 1)
            {
                this.firstStage.SetActive(true);
            }
            else
            {
                this.secondStage.SetActive(true);
            }
        }

        private void closeScreen()
        {
            this.screen.Close();
        }
    }
}
