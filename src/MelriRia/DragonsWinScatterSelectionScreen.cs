using UnityEngine;

namespace MelriRia
{
 #region Dragon Win Scatter Selection Screen Class

 	/// <summary>
	/// Dragons win scatter selection screen class.
	/// </summary>
	[RequireComponent ( typeof( Screen ) )]
    public class DragonsWinScatterSelectionScreen : MonoBehaviour , IScatterWinScreen
    {
	    #region Public members

        /// <summary>
        /// Button for first option.
        /// </summary>
        public tk2dUIItem	m_OptionOneButton;
	    /// <summary>
        /// Button for second option.
        /// </summary>
        public tk2dUIItem	m_OptionTwoButton;
	    /// <summary>
        /// Button for third option.
        /// </summary>
        public tk2dUIItem	m_OptionThreeButton;
        /// <summary>
        /// Popup dragon selection sound.
        /// </summary>
        public AudioClip popupSound;
	    #endregion

	    #region Private members

        /// <summary>
        /// The on complete callback.
        /// </summary>
        private System.Action   m_onComplete	= null;
	    /// <summary>
        /// The free spins count for first option.
        /// </summary>
        private int		        m_optOne	= 0;
	    /// <summary>
        /// The free spins count for second option.
        /// </summary>
        private int		        m_optTwo	= 0;
	    /// <summary>
        /// The free spins count for third option.
        /// </summary>
        private int		        m_optThree	= 0;
	    /// <summary>
        /// The scatter win.
        /// </summary>
        private ScatterWin      m_win;
	    /// <summary>
        /// The screen.
        /// </summary>
        private Screen			screen;
        /// <summary>
        /// The resource tag for machine.
        /// </summary>
        private string resourceRequestTag;
        /// <summary>
        /// Whether the scatter has it's own sound or should play the normal spin sound.
        /// </summary>
        private bool hasScatterSound;
	    #endregion

	    #region Public methods

        /// <summary>
        /// Sets scatter data.
        /// </summary>
        /// <param name="machineSettings">Machine settings.</param>
        /// <param name="win">Win.</param>
        /// <param name="onComplete">On complete.</param>
        public void Construct( MachineSettings machineSettings , IWin win , System.Action onComplete )
        {
            // Every win amount is recorded as free spins to take away, and the chosen option later
            // adds its own count.
            m_win	    = (ScatterWin)win;
            m_win.DecreaseFreeSpins = (int)m_win.getWinAmount();
            // Option buttons map in order to feature reels 0, 1 and 2; fewer than three configured
            // reels throws here.
            m_optOne	= machineSettings.data.sideExperiencesConfiguration.featureReels[0].freeSpins;
            m_optTwo	= machineSettings.data.sideExperiencesConfiguration.featureReels[1].freeSpins;
            m_optThree	= machineSettings.data.sideExperiencesConfiguration.featureReels[2].freeSpins;
            // Screen is fetched here as well as in Start so that onClose works even if a choice
            // arrives before Start.
            screen      = GetComponent<Screen>();
    	    resourceRequestTag = machineSettings.MACHINE_TAG;
    	    hasScatterSound = machineSettings.HAS_SCATTER_SOUND;
        	m_onComplete = onComplete;
        }

	    #endregion

	    #region IScatterWinScreen Implemetation

        /// <value><c>true</c> if is auto spin; otherwise, <c>false</c>.</value>
        public bool IsAutoSpin { get; set; }

	    #endregion

	    #region Monodevelop Methods

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start ()
        {
    	    screen			=	GetComponent<Screen>();
            m_OptionOneButton.OnClick	+=	onOptionOne;
    	    m_OptionTwoButton.OnClick	+=	onOptionTwo;
    	    m_OptionThreeButton.OnClick	+=	onOptionThree;
    	    
        	// The spin loop is silenced while the choice is shown and restarted in onClose once
        	// the screen finishes closing.
        	SoundManager.sharedManager().stopSpinSound();
        	SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", resourceRequestTag), null);
        }

	    #endregion

	    #region Private methods

        /// <summary>
        /// Called when first option is chosen.
        /// </summary>
        private void onOptionOne()
        {
            // Listeners are removed first so a second tap during the close animation cannot report
            // or apply a second choice.
            unregisterEvents();

            var eventParameters = new System.Collections.Generic.Dictionary<string, string>()
            {
            	{ "chosen_free_spins_bonus", "GREEN_DRAGON" },
            	{ "free_spins", m_optOne.ToString()}
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("CHOSEN_SCATTER", eventParameters);

            // The spin count must be set before the callback runs, because the callback reads the
            // win to continue play.
            m_win.AdditionalFreeSpins = m_optOne;
            m_onComplete();
            onClose();
        }

        /// <summary>
        /// Called when second option is chosen.
        /// </summary>
        private void onOptionTwo()
        {
            unregisterEvents();

            var eventParameters = new System.Collections.Generic.Dictionary<string, string>()
            {
            	{ "chosen_free_spins_bonus", "RED_DRAGON" },
            	{ "free_spins", m_optTwo.ToString()}
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("CHOSEN_SCATTER", eventParameters);

            m_win.AdditionalFreeSpins = m_optTwo;
            m_onComplete();
            onClose();
	    }

        /// <summary>
        /// Called when third option is chosen.
        /// </summary>
        private void onOptionThree()
        {
            unregisterEvents();

            var eventParameters = new System.Collections.Generic.Dictionary<string, string>()
            {
            	{ "chosen_free_spins_bonus", "BLUE_DRAGON" },
            	{ "free_spins", m_optThree.ToString()}
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("CHOSEN_SCATTER", eventParameters);

            m_win.AdditionalFreeSpins = m_optThree;
            m_onComplete();
            onClose();
	    }

        /// <summary>
        /// Close popup.
        /// </summary>
        private void onClose()
        {
            // The spin sound resumes only in the close callback, after the popup is gone.
            screen.Close(() => { SoundManager.sharedManager().playSpinSound(); });
	    }

        /// <summary>
        /// Removes button listeners.
        /// </summary>
        private void unregisterEvents()
        {
    	   m_OptionOneButton.OnClick -= onOptionOne;   
    	   m_OptionTwoButton.OnClick -= onOptionTwo;   
    	   m_OptionThreeButton.OnClick -= onOptionThree;
        }

	    #endregion
    }
 
 #endregion
}
