using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// script for the what's new screen.
    /// </summary>
    public class WhatsNewScreen : MonoBehaviour
    {
        public tk2dUIItem closeButton;
        public tk2dUIItem checkItOutButton;
        private Screen screen;

        void Start()
        {
            // Both buttons simply close the screen; the close callback does nothing.
            screen = GetComponent<Screen>();
            closeButton.OnClick += onClose;
            checkItOutButton.OnClick += onClose;
        }

        /// <summary>
        /// close this pop up.
        /// </summary>
        public void onClose()
        {
            screen.Close(() =>
            {
            });
        }
    }
}
