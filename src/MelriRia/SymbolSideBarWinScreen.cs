/*
 * Shows a win screen that, when a win sound is set, stops the spin sound and plays that sound on
 * Start. On Close it crosses the spin sound back in and then closes the attached Screen.
 */
using MelriRia;
using com.mgs.machines;
using UnityEngine ; 

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SymbolSideBarWinScreen : MonoBehaviour 
	{
		public GameObject scoreTextObj;
		public tk2dUIItem button;
		
		public long winAmount;

		public AudioClip winSoundEffect;
		
		public ITextComponent scoreText 
		{
			get;
			set;
		}

		private void Awake() 
		{
			scoreText =(ITextComponent)scoreTextObj.GetComponent(typeof(ITextComponent));
		}
		
		private void Start() 
		{
			if (winSoundEffect != null) {
				SoundManager.sharedManager().stopSpinSound();
				SoundManager.sharedManager().playEffect(winSoundEffect, null);
			}
		}
		
		public void Close() 
		{
			// The spin sound is brought back only in the case where Start stopped it.
			if (winSoundEffect != null) {
				SoundManager.sharedManager().crossInSpinSound();
			}
			gameObject.GetComponent<Screen>().Close();
		}
	}
}
