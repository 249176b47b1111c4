/*
 * Shows one challenge on the trail as a clickable bubble with three medal sprites. initState takes
 * a state number: a negative state hides the medals and text and disables clicks. States 0 to 3
 * show them, with sprites chosen by the number. The same number indexes challengeIds, so the
 * active challenge follows the current state. Taps go through the tk2d item to the callback set by
 * SetOnChallengeUserClick or OnClick, which must be set before any tap.
 */
using HedgehogTeam.EasyTouch;
using System;
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(tk2dUIItem))]
	public class ChallengeNode : MonoBehaviour, IChallengeNode {
		[Header("Challenge ID this node links to: ")]
		public string[] challengeIds;
		[Header("Challenges required to be completed: ")]
		public string[] requiredChallengeIds;
		public string nodeTitle = "?";
		
		[Header("Sprites:")]
		public tk2dSprite m_BubbleSpriteObject;
		public tk2dSprite m_GoldSpriteObject;
		public tk2dSprite m_SilverSpriteObject;
		public tk2dSprite m_BronzeSpriteObject;

		[Header("Texture Collection")]
		public tk2dSpriteCollectionData m_SpriteCollectionData;

		[Space(10)]
		public GameObject m_ChallengeTextObject;

		private ITextComponent m_ChallengeText;

		private Action<IChallengeNode> m_OnClick;
		/// <summary>
		/// Kept in step with the tk2d item's enabled flag by initState.
		/// </summary>
		private bool m_ChallengeActive;
		private int m_Progress;
		private tk2dUIItem m_UI;
		private int m_State;

		public bool IsActive {
			get { return m_ChallengeActive; }
		}

		private GameObject gameObject {
			get { return gameObject; }
		}

		public Action<IChallengeNode> OnClick {
			set { m_OnClick = value; }
		}

		private void Awake() {
			m_ChallengeText = m_ChallengeTextObject == null ? null : m_ChallengeTextObject.GetComponent<ITextComponent>();
			m_UI = GetComponent<tk2dUIItem>();
			m_UI.OnClick += onClick;
		}

		private void Start() {
		}
		
		private void Update() {
		}

		private void setChallengeActive() {
			m_ChallengeActive = true;
			m_UI.enabled = true;
			// State 0 is active with all three medal slots on sprite 11.
			initState(true, 0);
		}
		
		public string GetNodeTitle() {
			return nodeTitle;
		}

		private void setChallengeDisabled() {
			m_ChallengeActive = false;
			m_UI.enabled = false;
			// -1 selects the hidden branch of initState.
			initState(false, -1);
		}

		public void Create(string challenge_title, int challenge_progress) {
			m_Progress = challenge_progress;
			// The progress value is used directly as the state, so it selects both the medal
			// sprites and the active challenge id.
			initState(true, challenge_progress);
		}

		public void SetChallengeActiveImmediate(bool active) {
			if (active) {
				setChallengeActive();
			} else {
				setChallengeDisabled();
			}
		}
		
		private void initState(bool active, int state) {
			m_State = state;
			// Any non-negative state shows the node and enables clicks, and any negative state
			// hides it.
			if (state >= 0) {
				m_ChallengeActive = true;
				m_UI.enabled = true;
				m_GoldSpriteObject.gameObject.SetActive(true);
				m_SilverSpriteObject.gameObject.SetActive(true);
				m_BronzeSpriteObject.gameObject.SetActive(true);
				m_ChallengeTextObject.SetActive(true);
				m_BubbleSpriteObject.SetSprite(7);
				m_ChallengeText.text = nodeTitle;

				// State 3 gives each medal slot its own sprite. State 2 leaves gold on 11, state 1
				// leaves gold and silver on 11, and any other state puts all three on 11.
				switch (state) {
					case 3:
						m_GoldSpriteObject.SetSprite(9);
						m_SilverSpriteObject.SetSprite(10);
						m_BronzeSpriteObject.SetSprite(8);
						break;
					case 2:
						m_GoldSpriteObject.SetSprite(11);
						m_SilverSpriteObject.SetSprite(10);
						m_BronzeSpriteObject.SetSprite(8);
						break;
					case 1:
						m_GoldSpriteObject.SetSprite(11);
						m_SilverSpriteObject.SetSprite(11);
						m_BronzeSpriteObject.SetSprite(8);
						break;
					default:
						m_GoldSpriteObject.SetSprite(11);
						m_SilverSpriteObject.SetSprite(11);
						m_BronzeSpriteObject.SetSprite(11);
						break;
				}
			} else {
				m_ChallengeActive = false;
				m_UI.enabled = false;
				m_BubbleSpriteObject.SetSprite(5);
				m_ChallengeTextObject.SetActive(false);
				m_GoldSpriteObject.gameObject.SetActive(false);
				m_SilverSpriteObject.gameObject.SetActive(false);
				m_BronzeSpriteObject.gameObject.SetActive(false);
			}
		}

		public void SetChallengeActiveAnimation(bool active, System.Action onComplete) {
		}

		public void SetOnChallengeUserClick(Action<IChallengeNode> action) {
			m_OnClick = action;
		}

		private void onClick() {
			// Throws NullReferenceException if no click callback was set.
			m_OnClick(this);
		}

		public string[] GetChallengeIds() {
			return challengeIds;
		}

		public string[] GetRequiredChallengeIds() {
			return requiredChallengeIds;
		}

		public string GetActiveChallengeId() {
			// m_State must be a valid index. For example, state 2 gives the third id, and -1 after
			// disabling throws IndexOutOfRangeException.
			return challengeIds[m_State];
		}

		public bool IsChallengeActive() {
			return m_ChallengeActive;
		}

		/// <summary>
		/// The explicit interface member returns the component's own GameObject through base.
		/// </summary>
		GameObject IChallengeNode.gameObject {
			get {
				return base.gameObject;
			}
		}
	}
}
