/*
 * Moves one sprite per winning symbol through a spin. SpinStartEvent creates or reuses a holder
 * for each symbol and bobs its sprite, first moving new sprites from an off-screen point to
 * distinct random entry nodes. SpinEndEvent replaces those tweens with a simultaneous jump onto
 * each target symbol and waits for it to finish. PostSymbolsTransformedEvent destroys the sprites
 * and spawns landing particles. Holders persist in m_JumpingWildsGroup, and holder i serves
 * win.symbols[i], so the events must run in this order each spin. A reused holder reappears where
 * it last landed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class RedRidingHoodJumpingWildAnimationController : MonoBehaviour, IJumpingWildsSideExperienceAnimationController
	{
		/// <summary>
		/// Each spin draws from a copy of this array without replacement, so it needs at least as
		/// many nodes as there are new holders in one spin.
		/// </summary>
		[SerializeField] private Vector3[] m_EntryNodes;
		[SerializeField] private SpritesHolder m_JumpingWildPrefab;
		[SerializeField] private GameObject m_LandingParticlePrefab;
		[SerializeField] private AudioClip m_LandingSound;
		[SerializeField] private AudioClip m_RiseSound;
		[SerializeField] private AudioClip m_FlySound;
		[SerializeField] private Vector3 m_OffScreenLoc;

		private enum JumpingWildPhase
		{
			NONE,
			START_OUT,
			START_IN,
			FLY_IN,
			HOVER,
			AT_TARGET
		}

		/// <summary>
		/// Per-sprite state kept across spins: the sprite, the position where it last landed, and
		/// the tween currently driving it.
		/// </summary>
		private class JumpingWildDataHolder
		{
			public SpritesHolder jumpingwild_object;
			public Vector3 start_loc;
			private AbstractGoTween _current_tween;
			public JumpingWildPhase phase;
			public System.Action<JumpingWildDataHolder> OnTweenEnd;

			/// <summary>
			/// The setter registers a completion handler on the value it is given, so the value
			/// must not be null.
			/// </summary>
			public AbstractGoTween current_tween
			{
				get { return _current_tween; }
				set
				{
					_current_tween = value;
					_current_tween.setOnCompleteHandler(onTweenEnd);
				}
			}


			private void onTweenEnd(AbstractGoTween t)
			{
				if(OnTweenEnd != null)
				{
					OnTweenEnd(this);
				}
			}

		}
		private List<JumpingWildDataHolder> m_JumpingWildsGroup;

		void Awake ()
		{
			m_JumpingWildsGroup = new List<JumpingWildDataHolder>();
		}

		void Start()
		{
		}


		void Update()
		{

		}


		public IEnumerator SpinStartEvent(JumpingWildsSideExperienceWin win)
		{
			// Works on a copy, so the RemoveAt calls below leave the serialized array intact for
			// later spins.
			List<Vector3> entry_nodes = new List<Vector3>( m_EntryNodes );

			for(int i = 0; i < win.symbols.Count; ++i)
			{
				JumpingWildDataHolder data;
				GoTweenChain chain = new GoTweenChain();

				// get data holder ready. to animate this symbol in
				if(m_JumpingWildsGroup.Count <= i)
				{
					//no data holder yet, start a brand new
					data = new JumpingWildDataHolder();
					m_JumpingWildsGroup.Add(data);

					data.jumpingwild_object = Instantiate(m_JumpingWildPrefab);
					data.jumpingwild_object.transform.position = m_OffScreenLoc;

					// Move to random entry node
					int random_node_index = Random.Range(0, entry_nodes.Count );
					// Random.Range with int arguments excludes the maximum. For example, with 3
					// nodes the index is 0 to 2, and removing that node leaves 2 nodes for the
					// next new holder.
					GoTween toRandomLoc = data.jumpingwild_object.transform.positionTo(0.5f, entry_nodes[random_node_index]);
					entry_nodes.RemoveAt(random_node_index);
					toRandomLoc.easeType = GoEaseType.CircInOut;
					chain.append(toRandomLoc);
					// Then Rise


				}
				else
				{
					//Use existing data holder
					data = m_JumpingWildsGroup[i];
					//re-instantiate
					data.jumpingwild_object = Instantiate(m_JumpingWildPrefab);
					// A reused holder starts at start_loc, the target it reached last spin, and
					// skips the entry move. Its chain holds only the rise.
					data.jumpingwild_object.transform.position = data.start_loc;
					SoundManager.sharedManager().playEffect(m_RiseSound, null);
				}


				data.phase = JumpingWildPhase.START_IN;
				GoTweenConfig riseConfig = new GoTweenConfig();
				// The rise bobs the sprite +75 units in y relative to where it is, over 10
				// ping-pong iterations of 0.75 s each.
				riseConfig.iterations = 10;
				riseConfig.loopType = GoLoopType.PingPong;
				riseConfig.position(new Vector3(0, 75, 0), true);
				GoTween rise = Go.to(data.jumpingwild_object.transform, 0.75f, riseConfig);
				rise.easeType = GoEaseType.SineInOut;
				chain.append(rise);

				// Assigning the tween hooks its completion to OnTweenEnd. The chain plays the
				// entry move, when there is one, and then the rise.
				data.current_tween = chain;
				data.current_tween.play();
				SoundManager.sharedManager().playEffect(m_FlySound, null);
			}

			// Purge remaining jumpingwild objects for data holder that we didn't use
			if(win.symbols.Count < m_JumpingWildsGroup.Count)
			{
				// Trims holders beyond this spin's symbol count so that SpinEndEvent's index i
				// lines up with win.symbols.
				m_JumpingWildsGroup.RemoveRange(win.symbols.Count, m_JumpingWildsGroup.Count - win.symbols.Count);
			}
			yield return null;
		}

		public IEnumerator SpinEndEvent(JumpingWildsSideExperienceWin win)
		{
			// Every per-symbol flow is inserted at time 0 of one parent flow, so all sprites fly
			// at once. With no symbols, nothing is tweened.
			if(win.symbols.Count > 0)
			{
				GoTweenFlow tweens = new GoTweenFlow();
				for(int i = 0; i < win.symbols.Count; ++i)
				{
					JumpingWildDataHolder data = m_JumpingWildsGroup[i];

					// Kill current tween and transition to next one
					if(data.current_tween != null)
					{
						// Stops the bobbing chain so it no longer drives the same transform as the
						// new position tweens.
						data.current_tween.destroy();
					}

					data.phase = JumpingWildPhase.AT_TARGET;
					Vector3 targetLoc = win.symbols[i].symbol.transform.position;
					// Stored so that on the next spin a reused holder reappears at this spot.
					data.start_loc = targetLoc;

					GoTweenFlow tweensForSymbol = new GoTweenFlow();

					// Each sprite takes 0.5 s to reach a point 75 units above its target. At 0.5 s
					// it drops onto the target in 0.2 s while child sprite 1 scales to 0.5, both
					// with BackIn, for 0.7 s in total. The prefab needs at least two sprites.
					GoTween moveOut = data.jumpingwild_object.transform.positionTo(0.5f, targetLoc + new Vector3(0, 75, 0));
					GoTween jumpIn = data.jumpingwild_object.transform.positionTo(0.2f, targetLoc);
					GoTween flipIn = data.jumpingwild_object.sprites[1].transform.scaleTo(0.2f, 0.5f);

					jumpIn.easeType = GoEaseType.BackIn;
					flipIn.easeType = GoEaseType.BackIn;
					moveOut.easeType = GoEaseType.CircInOut;

					tweensForSymbol.insert(0, moveOut)
								   .insert(0.5f, jumpIn)
								   .insert(0.5f, flipIn);

					tweens.insert(0, tweensForSymbol);
					data.current_tween = tweens;
				}

				tweens.play();

				// Blocks the caller until the whole parent flow, about 0.7 s, has completed.
				yield return StartCoroutine(tweens.waitForCompletion());
			}

			yield return null;
		}

		/// <summary>
		/// Holders stay in the list after their sprites are destroyed, so the next spin reuses
		/// their start_loc.
		/// </summary>
		public IEnumerator PostSymbolsTransformedEvent(JumpingWildsSideExperienceWin win)
		{
			// Get rid of jumping wilds
			foreach(JumpingWildDataHolder d in m_JumpingWildsGroup)
			{
				if(d.jumpingwild_object != null)
				{
					Destroy(d.jumpingwild_object.gameObject);
				}
			}

			// Add effect for wilds popping into reel
			foreach(JumpingWildsSideExperienceSymbolData symbol in win.symbols)
			{
				GameObject particle = Instantiate( m_LandingParticlePrefab) ;
				particle.transform.position = symbol.symbol.sprite.transform.position;
				// Offsets the particle one unit along its own forward axis, shifting it in depth
				// from the symbol sprite.
				particle.transform.Translate(Vector3.forward);
				SoundManager.sharedManager().playEffect(m_LandingSound, null);
			}

			yield return null;
		}
	}
}
