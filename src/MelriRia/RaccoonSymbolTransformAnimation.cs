/*
 * Swaps a reel symbol's image inside a short animation: the symbol shrinks to zero scale over 0.25
 * s, setSymbol applies data.NewSymbolId while it is invisible, and it grows back to full scale
 * with ExpoOut easing. The sword overload only adds a sound cue. The arrows overload can also tilt
 * the arrow particle and show a fire sprite animation for the duration of the swap. Callers yield
 * on either coroutine to wait until the swap is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class RaccoonSymbolTransformAnimation : MonoBehaviour
	{
		[SerializeField] private tk2dSpriteAnimator m_FireAnimation = null;
		[SerializeField] private Transform m_ArrowParticle = null;

        [SerializeField] private AudioClip m_FireSoundEffect = null;
        [SerializeField] private AudioClip m_HighSymbolsSoundEffect = null;

        /// <summary>
        /// Yields for 0.4 + 0.5 + 0.2 = 1.1 s in total, so it returns 0.05 s before the 0.25 s
        /// scale-up tween finishes.
        /// </summary>
        public IEnumerator playAnimation ( RaccoonHoodSideExperienceSymbolData symbolResultData, RaccoonHoodSideExperienceSymbolData.LuckySwordSymbolResultData data, List<string> spritesNames, HeightConfiguration heightConfiguration)
		{
            yield return new WaitForSeconds(0.4f);

            if (m_HighSymbolsSoundEffect != null)
            {
                SoundManager.sharedManager().playEffectAndBlockForInterval(m_HighSymbolsSoundEffect, "RaccoonSymbolTransformAnimation", 0.2f);
            }

            GoTween scaleIn = symbolResultData.Symbol.transform.scaleTo ( 0.25f, Vector3.zero );
            Go.addTween ( scaleIn );

            // This 0.5 s wait is longer than the 0.25 s shrink, so the sprite change happens while
            // the symbol is at zero scale and can't be seen.
            yield return new WaitForSeconds(0.5f);
            symbolResultData.Symbol.setSymbol ( data.NewSymbolId, spritesNames, heightConfiguration );

            GoTween scaleOut = symbolResultData.Symbol.transform.scaleTo ( 0.25f, Vector3.one );
            scaleOut.easeType = GoEaseType.ExpoOut;
            Go.addTween ( scaleOut );

            yield return new WaitForSeconds(0.2f);
        }

	    /// <summary>
	    /// Direction defaults to Left and the fire effect defaults to off. The coroutine yields for
	    /// 0.4 + 0.3 + 0.2 = 0.9 s, or 1.9 s when the fire effect plays.
	    /// </summary>
	    public IEnumerator playAnimation ( RaccoonHoodSideExperienceSymbolData symbolResultData, RaccoonHoodSideExperienceSymbolData.LuckyArrowsSymbolResultData data, List<string> spritesNames, HeightConfiguration heightConfiguration, bool shouldPlaySymbolFireAnimation = false,  RaccoonHoodSideExperience.RaccoonArrowsShot direction = RaccoonHoodSideExperience.RaccoonArrowsShot.Left)
		{
			// Only Left shots set the particle's rotation, to -20 degrees about Z. Any other
			// direction keeps whatever rotation the particle already has.
			if(direction == RaccoonHoodSideExperience.RaccoonArrowsShot.Left && m_ArrowParticle != null)
			{
				m_ArrowParticle.rotation = Quaternion.Euler(new Vector3(0, 0, -20));
			}

            yield return new WaitForSeconds(0.4f);

			if( shouldPlaySymbolFireAnimation == true && m_FireAnimation != null )
			{
                if(m_FireSoundEffect != null)
                {
                    SoundManager.sharedManager().playEffectAndBlockForInterval(m_FireSoundEffect, "RaccoonSymbolTransformAnimation", 0.25f);
                }
               
                m_FireAnimation.gameObject.SetActive ( true );
				m_FireAnimation.Play ();
			}

            GoTween scaleIn = symbolResultData.Symbol.transform.scaleTo ( 0.25f, Vector3.zero );
            Go.addTween ( scaleIn );

            if (m_HighSymbolsSoundEffect != null)
            {
                SoundManager.sharedManager().playEffectAndBlockForInterval(m_HighSymbolsSoundEffect, "RaccoonSymbolTransformAnimation", 0.2f);
            }

            // The 0.3 s wait still outlasts the 0.25 s shrink, so the new sprite is applied at
            // zero scale.
            yield return new WaitForSeconds(0.3f);

            symbolResultData.Symbol.setSymbol ( data.NewSymbolId, spritesNames, heightConfiguration );

            GoTween scaleOut = symbolResultData.Symbol.transform.scaleTo ( 0.25f, Vector3.one );
            scaleOut.easeType = GoEaseType.ExpoOut;
            Go.addTween ( scaleOut );

            // The fire object stays active for one extra second while the symbol regrows. It is
            // then deactivated so that a later call can enable it and play it again.
            if(shouldPlaySymbolFireAnimation == true)
			{
				yield return new WaitForSeconds(1f);
				m_FireAnimation.gameObject.SetActive ( false );
			}
            
            yield return new WaitForSeconds(0.2f);
        }
    }
}
