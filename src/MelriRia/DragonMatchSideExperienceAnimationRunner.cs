/*
 * Plays the match-any wild animations for a machine whose scene has a dragon. Awake finds the
 * scene object named "Dragon" and collects its spawn point, skeleton animation and four fire
 * effects. runSideExperienceAnimation picks one path from the symbol list. On the regular path, a
 * wild animation chosen by sprite name is placed on each changed symbol at once. On the special
 * path, shout, fire and shooting coroutines run in sequence, and the shooting step fires fireballs
 * at the special wild symbols in groups of three through a GoTween chain, each hit swapping the
 * symbol's sprite for its wild animation. The coroutine ends only after the chain completes and
 * the fires are stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

namespace MelriRia
{
	public class DragonMatchSideExperienceAnimationRunner : MonoBehaviour, ISideExperienceAnimationRunner
	{
		/// <summary>
		/// Six prefabs, one per symbol sprite item_01 to item_06, picked by
		/// getCorrectWildAnimation.
		/// </summary>
		public GameObject	m_item01Animation;
		public GameObject	m_item02Animation;
		public GameObject	m_item03Animation;
		public GameObject	m_item04Animation;
		public GameObject	m_item05Animation;
		public GameObject	m_item06Animation;

		/// <summary>
		/// Spawned on each fireball hit and destroyed 0.5 seconds later by destroyFireBallRoutine.
		/// </summary>
		public GameObject m_fireBallHitAnimation;
		public GameObject fireBallShot;

		public AudioClip dragonShout;
		public AudioClip dragonExperienceBackgroundMusic;
		public AudioClip dragonBreathBuildUp;
		public AudioClip fireBallShootSound;
		public AudioClip fireBallHitSound;
		public AudioClip dragonSpawnAnimationSound;

		/// <summary>
		/// Filled in Awake from the dragon's DragonReferenceHolder, then started in fireCoroutine
		/// and stopped in the chain's completion handler.
		/// </summary>
		private GameObject bottomFire;
		private GameObject topFire;
		private GameObject leftFire;
		private GameObject rightFire;

		private GameObject dragon;
		private GameObject fireSpawnPosition;
		private SkeletonAnimation dragonAnimationScript;
		
		/// <summary>
		/// These three durations are constants, and nothing in this class reads them.
		/// </summary>
		public float animationDuration
		{
			get
			{
				return 1.0f;
			}
		}

		public float animationStartDelay
		{
			get { return 0.03f; }
		}

		public float wildAnimationDuration
		{
			get
			{
				return 0.5f;
			}
		}

		void Awake()
		{
			// An active object named "Dragon" must exist when Awake runs; otherwise Find returns
			// null and the next line throws.
			dragon = GameObject.Find("Dragon");
			fireSpawnPosition = dragon.gameObject.transform.Find("FireSpawnPosition").gameObject;

			dragonAnimationScript = dragon.GetComponent<SkeletonAnimation>();
			bottomFire = dragon.GetComponent<DragonReferenceHolder>().bottomFire;
			topFire = dragon.GetComponent<DragonReferenceHolder>().topFire;
			leftFire = dragon.GetComponent<DragonReferenceHolder>().leftFire;
			rightFire = dragon.GetComponent<DragonReferenceHolder>().rightFire;
		}

		public IEnumerator runSideExperienceAnimation( List<MatchAnySideExperienceSymbolData> symbolList )
		{
			// Regular entries take priority: a list holding both regular and special wilds takes
			// only this path. A list with neither ends the coroutine without yielding.
			if( isRegularWildAnimation(symbolList) )
			{
				foreach( MatchAnySideExperienceSymbolData matchAnySymbolData in symbolList )
				{
					// Only symbols whose identifier was changed get an animation; the others in
					// the list are left as they are.
					if( matchAnySymbolData.identifierWasChanged )
					{
						SoundManager.sharedManager().playEffectAndBlockForInterval( dragonSpawnAnimationSound, "wildReveal", 0.2f );

						GameObject animationOnSymbol = null;
						GameObject animationObject = null;
						animationObject = getCorrectWildAnimation( matchAnySymbolData.symbol );
						animationOnSymbol = (GameObject)GameObject.Instantiate( animationObject );
						// Placed 4 units further along z than the symbol and parented to it so it
						// moves with the reel. The sprite is then hidden so only the animation
						// shows.
						animationOnSymbol.transform.position = matchAnySymbolData.symbol.transform.position + new Vector3( 0.0f, 0.0f, 4.0f );
						animationOnSymbol.transform.parent = matchAnySymbolData.symbol.transform;
						matchAnySymbolData.symbol.sprite.gameObject.SetActive( false );
					}
				}
				yield return null;
			}
			else if( isSpecialWildAnimation(symbolList) )
			{
				Symbol[] symbolDataArray = getSymbolsToWildArray( symbolList );
				yield return StartCoroutine( mainDragonAnimationCoroutine(symbolDataArray) );
			}
		}

		GameObject getCorrectWildAnimation( Symbol symbol )
		{
			// An unknown sprite name logs an error and returns null.
			switch( symbol.spriteName )
			{
				case "item_01":
					return m_item01Animation;

				case "item_02":
					return m_item02Animation;

				case "item_03":
					return m_item03Animation;

				case "item_04":
					return m_item04Animation;

				case "item_05":
					return m_item05Animation;

				case "item_06":
					return m_item06Animation;
			}
			LogManager.sharedManager.LogError( "match any side experience, unknown sprite for WILD symbol" );
			return null;
		}

		IEnumerator mainDragonAnimationCoroutine( Symbol[] symbolDataArray )
		{
			// Each step starts only after the previous one finishes, so the first shot comes after
			// 6 seconds of shouting plus 5 seconds of fire.
			yield return StartCoroutine( shoutCoroutine() );
			yield return StartCoroutine( fireCoroutine() );
			yield return StartCoroutine( dragonShootingCoroutine( symbolDataArray ) );
		}

		/// <summary>
		/// Three 2-second waits: before the head nod, between the shout and the idle loop, and
		/// after the music swap, 6 seconds in total.
		/// </summary>
		IEnumerator shoutCoroutine()
		{
			SoundManager.sharedManager().stopSpinSound();
			yield return new WaitForSeconds( 2.0f );
			dragonAnimationScript.loop = false;
			dragonAnimationScript.state.SetAnimation( 0, "head_node_up", false );
			dragonAnimationScript.state.AddAnimation( 0, "Idle", true, 0f );
			SoundManager.sharedManager().playEffectFromClip( dragonShout );
			yield return new WaitForSeconds( 2.0f );
			dragonAnimationScript.loop = true;
			dragonAnimationScript.AnimationName = "Idle";
			SoundManager.sharedManager().crossInBackgroundMusic( dragonExperienceBackgroundMusic );
			yield return new WaitForSeconds( 2.0f );
		}

		IEnumerator fireCoroutine()
		{
			// The four fire effects keep playing through the shooting and are stopped only in
			// animationSequenceRoutine's completion handler.
			topFire.GetComponent<SeventyOneSquared.PDUnity>().Play();
			bottomFire.GetComponent<SeventyOneSquared.PDUnity>().Play();
			leftFire.GetComponent<SeventyOneSquared.PDUnity>().Play();
			rightFire.GetComponent<SeventyOneSquared.PDUnity>().Play();
			yield return new WaitForSeconds( 5.0f );
		}

		IEnumerator dragonShootingCoroutine( Symbol[] symbolDataArray )
		{
			Vector3 spawnPoint = new Vector3( fireSpawnPosition.transform.position.x, fireSpawnPosition.transform.position.y, fireSpawnPosition.transform.position.z - 5 );
			int symbolsCounter = 0;
			int numOfWilds = symbolDataArray.Length;
			int threeCounter = 0;
			float animationTimer;
			
			if( numOfWilds == 6 )
			{
				animationTimer = 2.0f;
			}
			else if( numOfWilds == 9 )
			{
				animationTimer = 3.0f;
			}
			else
			{
				animationTimer = 4.0f;
			}

			List<GameObject> fireBalls = new List<GameObject>();
			GoTweenChain tweenChain = new GoTweenChain();
			int id = 0;
			List<GameObject> fireBallsForSetting = new List<GameObject>();
			// One ball is made per special wild, inactive at the fire spawn point. A group closes
			// at every third ball or at the last one, so 7 wilds give groups of 3, 3 and 1.
			while( numOfWilds > 0 )
			{
				GameObject ball = (GameObject)GameObject.Instantiate( fireBallShot );
				ball.transform.position = fireSpawnPosition.transform.position;
				ball.SetActive( false );
				fireBalls.Add( ball );
				threeCounter++;
				numOfWilds--;
				if( threeCounter == 3 || numOfWilds == 0 )
				{
					GoTweenFlow tweenFlow = new GoTweenFlow();
					List<GameObject> tempArr = new List<GameObject>();

					// fireBalls holds only the current group because it is cleared at the end of
					// each group, while symbolsCounter keeps walking the whole symbol array.
					for( int i = 0; i < threeCounter; i++ )
					{
						Vector3 targetPos = symbolDataArray[symbolsCounter].gameObject.transform.position - fireBalls[i].gameObject.transform.position;
						targetPos.Normalize();

						float angle = Mathf.Atan2( targetPos.y, targetPos.x ) * Mathf.Rad2Deg;
						// The ball is turned to its target's angle plus 90 degrees; for example, a
						// target straight above gives an atan2 of 90 and a z rotation of 180.
						fireBalls[i].gameObject.transform.rotation = Quaternion.Euler( 0, 0, angle + 270f - 180f );

						GoTween tween = fireBalls[i].transform.positionTo( 0.3f, symbolDataArray[symbolsCounter].transform.position, false );
						// id and symbolsCounter both start at 0 and rise once per ball, and balls
						// enter fireBallsForSetting in the same order. The handlers therefore find
						// their own ball and symbol through tw.id instead of capturing loop
						// variables.
						tween.id = id;
						fireBallsForSetting.Add( fireBalls[i] );
						tween.setOnBeginHandler( ( AbstractGoTween tw ) =>
						                        {
							SoundManager.sharedManager().playEffectAndBlockForInterval( fireBallShootSound, "shootSound", 0.2f );
							fireBallsForSetting[tw.id].gameObject.SetActive( true );
						});
						tween.setOnCompleteHandler( ( AbstractGoTween tw ) =>
						                           {
							SoundManager.sharedManager().playEffectAndBlockForInterval( dragonSpawnAnimationSound, "wildReveal", 0.2f );
							runFireHitAnimation( symbolDataArray[tw.id], fireBallsForSetting[tw.id] );
						});
						id++;
						// Every tween in a group is inserted at 1.5 seconds, so the whole group
						// launches together 1.5 seconds after the flow begins, while the flow's
						// begin handler plays the breath build-up.
						tweenFlow.insert( 0.3f * 5, tween );
						symbolsCounter++;
					}
					tweenFlow.setOnBeginHandler( ( AbstractGoTween tw ) =>
					                            {
						dragonAnimationScript.state.SetAnimation( 0, "fire_ball_build_up", false );
						dragonAnimationScript.state.AddAnimation( 0, "Idle", true, 0f );
						SoundManager.sharedManager().playEffectFromClip( dragonBreathBuildUp );
					});
					tweenChain.append( tweenFlow );
					// Groups run one after another with a 2-second pause after each, so each group
					// takes about 1.8 seconds of flight plus the pause.
					tweenChain.appendDelay( 2.0f );
					threeCounter = 0;
					fireBalls.Clear();
				}
			}
			tweenChain.play();
			// The spin sound comes back only after the chain completes and the closing wait in
			// animationSequenceRoutine has passed.
			yield return StartCoroutine( animationSequenceRoutine( tweenChain ) );
			SoundManager.sharedManager().crossInSpinSound();
		}

		/// <summary>
		/// Does the same as the regular path, plus a hit effect at z offset 3 behind the wild
		/// animation at offset 4. The fireball itself is destroyed on arrival.
		/// </summary>
		void runFireHitAnimation( Symbol symbolHit, GameObject fireBall )
		{
			SoundManager.sharedManager().playEffectFromClip( fireBallHitSound );
			GameObject.Destroy( fireBall );
			GameObject animationOnSymbol = null;
			GameObject animationObject = null;
			animationObject = getCorrectWildAnimation( symbolHit );
			GameObject fireAnimationOnSymbol = null;
			fireAnimationOnSymbol = (GameObject)GameObject.Instantiate( m_fireBallHitAnimation );
			fireAnimationOnSymbol.transform.position = symbolHit.transform.position + new Vector3( 0.0f, 0.0f, 3.0f );
			fireAnimationOnSymbol.transform.parent = symbolHit.transform;
			StartCoroutine( destroyFireBallRoutine( fireAnimationOnSymbol ) );
			animationOnSymbol = (GameObject)GameObject.Instantiate( animationObject );
			animationOnSymbol.transform.position = symbolHit.transform.position + new Vector3( 0.0f, 0.0f, 4.0f );
			animationOnSymbol.transform.parent = symbolHit.transform;
			symbolHit.sprite.gameObject.SetActive( false );
		}

		IEnumerator destroyFireBallRoutine( GameObject blowUpObject )
		{
			yield return new WaitForSeconds( 0.5f );
			GameObject.Destroy( blowUpObject );
		}

		/// <summary>
		/// The completion handler stops all four fires and sets the flag, which is polled once per
		/// frame; a further 2 seconds pass before the coroutine returns.
		/// </summary>
		IEnumerator animationSequenceRoutine( GoTweenChain chain )
		{
			bool shouldAnimationEnd = false;
			chain.setOnCompleteHandler( ( AbstractGoTween tw ) =>
			                           {
				topFire.GetComponent<SeventyOneSquared.PDUnity>().Stop();
				bottomFire.GetComponent<SeventyOneSquared.PDUnity>().Stop();
				leftFire.GetComponent<SeventyOneSquared.PDUnity>().Stop();
				rightFire.GetComponent<SeventyOneSquared.PDUnity>().Stop();
				shouldAnimationEnd = true;
			});
			while( !shouldAnimationEnd )
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds( 2.0f );
		}

		/// <summary>
		/// Returns at the first regular entry; an empty list gives false here and in
		/// isSpecialWildAnimation.
		/// </summary>
		bool isRegularWildAnimation( List<MatchAnySideExperienceSymbolData> symbolList )
		{
			foreach( MatchAnySideExperienceSymbolData sed in symbolList )
			{
				if( sed.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD )
				{
					return true;
				}
			}
			return false;
		}

		bool isSpecialWildAnimation( List<MatchAnySideExperienceSymbolData> symbolList )
		{
			foreach( MatchAnySideExperienceSymbolData sed in symbolList )
			{
				if( sed.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The first pass counts special wilds to size the array. The second pass fills it from the
		/// end backwards, so specials A, B, C in list order become [C, B, A], and fireballs hit
		/// them in that reversed order.
		/// </summary>
		Symbol[] getSymbolsToWildArray( List<MatchAnySideExperienceSymbolData> symbolList )
		{
			int symbolArraySize = 0;
			foreach( MatchAnySideExperienceSymbolData sed in symbolList )
			{
				if( sed.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD )
				{
					symbolArraySize++;
				}
			}
			Symbol[] symbolDataArray = new Symbol[symbolArraySize];
			foreach( MatchAnySideExperienceSymbolData sed in symbolList )
			{
				if( sed.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD )
				{
					symbolDataArray[symbolArraySize - 1] = sed.symbol;
					symbolArraySize--;
				}
			}
			return symbolDataArray;
		}
	}
}
