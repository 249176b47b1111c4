using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Keeps the open top screens in the order they opened, so the back key reaches the newest.
    /// </summary>
    public class ScreenManager
    {
        private static ScreenManager instance;

        private readonly List<Screen> topScreens = new List<Screen>();

        // The nearest depth a screen takes; a ray cast forward from here passes every screen.
        public readonly float MAX_Z_ORDER = -1000f;

        public static ScreenManager sharedManager()
        {
            if (instance == null)
            {
                instance = new ScreenManager();
            }
            return instance;
        }

        public void addTopScreen(Screen screen)
        {
            if (!topScreens.Contains(screen))
            {
                topScreens.Add(screen);
            }
        }

        // Touches reach the UI only while the UI input manager is enabled.
        public void blockInput()
        {
            tk2dUIManager.Instance.enabled = false;
        }

        public void enableInput()
        {
            tk2dUIManager.Instance.enabled = true;
        }

        public void removeTopScreen(Screen screen)
        {
            topScreens.Remove(screen);
        }

        /// <summary>
        /// The newest open screen gets the back key: a screen with an IBackButtonListener handles
        /// it, any other screen closes. Returns false when no screen is open.
        /// </summary>
        public bool CloseTopScreenByBackButton()
        {
            topScreens.RemoveAll(screen => screen == null);
            if (topScreens.Count == 0)
            {
                return false;
            }
            Screen top = topScreens[topScreens.Count - 1];
            IBackButtonListener listener = top.GetComponent<IBackButtonListener>();
            if (listener != null)
            {
                listener.onBackButtonPress();
            }
            else
            {
                top.Close();
            }
            return true;
        }
    }
}
