/*
 * Shows a bonus-win popup. Create loads the prefab by resource tag, instantiates it, caches its
 * text component and parents it. Start replaces the spin sound with the bonus-win sound and, when
 * auto-spin and auto-close are both on, schedules a close after AutoSpinCloseDelay seconds. A
 * close from the button, the back key or the timer raises onClosePressed and restarts the spin
 * sound inside the screen's close callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WinBonusScreen : MonoBehaviour, IBackButtonListener
    {
		public tk2dUIItem m_CloseButton;
		public GameObject TextBonusWinObject;

		private ITextComponent m_TextBonusWin;
		private Screen screen;

        [SerializeField]
		private bool ShouldAutoCloseOnAutoSpin;

        [SerializeField]
		private float AutoSpinCloseDelay = 8f;

        #region Public Details
        /// <summary>
        /// Start reads this flag, so it must be set before the first frame for the auto-close to
        /// apply.
        /// </summary>
        [HideInInspector]
        public bool IsAutoSpin;
        #endregion

        public delegate void closePressed();

		public event closePressed onClosePressed;

        #region Private Details
        private string resourceRequestTag;
        #endregion

        #region public interface
        public void onBackButtonPress()
        {
            onClose();
        }
        #endregion

        #region Factory

        public static WinBonusScreen Create(string resourceRequestTag, GameObject parent)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("WinBonusScreen",
            resourceRequestTag);
            GameObject gameObject = (GameObject)Instantiate(prefab);
            var screen = gameObject.GetComponent<WinBonusScreen>();
            screen.Construct(resourceRequestTag);
            // Construct runs before the return, so the text component is already cached when the
            // caller sets BonusWin.
            gameObject.transform.parent = parent.transform;
            return screen;

        }

        private void Construct(string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
			m_TextBonusWin = (ITextComponent)TextBonusWinObject.GetComponent(typeof(ITextComponent));
        }
        #endregion

        void Start ()
		{
			screen = GetComponent<Screen>();
			m_CloseButton.OnClick += onClose;
			SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bonuswin_sound",
            resourceRequestTag));

            if(IsAutoSpin && ShouldAutoCloseOnAutoSpin)
            {
                StartCoroutine(Tools.waitRoutine(AutoSpinCloseDelay, () => {
					onClose();
                }));
            }
		}
		
        public long BonusWin
        {
				// Parses the shown text back into a number, so the getter depends on the format
				// that Tools.getNumericFormatString wrote in the setter.
				get{ return long.Parse(m_TextBonusWin.text);}	
				set{ m_TextBonusWin.text = Tools.getNumericFormatString(value);												
				LogManager.sharedManager.Log(String.Format("updating bonus win : {0}",value)); 
			}		
		}

		private void onClose()
        {
			screen.Close(()=>{
				onClosePressed();
				SoundManager.sharedManager().playSpinSound();
			});
		}
	}
}
