/*
 * Builds both the full and the minimized level-up screens from one Construct. If isMinimized is
 * set, it hides the full screen, fires the close callback at once and pushes the minimized screen
 * to MinimizedScreenManager. Otherwise the full screen stays active. Either screen's onCloseScreen
 * destroys this manager's GameObject.
 */
using UnityEngine;

namespace MelriRia
{
    public class WonderlandLevelUpScreenMananger : AbstarctLevelUpScreen
    {
        [SerializeField] private WonderlandLevelUpScreen m_HollywoodLevelUpScreen;
        [SerializeField] private WonderlandMinimizedLevelUpScreen m_HollywoodMinimizedLevelUpScreen;

        private OnClose m_OnCloseCallback;

        public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback)
        {
            m_OnCloseCallback = onCloseCallback;

            m_HollywoodLevelUpScreen.isAutoSpin = this.isAutoSpin;
            m_HollywoodLevelUpScreen.isMinimized = this.isMinimized;
            m_HollywoodLevelUpScreen.onMinimizedValueChanged = onMinimizedValueChanged;
			// The screen gets the null-safe onClose wrapper, not the raw callback, because it
			// calls its close callback without checking.
			m_HollywoodLevelUpScreen.Construct(newLevel, bonusAmount, onClose);

            m_HollywoodLevelUpScreen.onCloseScreen = onCloseScreen;
            ////////////// minimized ////////////////
            m_HollywoodMinimizedLevelUpScreen.onMinimizedValueChanged = onMinimizedValueChanged;
            m_HollywoodMinimizedLevelUpScreen.Construct(newLevel,bonusAmount);
            m_HollywoodLevelUpScreen.gameObject.SetActive(!isMinimized);
            if (isMinimized)
            {
                // In minimized mode the caller's close callback runs before the minimized screen
                // is even pushed.
                onClose();
                m_HollywoodMinimizedLevelUpScreen.onCloseScreen = onCloseScreen;
                MinimizedScreenManager.SharedManager.PushScreen(m_HollywoodMinimizedLevelUpScreen);
            }
        }

        private void onClose()
        {
            if (m_OnCloseCallback != null)
            {
                m_OnCloseCallback();
            }
        }

        private void onCloseScreen()
        {
            // This destroys the manager's own GameObject, not just the screen that closed.
            Destroy(this.gameObject);
        }
    }
}
