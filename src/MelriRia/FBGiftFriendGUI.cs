using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One friend's row in the Facebook gifts screen: name, level and picture, and coins / free spins buttons
	/// that gift (or, on the request tab, ask for) that kind; a button is off while the friend can't get one yet.
	/// </summary>
	public class FBGiftFriendGUI : MonoBehaviour
	{
		public event Action<string> onCoinsPressed;
		public event Action<string> onFreeSpinsPressed;

		[SerializeField] private GameObject m_NameTextObject;
		[SerializeField] private GameObject m_LevelTextObject;
		[SerializeField] private Renderer m_PictureRenderer;
		[SerializeField] private tk2dUIItem m_CoinsButton;
		[SerializeField] private tk2dUIItem m_FreeSpinsButton;

		private FBGiftFriend m_Friend;

		void Awake()
		{
			m_CoinsButton.OnClick += () => { if (onCoinsPressed != null) onCoinsPressed(m_Friend.FBID); };
			m_FreeSpinsButton.OnClick += () => { if (onFreeSpinsPressed != null) onFreeSpinsPressed(m_Friend.FBID); };
		}

		public void Setup(FBGiftFriend friend)
		{
			m_Friend = friend;
			m_NameTextObject.GetComponent<ITextComponent>().text = friend.FirstName + " " + friend.LastName;
			m_LevelTextObject.GetComponent<ITextComponent>().text = friend.Level.ToString();
			if (!string.IsNullOrEmpty(friend.ProfilePicture))
			{
				CachingManager.instance.LoadImageFromCacheOrWeb(friend.ProfilePicture, this, (texture, sender) => m_PictureRenderer.material.SetTexture("_MainTex", texture));
			}
		}

		public void onTabChanged(VegasFBGiftServiceScreen.GIFT_CONTEXT tab)
		{
			bool canAct = tab == VegasFBGiftServiceScreen.GIFT_CONTEXT.SEND ? m_Friend.CanSendGift() : m_Friend.CanRequest();
			m_CoinsButton.enabled = canAct;
			m_FreeSpinsButton.enabled = canAct;
		}
	}
}
