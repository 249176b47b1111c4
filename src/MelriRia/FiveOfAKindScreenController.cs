using UnityEngine;

namespace MelriRia
{
 #region Five Of A Kind Screen Controller Class

	/// <summary>
	/// Five of a kind screen controller class.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class FiveOfAKindScreenController : MonoBehaviour 
	{
		#region Private members
		
		/// <summary>
		/// The screen.
		/// </summary>
		private Screen				mScreen;
		/// <summary>
		/// The button.
		/// </summary>
		private tk2dUIItem			mBtn;
		/// <summary>
		/// The animation.
		/// </summary>
		private AfterEffectAnimation	mAnimation;
        /// <summary>
        /// The announcer sound.
        /// </summary>
		public AudioClip announcerSound;
        /// <summary>
        /// The background sound.
        /// </summary>
		public AudioClip backgroundSound;

        // We need audio sources to stop when screen closes
        private AudioSource backgroundSoundSource;
		/// <summary>
		/// Sources are kept so both clips can be stopped early, whether the screen closes by
		/// button, animation end or destroy.
		/// </summary>
		private AudioSource announcerSoundSource;

        public GameObject closeButton;
        public GameObject afterEffectsAnimationObject;
		#endregion
		
		#region Monodevelop methods
        /// <summary>
        /// References are resolved in Awake so Close works even if it is called before Start.
        /// </summary>
        void Awake() {
            mScreen     = GetComponent<Screen>();
            mBtn        = closeButton.GetComponent<tk2dUIItem>();
            mAnimation	= afterEffectsAnimationObject.GetComponent<AfterEffectAnimation>();
        }

		void Start () 
		{
			mBtn.OnClick				            += Close;
            // The screen closes on its own when the animation ends, replacing any earlier
            // completion handler.
            mAnimation.OnAnimationComplete          = () => { Close(); };

			if(backgroundSound != null)
				backgroundSoundSource = SoundManager.sharedManager().playEffectFromClip(backgroundSound);
			if(announcerSound != null)
				announcerSoundSource = SoundManager.sharedManager().playEffectFromClip(announcerSound);
		}
		
		#endregion

        /// <summary>
        /// Stops sounds when the object is destroyed without Close; a second stop after Close goes
        /// through the same null checks.
        /// </summary>
        private void OnDestroy() {
			stopSounds();
        }

        private void stopSounds() {
			if(backgroundSoundSource != null)
				SoundManager.sharedManager().StopEffect(backgroundSoundSource);
			if(announcerSoundSource != null)
				SoundManager.sharedManager().StopEffect(announcerSoundSource);
			
		}

		#region Public methods
		
		/// <summary>
		/// Close the controller.
		/// </summary>
		public void Close() 
		{
			stopSounds();
			mScreen.Close();
		}
		
		#endregion
	}
 
 #endregion
}
