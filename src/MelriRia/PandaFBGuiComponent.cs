using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

namespace MelriRia
{
	/// <summary>
	/// The Panda lobby's Facebook corner: a connect button (with the reward offer for a player who never
	/// connected) while logged out, the player's first name once connected.
	/// </summary>
	public class PandaFBGuiComponent : MonoBehaviour
	{
		[SerializeField] private GameObject m_ConnectedStateObj;
		[SerializeField] private GameObject m_NotConnectedObj;
		[SerializeField] private GameObject m_NotConnectedRewardStateObj;
		[SerializeField] private GameObject m_UserNameTextObj;
		[SerializeField] private tk2dUIItem m_LogInBtn;

		private Action m_OnRequestLogIn;

		public void Create(Action requestLogIn)
		{
			m_OnRequestLogIn = requestLogIn;
		}

		void Awake()
		{
			m_LogInBtn.OnClick += onClick;
		}

		void onClick()
		{
			if (!FacebookManager.instance.isLoggedIn())
			{
				m_OnRequestLogIn();
			}
		}

		public void UpdateState(bool connected, Player player)
		{
			m_ConnectedStateObj.SetActive(connected);
			m_NotConnectedObj.SetActive(!connected);
			m_NotConnectedRewardStateObj.SetActive(!connected && !player.didConnectToFB());
			if (connected)
			{
				FB.API("/me?fields=first_name", HttpMethod.GET, delegate (IGraphResult result)
				{
					if (result.Error == null)
					{
						m_UserNameTextObj.GetComponent<ITextComponent>().text = result.ResultDictionary["first_name"] as string;
					}
				});
			}
		}
	}
}
