/*
 * Shows the player's Facebook connection state. UpdateState switches between the connected and
 * not-connected objects and shows a reward ribbon to players who never connected. When connected,
 * it fills in the name and picture, fetching the details first if none are cached. Create supplies
 * the callback that the login button runs.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class HollywoodFBGuiComponent : MonoBehaviour
	{	
	
		[SerializeField]
		private GameObject m_ConnectedStateObj;
		[SerializeField]
		private GameObject m_NotConnectedStateObj;
		
		[SerializeField]
		private GameObject m_UserNameTextObj;
		/// <summary>
		/// Found on m_UserNameTextObj in Awake; the name is written only if it was found.
		/// </summary>
		private ITextComponent m_UserNameText;


		private ITextComponent m_RewardText;
		
		[SerializeField]
		private Renderer m_UserPicture;

		[SerializeField]
		private tk2dUIItem m_LogInBtn;

		[SerializeField]
		private GameObject m_FBRewardRibbon;

		private Action m_OnRequestLogIn;

		public void Create(Action requestLogIn)
		{
			m_OnRequestLogIn = requestLogIn;
		}

		private void Awake()
		{	
			m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
			m_LogInBtn.OnClick += onClick;
		}
		
		/// <summary>
		/// Does nothing when already logged in; otherwise runs the callback stored by Create.
		/// </summary>
		private void onClick()
		{
			if(!FacebookManager.instance.isLoggedIn())
			{
				m_OnRequestLogIn();
			}
		}
		
		private void setUserDetails(string name, string imgUrl)
		{
			if(m_UserNameText != null && this != null)
			{
				m_UserNameText.text = name;
			}

			var cacheObj = new object();
			
			CachingManager.instance.LoadImageFromCacheOrWeb(FacebookManager.instance.cachedFaceBookDetails.profilePicUrl, cacheObj,
			(_tex, _sender) =>
			{
				// this != null uses Unity's destroyed-object comparison, so a texture arriving
				// after the component is destroyed is dropped.
				if(m_UserPicture != null && this != null)
				{
					m_UserPicture.material.SetTexture("_ScrollTex", _tex);
				}
			},
			(object _obj) =>
			{
			});
		}
		
		// be called when the user logged or logout
		public void UpdateState(bool connected, Player player)
		{
			if(connected)
			{
				if(FacebookManager.instance.cachedFaceBookDetails ==  null)
				{
					FacebookManager.instance.getFacebookDetails(player, (_data) =>
					{
						setUserDetails(FacebookManager.instance.cachedFaceBookDetails.fullName, FacebookManager.instance.cachedFaceBookDetails.profilePicUrl);
					});
				}
				else
				{
					setUserDetails(FacebookManager.instance.cachedFaceBookDetails.fullName, FacebookManager.instance.cachedFaceBookDetails.profilePicUrl);
				}
			}

			// For example, a player who connected once and then logged out sees no ribbon.
			bool shouldDisplayRewardRibbon = !connected && !player.didConnectToFB();

			m_ConnectedStateObj.SetActive(connected);
			m_FBRewardRibbon.SetActive(shouldDisplayRewardRibbon);
			m_NotConnectedStateObj.SetActive(!connected);
		}
	}
}
