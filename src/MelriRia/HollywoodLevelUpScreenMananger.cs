/*
 * Sets up both level-up views from the base settings. The full screen gets the auto-spin and
 * minimized flags, the preference callback and this object's close hooks, and the minimized view
 * gets the level and bonus. When minimized, the full screen stays inactive, the close callback
 * fires at once and the minimized view is queued with MinimizedScreenManager. Either view's
 * closing destroys this object.
 */
using UnityEngine;

namespace MelriRia
{
    public class HollywoodLevelUpScreenMananger : AbstarctLevelUpScreen
    {

        [SerializeField]
        private HollywoodLevelUpScreen m_HollywoodLevelUpScreen;
        [SerializeField]
        private HollywoodMinimizedLevelUpScreen m_HollywoodMinimizedLevelUpScreen;

        private AbstarctLevelUpScreen.OnClose m_OnCloseCallback;

        public override void Construct(int newLevel, long bonusAmount, AbstarctLevelUpScreen.OnClose onCloseCallback)
        {
            m_OnCloseCallback = onCloseCallback;

            // The flags are copied before Construct, which reads isMinimized to set the check box.
            m_HollywoodLevelUpScreen.isAutoSpin = isAutoSpin;
            m_HollywoodLevelUpScreen.isMinimized = isMinimized;
            m_HollywoodLevelUpScreen.onMinimizedValueChanged = onMinimizedValueChanged;
            // Passes the local onClose, which null-checks the stored callback.
            m_HollywoodLevelUpScreen.Construct(newLevel, bonusAmount, onClose);
            m_HollywoodLevelUpScreen.onCloseScreen = onCloseScreen;

            m_HollywoodMinimizedLevelUpScreen.onMinimizedValueChanged = onMinimizedValueChanged;
            m_HollywoodMinimizedLevelUpScreen.Construct(newLevel, bonusAmount);

            // Activation comes after setup, so an OnEnable run sees the isAutoSpin value.
            m_HollywoodLevelUpScreen.gameObject.SetActive(!isMinimized);

            if (isMinimized)
            {
                // In minimized mode the caller is told the level-up is closed at once;
                // onCloseScreen is assigned before PushScreen, which may display the view
                // immediately.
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
            // Destroying this object also removes both child views.
            Destroy(gameObject);
        }
    }
}
