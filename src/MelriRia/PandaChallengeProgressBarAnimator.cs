/*
 * Drives a challenge's star progress meter. Create sets the icon, count text, earned stars and
 * fill mask from the challenge data. AnimateProgress then plays one win: it shoots particles from
 * the won symbols to the bar, then steps the fill through each milestone segment the win crosses.
 * Below the final milestone the meter shows progress inside the current segment between cumulative
 * milestones, rotating the fill mask from -70 degrees (empty) to 70 degrees (full).
 * m_CurrentAccumulated holds the count already shown, so each later call starts from there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class PandaChallengeProgressBarAnimator : MonoBehaviour, IChallengeProgressBarAnimator {
		private ChallengeConstructorData m_ChallengeData;
		private MachineSettings m_MachineSettings;
		private int m_CurrentAccumulated;
		[SerializeField]
		private GameObject m_FillMask;
		[SerializeField]
		private GameObject m_BarContainer;
		[SerializeField]
		private tk2dSprite m_ChallengeTypeSprite;
		[SerializeField]
		private tk2dSprite m_FillSprite;
		[SerializeField]
		private ParticleSystem m_GainParticles;
		[SerializeField]
		private GameObject m_ShootParticlesTarget;
		[SerializeField]
		private tk2dSprite m_Star1;
		[SerializeField]
		private tk2dSprite m_Star2;
		[SerializeField]
		private tk2dSprite m_Star3;
		[SerializeField]
		private ParticleSystem m_starOneParticleSystem;
		[SerializeField]
		private ParticleSystem m_starTwoParticleSystem;
		[SerializeField]
		private ParticleSystem m_starThreeParticleSystem;
		[SerializeField]
		private GameObject m_ParticleToShootPrefab;
		[SerializeField]
		private GameObject m_ParticleBurstPrefab;
		[SerializeField]
		private GameObject m_CollectTextIndicationObject;
		[SerializeField]
		private AudioClip clickSound;
		private ITextComponent m_CollectTextIndication;
		int m_AccumulatedIndex;
		/// <summary>
		/// {0} is the count inside the current segment and {1} the segment's size, the latter
		/// wrapped in a colour tag.
		/// </summary>
		private static readonly string ACCUMULATION_BASE_STRING = 
			"{0}/<#b2e33e>{1}</color>";
 
		//--------------------
		//    Public API
		//--------------------
		public int currentAccumlated
		{
			get
			{	return m_CurrentAccumulated;
			}
		}

		/// <summary>
		/// Must run before AnimateProgress, since every helper reads m_ChallengeData; the helpers
		/// treat targetMilestones as three cumulative targets in rising order.
		/// </summary>
		public void Create (ChallengeConstructorData data, MachineSettings machine_settings)
		{
			m_AccumulatedIndex = 0;
			m_MachineSettings = machine_settings;
			m_ChallengeData = data;
			m_CurrentAccumulated = data.accumulated;
			m_CollectTextIndication = (ITextComponent)m_CollectTextIndicationObject.GetComponent(typeof(ITextComponent));
			
			// At or past the last milestone the text shows the raw total instead of a segment
			// fraction.
			if(currentAccumlated >= m_ChallengeData.targetMilestones[m_ChallengeData.targetMilestones.Length-1].target)
			{	m_CollectTextIndication.text = currentAccumlated.ToString();
			}
			else
			{
				// Example with milestones 10, 25 and 50 and 12 collected: the previous target is
				// 10 and the current index is 1, so the text reads 2 over 15.
				int previous_target = getPreviousTarget(currentAccumlated);
				m_CollectTextIndication.text = string.Format(ACCUMULATION_BASE_STRING,
					currentAccumlated - previous_target,
					(m_ChallengeData.targetMilestones[getCurrentTargetIndex(currentAccumlated)].target - previous_target));
			}
			
			switch (data.ChallengeType)
			{
				case eChallengeType.WINNING_SPINS_CHALLENGE:
					m_ChallengeTypeSprite.SetSprite("challenge_wins");
					break;
				case eChallengeType.WINNING_STREAKS_CHALLENGE:
					m_ChallengeTypeSprite.SetSprite("challenge_winstreak");
					break;
				case eChallengeType.WIN_WITH_WILD_CHALLENGE:
					m_ChallengeTypeSprite.SetSprite("challenge_winwild");
					break;
				// Symbol collection hides the type icon and shows the machine's own Symbol prefab,
				// scaled down, in its place, with the sprite picked by the symbol to collect.
				case eChallengeType.SYMBOL_COLLECTION_CHALLENGE:
					m_ChallengeTypeSprite.GetComponent<Renderer>().enabled = false;
					GameObject prefab_symbol = ResourceManager.sharedManager.LoadPrefab("Symbol", machine_settings.MACHINE_TAG);
					Symbol symbol = Object.Instantiate(prefab_symbol).GetComponent<Symbol>();
					symbol.transform.SetParent(m_ChallengeTypeSprite.transform, false);
					symbol.transform.localPosition = new Vector3(0f, 0f, -4.5f);
					symbol.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
					switch (data.symbolToCollect)
					{
						case OddsData.SYMBOLS.SCATTER:
							symbol.sprite.SetSprite("scatter");
							break;
						case OddsData.SYMBOLS.WILD:
							// The wild takes the machine's first sprite name for that symbol
							// rather than a fixed name.
							symbol.sprite.SetSprite(machine_settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD)[0]);
							break;
						case OddsData.SYMBOLS.JACKPOT:
							symbol.sprite.SetSprite("jackpot");
							break;
						case OddsData.SYMBOLS.BONUS:
							symbol.sprite.SetSprite("bonus");
							break;
					}
					break;
			} 
			
			if (m_CurrentAccumulated >= m_ChallengeData.targetMilestones[m_ChallengeData.targetMilestones.Length-1].target)
			{
				// A completed challenge shows the fill at its full 70 degrees with every star lit.
				m_FillMask.transform.rotation = Quaternion.Euler(0f, 0f, 70f);
				for(int i = 0; i < m_ChallengeData.targetMilestones.Length; i++)
				{
					tk2dSprite star_sprite = getStarSpriteFromTargetIndex(i);
					star_sprite.gameObject.SetActive(true);
				}
			}
			else
			{
				int previous_target = getPreviousTarget(m_CurrentAccumulated);
				int current_target_index = getCurrentTargetIndex(m_CurrentAccumulated);
				// Only stars for milestones already passed are shown; in the example above, index
				// 1 lights the first star and the fill sits near -51 degrees.
				for (int i = 0; i < current_target_index; i++)
				{
					tk2dSprite star_sprite = getStarSpriteFromTargetIndex(i);
					star_sprite.gameObject.SetActive(true);
				}
				m_FillMask.transform.rotation = Quaternion.Euler(0f, 0f, 
					rotationFromProgress(m_CurrentAccumulated - previous_target,
					m_ChallengeData.targetMilestones[current_target_index].target - previous_target));
			}
		}
		
		/// <summary>
		/// m_CurrentAccumulated is only updated at the very end, so a second call started before
		/// this one finishes begins from the old count.
		/// </summary>
		public IEnumerator AnimateProgress(ChallengeWin win, bool stopSpinPressed)
		{	float shoot_delay = 0.2f;
			float shoot_travel = 0.5f;
			if (stopSpinPressed == true)
			{	shoot_delay = 0.1f;
				shoot_travel = 0.25f;
			}
			
			// Each won symbol gets a particle placed at its world x and y and tweened to the
			// target's origin, each one starting shoot_delay after the one before; a particle's
			// trail is destroyed when its flight ends.
			if (win.GetSymbolsChallengeData().Count > 0)
			{
				var particles_tweens = new GoTweenFlow();
				int counter = 0;
				foreach (IChallengeSymbolData symbol_data in win.GetSymbolsChallengeData())
				{
					GameObject particle = Object.Instantiate(m_ParticleToShootPrefab);
					particle.transform.SetParent(m_ShootParticlesTarget.transform, false);
					particle.transform.position = new Vector3(symbol_data.Symbol.transform.position.x, symbol_data.Symbol.transform.position.y, 0.0f);
					var particle_tween = particle.transform.localPositionTo(shoot_travel, Vector3.zero);
					particle_tween.easeType = GoEaseType.QuadOut;
					particle_tween.setOnCompleteHandler((t) => {
						((Transform)((GoTween)t).target).GetComponent<OneTimeParticleTrail>().DestroyParticles();
					});
					particles_tweens.insert(shoot_delay * counter, particle_tween);
					particles_tweens.insert(shoot_delay * counter, particle.transform.scaleTo(shoot_travel, 0.4f));
					counter++;
				}
				m_GainParticles.Play();
				particles_tweens.play();
				yield return StartCoroutine(particles_tweens.waitForCompletion());
				m_GainParticles.Stop();
			}
			
			// Loops from the segment the old count sits in up to the one holding the new count.
			// Example with milestones 10, 25 and 50, an old count of 8 and a new count of 27:
			// segment 0 shows 10/10, fills and plays star one; segment 1 shows 15/15 and plays
			// star two; segment 2 shows 2/25 and fills partly with no star.
			int target_index = getCurrentTargetIndex(win.accumulated);
			int previous_target = getPreviousTarget(m_CurrentAccumulated);
			int current_target_index = getCurrentTargetIndex(m_CurrentAccumulated);
			while (current_target_index <= target_index)
			{
				int current_target = m_ChallengeData.targetMilestones[current_target_index].target;
				
				if (win.accumulated >= m_ChallengeData.targetMilestones[m_ChallengeData.targetMilestones.Length-1].target)
				{
					m_CollectTextIndication.text = win.accumulated.ToString();	
				}
				else
				{
					int reachable_count = 0;
					// The shown count is capped at the segment size when the new total runs past
					// this milestone.
					if ((win.accumulated - previous_target) >= (current_target - previous_target))
					{	reachable_count = (current_target - previous_target);	}
					else
					{	reachable_count = win.accumulated - previous_target;	}
					
					m_CollectTextIndication.text = string.Format(ACCUMULATION_BASE_STRING,
						reachable_count,
						(current_target - previous_target));
				}
				
				yield return StartCoroutine(fillAnimation(win.accumulated - previous_target, current_target - previous_target, 0.5f));
				// A star plays only for a milestone this win crossed; stars the old count had
				// already earned are not replayed.
				if ((m_CurrentAccumulated < current_target) && (win.accumulated >= current_target))
				{
					yield return StartCoroutine(starAnimation(current_target_index));
					if (current_target_index < target_index)
					{
						previous_target = current_target;
						// Empties the fill before the next segment animates.
						m_FillMask.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -70));
					}
					// Landing exactly on a milestone stops here, so the next segment is not shown
					// and the fill is left at -70.
					if (win.accumulated == current_target)
					{
						break;
					}
				}
				current_target_index++;
			}
			m_CurrentAccumulated = win.accumulated;
		}

		/// <summary>
		/// Pops the star in from zero scale with a bounce over 0.5 s and attaches a burst, then
		/// plays that star's own particle system and holds for 0.3 s.
		/// </summary>
		private IEnumerator starAnimation(int target_index)
		{	tk2dSprite star_sprite = getStarSpriteFromTargetIndex(target_index);
			star_sprite.gameObject.SetActive(true);
			star_sprite.transform.localScale = Vector3.zero;
			var scale_tween = star_sprite.transform.scaleTo(0.5f, 1.0f);
			scale_tween.easeType = GoEaseType.BounceOut;
			Go.addTween(scale_tween);
			GameObject particle_burst = Object.Instantiate(m_ParticleBurstPrefab);
			particle_burst.transform.SetParent(star_sprite.transform, false);
			yield return StartCoroutine(scale_tween.waitForCompletion());
			if (star_sprite == m_Star1)
			{	m_starOneParticleSystem.Play();	}
			else if (star_sprite == m_Star2)
			{	m_starTwoParticleSystem.Play();	}
			else if (star_sprite == m_Star3)
			{	m_starThreeParticleSystem.Play();	}
			yield return new WaitForSeconds(0.3f);
		}
		
		private tk2dSprite getStarSpriteFromTargetIndex(int target_index)
		{	switch (target_index)
			{
				case 0:
					return m_Star1;
				case 1:
					return m_Star2;
				default:
					return m_Star3;
			}
		}
		
		/// <summary>
		/// Flashes the fill white over fill_time, then back to light gray over another fill_time,
		/// with the rotation starting halfway through the flash; the whole flow lasts twice
		/// fill_time.
		/// </summary>
		private IEnumerator fillAnimation(int accumulated, int target, float fill_time = 0.5f)
		{	var tween_group = new GoTweenFlow();
			var color_white_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.white));
			var color_gray_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", new Color(0.8f, 0.8f, 0.8f)));
			var rotation_tween = m_FillMask.transform.localRotationTo(fill_time, new Vector3(0f, 0f, rotationFromProgress(accumulated, target)));
			tween_group.insert(0.0f, new GoTween(m_FillSprite, fill_time, color_white_config));
			tween_group.insert(fill_time, new GoTween(m_FillSprite, fill_time, color_gray_config));
			tween_group.insert(fill_time * 0.5f, rotation_tween);
			tween_group.play();
			yield return StartCoroutine(tween_group.waitForCompletion());
		}
		
		private int getTargetSumFromIndex(int index)
		{	int target = 0;
			for(int i = 0; i < index; i++)
			{	target += m_ChallengeData.targetMilestones[i].target;
			}
			return target;
		}

		// when 0%, we have -70 
		private float rotationFromProgress (int progress, int target)
		{
			// Progress is clamped to 0..1 and mapped to -70..70 degrees; 2 of 15 gives about
			// -51.3.
			return -70f + Mathf.Clamp01((float)progress/(float)target) * 140f;	
		}
		
		/// <summary>
		/// Returns the first milestone above progress, or 2 once all are reached.
		/// </summary>
		private int getCurrentTargetIndex(int progress)
		{	for(int i = 0; i < 3; i++)
			{	if(m_ChallengeData.targetMilestones[i].target > progress)
				{	return i;	}
			}
			return 2;
		}
		
		/// <summary>
		/// Returns the highest milestone at or below progress, or 0 before the first.
		/// </summary>
		private int getPreviousTarget(int progress)
		{	for(int i = 2; i > -1; i--)
			{	if(m_ChallengeData.targetMilestones[i].target <= progress)
				{	return m_ChallengeData.targetMilestones[i].target;	}
			}
			return 0;
		}
		
		public void playClick()
		{
			SoundManager.sharedManager().playEffect(clickSound);
		}
	}
}
