/*
 * Lists Facebook friends as rows on a Send tab and a Request tab, with coin and free-spin buttons
 * on each row and an All button for every eligible friend. Setup passes in the friends and the
 * callback that does the sending; rows are created in batches of up to 15 as the user scrolls near
 * the end. Each pick becomes a GIFT_TYPE that depends on the tab, starts the loading overlay and
 * calls that callback. The owner answers through onRequestSentSuccessfully, onRequestSentFailure
 * or onRequestCancelled, and all three stop the overlay.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	[SelectionBaseAttribute]
	[RequireComponent(typeof(Screen))]
	public class VegasFBGiftServiceScreen : MonoBehaviour {

		[SerializeField]
		private tk2dUIItem m_GiftsTabButton;
		[SerializeField]
		private tk2dUIItem m_RequestsTabButton;
		[SerializeField]
		private tk2dUIItem m_GiftAllButton;
		[SerializeField]
		private tk2dUIItem m_RequestAllButton;

		[SerializeField]
		private GameObject GiftsTab;
		[SerializeField]
		private GameObject RequestTab;
		[SerializeField]
		private GameObject Loading;

		[SerializeField]
		private GameObject FriendDisplayPrefab;
		public GameObject ScrollContainer;
		public GameObject closeButton;
		public tk2dUIScrollableArea scrollableArea;
		public GameObject SelectGiftsPrefab;

		private int m_NumberToDisplay = 10;
		private Screen _screen;
		List<FBGiftFriend> m_FriendsList;
		private string m_LobbyTag;

		private System.Action<List<string>,FBGiftsService.GIFT_TYPE> m_OnGiftSelected;


		int m_LastFriendIndex = 0;
		private int maxNumToPopulate = 15;

		private float MESSAGE_OFFSET = 100.0f;
		private GIFT_CONTEXT m_CurrentTab;
		List<FBGiftFriendGUI> displays = new List<FBGiftFriendGUI>();

		public enum GIFT_CONTEXT
		{
			SEND,
			REQUEST
		}

		void Awake()
		{
			_screen = this.GetComponent<Screen>();
			tk2dUIItem component = closeButton.GetComponent<tk2dUIItem>();
			component.OnClick += CloseButtonComponent_OnClick;
			m_GiftsTabButton.OnClick += onGiftsTabClicked;
			m_RequestsTabButton.OnClick += onRequestsTabClicked;
			m_GiftAllButton.OnClick += onAllClicked;
			m_RequestAllButton.OnClick += onAllClicked;

			// m_CurrentTab starts as SEND, so no panel changes; with no list yet this hides
			// Loading and the Gift All button.
			changeTab(m_CurrentTab);
		}

		/// <summary>
		/// Panels switch and rows are told only when the tab really changes. The tab's All button
		/// shows only if at least one friend is eligible, and ArrangeRows and each successful send
		/// rerun this.
		/// </summary>
		void changeTab(GIFT_CONTEXT tab)
		{
			// An empty list hides both All buttons and leaves Loading alone; a null or non-empty
			// list hides Loading.
			if(m_FriendsList!=null && m_FriendsList.Count == 0)
			{
				m_RequestAllButton.gameObject.SetActive(false);
				m_GiftAllButton.gameObject.SetActive(false);
			}
			else if(Loading!=null)
			{
				Loading.SetActive(false);
			}
			if (m_CurrentTab != tab) 
			{
				if(tab == GIFT_CONTEXT.REQUEST)
				{
					RequestTab.gameObject.SetActive(true);
					GiftsTab.gameObject.SetActive(false);
					m_GiftAllButton.gameObject.SetActive(false);
				}
				else
				{
					RequestTab.gameObject.SetActive(false);
					GiftsTab.gameObject.SetActive(true);
					m_GiftAllButton.gameObject.SetActive(true);
					m_RequestAllButton.gameObject.SetActive(false);
				}
				m_CurrentTab = tab;
				foreach(var row in displays)
				{
					row.onTabChanged(m_CurrentTab);
				}
			}

			if (tab == GIFT_CONTEXT.REQUEST) 
			{
				if(m_FriendsList!=null && m_FriendsList.Count > 0 && CanRequestAll())
				{
					m_RequestAllButton.gameObject.SetActive(true);
				}
				else
				{
					m_RequestAllButton.gameObject.SetActive(false);
				}
			}

			if (tab == GIFT_CONTEXT.SEND) 
			{
				if(m_FriendsList!=null && m_FriendsList.Count > 0 &&  CanGiftAll())
				{
					m_GiftAllButton.gameObject.SetActive(true);
				}
				else
				{
					m_GiftAllButton.gameObject.SetActive(false);
				}

			}
		}

		/// <summary>
		/// RemoveAllMessages empties the list held before this call and destroys no rows. Each call
		/// adds another OnScroll handler.
		/// </summary>
		public void Setup(List<FBGiftFriend> friendsList,System.Action<List<string>,FBGiftsService.GIFT_TYPE> onGiftSelected,string lobbyTag)
		{
			m_LobbyTag = lobbyTag;
			RemoveAllMessages();

			m_FriendsList = friendsList;
			PopulateMessages();

			m_OnGiftSelected = onGiftSelected;

			scrollableArea.OnScroll+=ScrollableArea_OnScroll;
		}
		
		void ScrollableArea_OnScroll (tk2dUIScrollableArea scroll)
		{
			// The next batch loads near the end: 15 rows give a length of 1500, and the threshold
			// is 1500 - 10 * 100 = 500.
			if(scrollableArea.ContentLength - m_NumberToDisplay*MESSAGE_OFFSET< ScrollContainer.transform.localPosition.y)
			{
				PopulateMessages();
			}
		}

		void CloseButtonComponent_OnClick ()
		{
			_screen.Close ();
		}

		public void SetFriendsList(List<FBGiftFriend> friendsList)
		{
			m_FriendsList = friendsList;
		}


		void _inboxService_onMessageAdded (FBGiftFriend fbGiftFriend)
		{
			AddFriendRow (fbGiftFriend);
            ArrangeRows ();
		}

		/// <summary>
		/// The row is added to displays but not positioned; callers run ArrangeRows afterwards.
		/// </summary>
		void AddFriendRow(FBGiftFriend fbGiftFriend)
		{
			if(Loading!=null && Loading.activeInHierarchy)
			{
				Loading.SetActive(false);
			}
			GameObject gameObject = (GameObject)Instantiate (FriendDisplayPrefab);
			gameObject.transform.parent = ScrollContainer.transform;
			FBGiftFriendGUI fbgui = gameObject.GetComponent<FBGiftFriendGUI> ();
			fbgui.Setup(fbGiftFriend);
			fbgui.onCoinsPressed += onCoinsSelected;
			fbgui.onFreeSpinsPressed += onFreeSpinsSelected;
			fbgui.onTabChanged(m_CurrentTab);

			displays.Add(fbgui);

		}

		/// <summary>
		/// This continues from m_LastFriendIndex, adding at most 15 rows per call; m_FriendsList
		/// must not be null.
		/// </summary>
		public void PopulateMessages()
		{
			if(Loading!=null && Loading.activeInHierarchy)
			{
				Loading.SetActive(false);
			}
			for (int i = 0; i < maxNumToPopulate; i++) 
			{	
				if(m_LastFriendIndex<m_FriendsList.Count)
				{
					AddFriendRow(m_FriendsList[m_LastFriendIndex]);
					m_LastFriendIndex++;
				}
				else
				{
					break;
				}
			}
			ArrangeRows ();
		}

		public void ClearScreen()
		{
			if (displays == null)
				return;
			foreach(var gObj in displays)
			{
				Destroy(gObj.gameObject);
			}
			// Resetting the index makes the next PopulateMessages start again from the first
			// friend.
			m_LastFriendIndex = 0;
			displays.Clear();
			ArrangeRows ();
		}

		private void RemoveAllMessages()
		{
			if(m_FriendsList==null)
				return;
			foreach (var friend in new List<FBGiftFriend>(m_FriendsList)) 
			{
				RemoveRow(friend);
			}


			ArrangeRows ();
		}

		
		void RemoveRow(FBGiftFriend friend)
		{
			if (m_FriendsList.Contains (friend))
				m_FriendsList.Remove (friend);
		}

		/// <summary>
		/// Rows are stacked 100 units apart going down, and the scroll length matches, so 4 rows
		/// give 0, -100, -200, -300 and a length of 400.
		/// </summary>
		void ArrangeRows()
		{
			for (int i = 0; i < displays.Count; i++) 
			{
				Vector3 offset = new Vector3(0.0f, -MESSAGE_OFFSET, 0.0f);
				displays[i].transform.localPosition = offset*i;
			}

			scrollableArea.ContentLength = MESSAGE_OFFSET*displays.Count;

			changeTab(m_CurrentTab);
		}



		void onGiftsTabClicked()
		{
			changeTab(GIFT_CONTEXT.SEND);
		}
		
		void onRequestsTabClicked()
		{
			changeTab(GIFT_CONTEXT.REQUEST);

		}

		/// <summary>
		/// On the Request tab the same button asks for coins instead, and nothing happens until
		/// Setup has set the callback.
		/// </summary>
		private void onCoinsSelected(string fbid)
		{
			FBGiftsService.GIFT_TYPE giftType = FBGiftsService.GIFT_TYPE.COINS;
			string loadingMessage = "SENDING GIFT";
			if(m_CurrentTab == GIFT_CONTEXT.REQUEST)
			{
				giftType = FBGiftsService.GIFT_TYPE.REQUEST_COINS;
				loadingMessage = "REQUESTING GIFT";
			}

			if (m_OnGiftSelected != null) 
			{
				LoadingManager.instance.startLoading(60.0f,loadingMessage);
				m_OnGiftSelected(new List<string>{fbid},giftType);
			}
		}

		private void onFreeSpinsSelected(string fbid)
		{
			FBGiftsService.GIFT_TYPE giftType = FBGiftsService.GIFT_TYPE.FREESPINS;
			string loadingMessage = "SENDING GIFT";
			if(m_CurrentTab == GIFT_CONTEXT.REQUEST)
			{
				giftType = FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS;
				loadingMessage = "REQUESTING GIFT";
			}
			if (m_OnGiftSelected != null) 
			{
				LoadingManager.instance.startLoading(60.0f,loadingMessage);
				m_OnGiftSelected(new List<string>{fbid},giftType);
			}
		}

		/// <summary>
		/// Only friends the current tab allows are collected, and the selection screen's choice
		/// goes to onSendAll with these ids.
		/// </summary>
		private void onAllClicked()
		{
			List<string> friendsId = new List<string>();
			int count = 0;
			foreach(var friend in m_FriendsList)
			{
				bool canAdd = friend.CanSendGift();
				if(m_CurrentTab == GIFT_CONTEXT.REQUEST)
				{
					canAdd = friend.CanRequest();
				}
				if(canAdd)
				{
					friendsId.Add(friend.FBID);
					count++;
				}
			}
			GameObject selectGiftPrefab = (GameObject)Instantiate(SelectGiftsPrefab);
			FBGiftSelectionScreen giftGui = selectGiftPrefab.GetComponent<FBGiftSelectionScreen>();
			string description = string.Format("GIFTING {0} FRIENDS",count);
			if(m_CurrentTab == GIFT_CONTEXT.REQUEST)
			{
				description = string.Format("REQUESTING {0} FRIENDS",count);
				giftGui.isRequest = true;
			}
			giftGui.Setup(description,(FBGiftsService.GIFT_TYPE type )=>
		            {
				onSendAll(type,friendsId);
			},m_CurrentTab);
		}

		void onSendAll(FBGiftsService.GIFT_TYPE giftType,List<string> friendsIdList)
		{
			string loadingMessage = "SENDING GIFTS";
			if(m_CurrentTab == GIFT_CONTEXT.REQUEST)
			{
				loadingMessage = "REQUESTING GIFTS";
			}
			// This runs without a null check, so Setup must have set the callback.
			m_OnGiftSelected(friendsIdList,giftType);
			LoadingManager.instance.startLoading(60.0f,loadingMessage);
		}

		void openSentSuccessfullyScreen(FBGiftsService.GIFT_TYPE type)
		{
			GameObject _screenPrefab = ResourceManager.sharedManager.LoadPrefab("FBGiftSentSuccessFullyScreen", m_LobbyTag);
			GameObject machinesSentScreen = (GameObject)Instantiate (_screenPrefab);
			FBGiftSentSuccessFullyScreen component = machinesSentScreen.GetComponent<FBGiftSentSuccessFullyScreen> ();
			component.Setup (type);

			// Validation updates the friends' timers, so the All button is checked again.
			changeTab(m_CurrentTab);
		}
		
		public void onRequestSentSuccessfully(FBGiftsService.GIFT_TYPE giftType)
		{
			LoadingManager.instance.stopLoading();

			openSentSuccessfullyScreen(giftType);
		}
		
		public void onRequestSentFailure(FBGiftsService.GIFT_TYPE giftType)
		{
			LoadingManager.instance.stopLoading();

		}

		public void onRequestCancelled()
		{
			LoadingManager.instance.stopLoading();
		}

		/// <summary>
		/// This returns false for an empty list, and m_FriendsList must be set.
		/// </summary>
		public bool CanRequestAll()
		{
			foreach(var friend in m_FriendsList)
			{
				if(friend.CanRequest())
					return true;
			}
			return false;
		}
		
		public bool CanGiftAll()
		{
			foreach(var friend in m_FriendsList)
			{
				if(friend.CanSendGift())
					return true;
			}
			return false;
		}



	}
}
