/*
 * Drives a lobby that lists challenges grouped into chapters. Awake indexes the serialized
 * challenges by id and wires up the GUI and the scroll callback. Start overlays saved progress
 * onto those same objects. It then creates each chapter, telling it whether the chapter before it
 * is complete, and hooks every node's click. A node click opens a popup with that challenge's
 * progress. The popup's play action packs the challenge into pending stage data and opens its
 * machine's trail stage. Because m_ChallengeData holds the same instances as data.challengs,
 * progress restored in Start is what clicks later read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class BonanzaTrail : Lobby
	{
		private BonanzaTrailGUI m_GUI;
		private float m_ScrollProgress;
		public GameObject playerNodePrefab;
		private BonanzaTrailScrollableContent m_ScrollableContent;
		public BonanzaTrailData data = new BonanzaTrailData();
		private Dictionary<string, BonanzaChallengeData> m_ChallengeData;
		private ChallengeSavedStateController m_ChallengeProgressController;

		public BonanzaTrail() {
		}

		private void Awake() {
			base.Awake();
			// A null stage gives an empty tag, so progress is read from keys of the form
			// "_Challenge_" + id.
			m_ChallengeProgressController = new ChallengeSavedStateController(null);
			m_ChallengeData = new Dictionary<string, BonanzaChallengeData>();
			// Ids must be unique, because Dictionary.Add throws on a duplicate key.
			foreach (BonanzaChallengeData data_ in data.challengs) {
				m_ChallengeData.Add(data_.id, data_);
			}
			m_GUI = (BonanzaTrailGUI)lobbyGUI;
			m_GUI.OnHomeButtonPressed = onHomeButtonPressed;
			m_ScrollableContent = m_ScrollableContent ?? GetComponentInChildren<BonanzaTrailScrollableContent>();
			// Pivot wrap-arounds from scrolling are routed to OnContentUpdateNeeded.
			m_ScrollableContent.OnPivotReset = OnContentUpdateNeeded;
		}

		private void OnContentUpdateNeeded(BonanzaTrailScrollableContentPivot content_pivot) {

		}

		private void Start () {
			base.Start();
			foreach (BonanzaChallengeData data_ in data.challengs) {
				ChallengeSavedStateController.ChallengeState state = m_ChallengeProgressController.GetChallengeState(data_.id);
				// A null state means the challenge was never saved, so its serialized accumulated
				// and complete values stay.
				if (state != null) {
					data_.accumulated = state.accumulated;
					data_.complete = state.complete;
				}
			}
			//Create chapters.
			IChapter[] chapters = GetComponentsInChildren<IChapter>();
			IChapter prev_chapter = null;
			foreach (IChapter chapter in chapters) {
				// The chapter's own index picks its data, so the index must be within
				// data.chapters. The previous chapter, however, is the one before it in
				// GetComponentsInChildren order.
				int index = chapter.GetChapterIndex();
				BonanzaChapterData chapter_data = data.chapters[index];
				// The first chapter found counts as having a completed predecessor.
				bool prev_chapter_complete = prev_chapter == null ? true : prev_chapter.isChapterComplete();
				chapter.Create(prev_chapter_complete, chapter_data, m_ChallengeData);
				foreach (IChallengeNode node in chapter.GetChallengeNodes()) {
					node.SetOnChallengeUserClick(OnChapterNodeClick);
				}
				prev_chapter = chapter;
			}
		}

		private void unloadChapter(IChapter chapter) {
		}

		private void onHomeButtonPressed() {
			m_stageOpener.openStage(GameConfig.data.FIRST_STAGE);
		}
		
		private void OnChapterNodeClick(IChallengeNode challenge) {
			// The node's active id must exist in the dictionary, or the lookup throws
			// KeyNotFoundException.
			BonanzaChallengeData challenge_data = m_ChallengeData[challenge.GetActiveChallengeId()];
			
			GameObject node_screen = ResourceManager.sharedManager.LoadPrefab("ChallengeNodeScreen", lobbyStageSettings.lobbyTag);
			GameObject node = GameObject.Instantiate(node_screen);
			// The popup is given the node title twice and the challenge type name. The popup shows
			// that type name as its goal title, and reward type 2 is passed. The callback ignores
			// the index it receives.
			node.GetComponent<IChallengeNodeScreen>().Create(
				challenge.GetNodeTitle(),
				challenge_data.info,
				challenge.GetNodeTitle(),
				challenge_data.type.ToString(),
				challenge_data.accumulated,
				challenge_data.target,
				2,
				(int index) => {
					openChallenge(challenge_data);
				}
			);
		}

		private void openChallenge(BonanzaChallengeData challenge_data) {
			ChallengeConstructorData pending_data = new ChallengeConstructorData(
				challenge_data.id, challenge_data.type, challenge_data.title, challenge_data.info
			);
			// The challenge target is stored in the first milestone of the pending data.
			pending_data.targetMilestones[0].target = challenge_data.target;
			pending_data.accumulated = challenge_data.accumulated;
			pending_data.symbolToCollect = challenge_data.symbolToCollect;
			// The machine name gets "trail" appended. For example, the default "retrobonanzaslots"
			// becomes "retrobonanzaslotstrail".
			string machine = challenge_data.machine + "trail";
			// The pending data is registered under the same stage name that is requested on the
			// next line.
			AppEnvironment.instance.setPendingStageData(machine, pending_data);
			m_stageOpener.startOpenStageRequest(machine, player);
		}

		private void onMachinePress(string stage) {
		}

		private void chapterUnlock(int index) {
		}
	}

	[System.Serializable]
	public class BonanzaTrailData {
		public BonanzaChapterData[] chapters;
		public BonanzaChallengeData[] challengs;
	}

	[System.Serializable]
	public class BonanzaChapterData {
		public int requiredBronzeMedals;
		public int requiredSilverMedals;
		public int requiredGoldMedals;
		[HideInInspector]
		public bool complete;
		/// <summary>
		/// Chapters start locked unless set otherwise.
		/// </summary>
		public bool locked = true;
	}

	[System.Serializable]
	public class BonanzaChallengeData {
		public string id;
		public string title = "*Missing title*";
		public string info = "*Missing desc*";
		public string machine = "retrobonanzaslots";
		public int target = 1;
		public eChallengeType type;
		public long reward;
		public eChallengeRewardType rewardType;
		public OddsData.SYMBOLS symbolToCollect;
		[HideInInspector]
		public int accumulated;
		[HideInInspector]
		public bool complete;

		public BonanzaChallengeData() {
			// id has no initializer, so it is null at construction and each new instance gets a
			// fresh GUID string. A serialized id written after construction replaces it.
			if (string.IsNullOrEmpty(id)) {
				id = Guid.NewGuid().ToString();
			}
		}
	}
}
