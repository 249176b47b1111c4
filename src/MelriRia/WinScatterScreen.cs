/*
 * Shows the scatter-win popup with the number of free spins won. Construct takes the machine's
 * resource tag, the win and a completion callback, and writes the win amount as the free-spin
 * count. Start replaces the spin sound with the scatter sound and may schedule an automatic close.
 * onClose acts only once: it closes the screen and calls both callbacks.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WinScatterScreen : MonoBehaviour, IScatterWinScreen, IBackButtonListener
    {
        public Action onClosePressed;
        public tk2dUIItem m_CloseButton;
		public GameObject TextFreeSpinsObject;
		private ITextComponent m_TextFreeSpins;

        [SerializeField]
        private bool ShouldAutoCloseOnAutoSpin;

        [SerializeField]
        private float AutoSpinCloseDelay = 8f;

        public bool IsAutoSpin { get; set; }

        private Screen screen;
		private Action m_onComplete;
		private IWin m_win;
		private bool m_isClosing;

        #region Private details

        private string resourceRequestTag;
        private bool hasScatterSound;

        #endregion

        #region public interface
        public void onBackButtonPress()
        {
            onClose();
        }

        public void Construct(MachineSettings machineSettings, IWin win, Action onComplete)
        {
            resourceRequestTag = machineSettings.MACHINE_TAG;
            hasScatterSound = machineSettings.HAS_SCATTER_SOUND;
			m_TextFreeSpins = (ITextComponent)TextFreeSpinsObject.GetComponent(typeof(ITextComponent));
			m_onComplete = onComplete;
			m_win = win;
			// The win amount is cast to int for display, so a win of 10 shows "10".
			FreeSpins = (int)win.getWinAmount();
        }

        #endregion

        #region Unity Functions

        void Start()
        {
            screen = GetComponent<Screen>();
            m_CloseButton.OnClick += onClose;
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound",
                resourceRequestTag));

            // The automatic close and a manual close can both run; onClose acts only on the first call.
            if (IsAutoSpin && ShouldAutoCloseOnAutoSpin)
            {
                StartCoroutine(
                Tools.waitRoutine(AutoSpinCloseDelay, () => {
                    onClose();
                })
                );
            }
        }
        #endregion

        public int FreeSpins
        {
            // Round-trips with the setter, which writes plain ToString text with no number
            // formatting, so int.Parse can read it back.
            get { return int.Parse(m_TextFreeSpins.text); }
            set { m_TextFreeSpins.text = value.ToString(); }
        }

        private void onClose()
        {
            if (m_isClosing)
            {
                return;
            }
            m_isClosing = true;
            screen.Close(() =>
            {
                if(onClosePressed != null)
                {
                    onClosePressed();
                }
                SoundManager.sharedManager().playSpinSound();
            });

			// m_onComplete is called straight after Close is requested. onClosePressed and the
			// spin sound wait for Close's callback, and the m_isClosing guard keeps both from
			// firing twice.
			if (m_onComplete != null)
			{
				m_onComplete();
			}
        }
    }
}
