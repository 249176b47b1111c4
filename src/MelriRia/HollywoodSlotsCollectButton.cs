/*
 * Collect button that slides between a ready position and a timer position and shows a row of
 * progress fills for collects counted toward a bonus. Display is called with whether collecting is
 * possible and with the time text. It animates a move only when the state changes and remembers
 * the last state in previousState. Pressing the button advances the stored progression and invokes
 * OnCollectPress, which must be assigned.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class HollywoodSlotsCollectButton : MonoBehaviour
	{
		#region consts
		private static readonly int UNINITIALIZED_STATE = 0;
		private static readonly int CAN_COLLECT_STATE = 1;
		private static readonly int TIMER_STATE = 2;
		#endregion
		#region serialized member varables
		[SerializeField]
		tk2dUIItem m_CollectButton;
		[SerializeField]
		TMPro.TextMeshPro timeText;
		[SerializeField]
		GameObject coinPrefab;
		[SerializeField]
		Transform coinInstantiationPoint;
		[SerializeField]
		GameObject[] progressFills;
		[SerializeField]
		private Vector3 m_CollectReadyPosition;
		[SerializeField]
		private Vector3 m_CollectTimerPosition;
		public Action OnCollectPress;
		public ParticleSystem[] collectParticleSystems;
		#endregion
		#region private member varables
		bool m_IsAnimated = false;
		/// <summary>
		/// Starts uninitialized so that the first Display call sets the initial placement.
		/// </summary>
		int previousState = UNINITIALIZED_STATE;
		#endregion

		public Transform shootCoinsStartPos
		{
			get
			{
				return m_CollectButton.transform;
			}
		}

		void Awake()
		{
			m_CollectButton.OnDown += onCollect;
		}

		void Start()
		{
			setProgressionFills();
		}
		
		void onCollect()
		{	
			m_CollectButton.enabled = false;
			m_CollectButton.OnDown -= onCollect;
			setNewCollectProgression();
			OnCollectPress();
			m_CollectButton.OnDown += onCollect;
		}
	
		/// <summary>
		/// Moving from uninitialized or timer to can-collect, or from can-collect to timer, is
		/// animated; a first call with canCollect false snaps the button to the timer position.
		/// Repeated calls in one state only refresh the particles and text.
		/// </summary>
		public void Display(bool canCollect, string newTimeString)
		{
			if(previousState == CAN_COLLECT_STATE && !canCollect
			    || previousState == UNINITIALIZED_STATE && canCollect
			    || previousState == TIMER_STATE && canCollect)
			{
				onStateChange(canCollect);
			}
			else if(previousState == UNINITIALIZED_STATE)
			{
				m_CollectButton.enabled = canCollect;
				m_CollectButton.transform.localPosition = m_CollectTimerPosition;
			}

			if(canCollect)
			{
				// For example, with 5 collects required, progression 4 stops the particles instead
				// of playing them.
				if(getCollectProgression() == GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS - 1)
				{
					//this feels pretty hacky but I don't know how to do it better, the last progress fill is animated for some reason and thus the behaviour was glitchy.
					foreach(ParticleSystem ps in collectParticleSystems)
						ps.Stop();
				}
				else
				{
					foreach(ParticleSystem ps in collectParticleSystems)
						ps.Play();
				}

				// Do not show the timer text
				timeText.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
				previousState = CAN_COLLECT_STATE;
			}
			else
			{
				previousState = TIMER_STATE;
				foreach(ParticleSystem ps in collectParticleSystems)
					ps.Stop();

				timeText.gameObject.SetActive(true);
				timeText.text = newTimeString;
			}
		}

		/// <summary>
		/// Fills start transparent, then the first getCollectProgression() of them fade to opaque
		/// over 0.4 seconds; once the progressive collect is completed, all of them stay hidden.
		/// </summary>
		void setProgressionFills()
		{
			for(int i = 0; i<progressFills.Length;i++)
			{
				progressFills[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			}
			if(!AppEnvironment.instance.isProgressiveCollectCompleted())
			{
				for(int i = 0; i<getCollectProgression();i++)
				{
					Go.addTween(progressFills[i].GetComponent<SpriteRenderer>().Fade(0.4f, 1)); 
				}
			}
				
		}

		void setProgressionNewFill()
		{
			// Fades in only the newest fill, so progression 3 fades progressFills[2]; progression
			// 0, or a progression beyond the array length, redraws all fills.
			if(progressFills.Length >= getCollectProgression() && getCollectProgression() > 0)
			{
				Go.addTween(progressFills[getCollectProgression()-1].GetComponent<SpriteRenderer>().Fade(0.4f, 1)); 
			}
			else
			{
				setProgressionFills();
			}
		}


		void onStateChange(bool canCollect)
		{
			// The button stays disabled during the 2-second move and is set to canCollect when the
			// tween completes.
			m_CollectButton.enabled = false;
			setProgressionNewFill();
			GoTween tween = null;

			if(canCollect)
			{
				tween = m_CollectButton.transform.localPositionTo(2.0f, m_CollectReadyPosition);
			}
			else
			{
				tween = m_CollectButton.transform.localPositionTo(2.0f, m_CollectTimerPosition);
			}

			if(tween != null)
			{
				tween.setOnCompleteHandler((t)=>{
					m_CollectButton.enabled = canCollect;
					m_IsAnimated = false;
				});

				m_IsAnimated = true;
				Go.addTween(tween);
			}
		}
		
		int getCollectProgression()
		{
			return AppEnvironment.instance.getCollectProgression();
		}

		void setNewCollectProgression()
		{
			AppEnvironment.instance.setNewCollectProgression();
		}
	}

}
