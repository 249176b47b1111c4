/*
 * A level-up popup whose collect button and full-screen button both close it, with a checkbox pair
 * for the minimize preference. Construct fills the texts, wires both buttons, and shows the
 * bet-unlock section only for levels that unlock a new max bet. It also sets the checkbox from
 * isMinimized, so isMinimized must be set first. On close it reports a changed preference, then
 * calls onCloseCallback, then onCloseScreen.
 */
using UnityEngine;
using System;
using TMPro;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class WonderlandLevelUpScreen : MonoBehaviour
    {
        [SerializeField] private tk2dUIItem m_collectButton;
        [SerializeField] private tk2dUIItem m_ScreenButton;
        [SerializeField] private GameObject m_BetUnlockGameObject;
        [SerializeField] private tk2dUIItem m_CheckedBox;
        [SerializeField] private tk2dUIItem m_UnCheckedBox;
        public float m_CloseWindowDelay = 8.0f;

        private bool m_IsAnimationFinished;

        private Screen m_screen;
        private int m_NewMaxBet;
		[SerializeField]
		private TextMeshPro m_NewLevelText, m_CoinsText, m_NewBetText;
		private bool m_IsChecked;

        private int newLevel;
        private long bonusAmount;
        private System.Action onCloseCallback;
        public bool isMinimized = false;

        [HideInInspector] public bool isAutoSpin = false;

         public System.Action<bool> onMinimizedValueChanged;

        public System.Action onCloseScreen;

        private void Awake()
        {
            m_screen = this.gameObject.GetComponent<Screen>();
            m_CheckedBox.OnClick += () =>
            {
                changeCheckState(false);
            };

            m_UnCheckedBox.OnClick += () =>
            {
                changeCheckState(true);
            };
        }

        private void OnEnable()
        {
            // isAutoSpin is read only when the object becomes enabled, so it must be set before
            // then to schedule the auto-collect.
            if (isAutoSpin)
            {
                StartCoroutine(Tools.waitRoutine(m_CloseWindowDelay, () =>
                {
                    onCollectPressed();
                }));
            }
        }

        public void Construct(int newLevel, long bonusAmount, System.Action onCloseCallback)
        {
            this.newLevel = newLevel;
            this.bonusAmount = bonusAmount;
            this.onCloseCallback = onCloseCallback;
            this.m_CoinsText.text = Tools.getNumericFormatString(bonusAmount);
            this.m_NewLevelText.text = newLevel.ToString();
            // Handlers are added on every call, so calling Construct twice would run
            // onCollectPressed twice per click.
            this.m_collectButton.OnClick += onCollectPressed;
            this.m_ScreenButton.OnClick += onCollectPressed;
            if (LevelComponent.hasBetUnlock(newLevel))
            {
                m_BetUnlockGameObject.SetActive(true);
                m_NewMaxBet = LevelComponent.getMaxBetForLevel(newLevel);
                this.m_NewBetText.text = Tools.getNumericFormatString(m_NewMaxBet);
            }
            else
            {
                m_BetUnlockGameObject.SetActive(false);
            }

            m_IsChecked = isMinimized;
            changeCheckState(m_IsChecked);
        }

        private void onCollectPressed()
        {
            // Both buttons are disabled first, so a second press cannot start another close.
            m_collectButton.enabled = false;
            m_ScreenButton.enabled = false;
            m_screen.Close(() =>
            {
				// The preference callback fires only when the box ends in a different state than
				// isMinimized.
				if(isMinimized != m_IsChecked && onMinimizedValueChanged !=null)
				{
					onMinimizedValueChanged(m_IsChecked);
				}
                // This is invoked without a null check, so Construct needs a non-null callback.
                onCloseCallback();
                if(onCloseScreen != null)
                {
                    onCloseScreen();
                }
            });
        }

        /// <summary>
        /// Only one of the two boxes is active and clickable at a time. Clicking the checked box
        /// calls this with false, and clicking the unchecked box calls it with true.
        /// </summary>
        private void changeCheckState(bool isChecked)
        {
            this.m_IsChecked = isChecked;
            this.m_CheckedBox.enabled = isChecked;
            this.m_CheckedBox.gameObject.SetActive(isChecked);
            this.m_UnCheckedBox.enabled = !isChecked;
            this.m_UnCheckedBox.gameObject.SetActive(!isChecked);
        }
    }
}
