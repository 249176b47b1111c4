/*
 * Switches a Facebook panel between its connected and not-connected objects. When connected, it
 * asks the Graph API for the user's first name and writes it into the name text once the reply
 * arrives. The login button calls the callback given to Create only while the user is not logged
 * in.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class RetroFBGuiComponent : MonoBehaviour
	{
		[SerializeField]private GameObject m_ConnectedStateObj;
		[SerializeField]private GameObject m_NotConnectedStateObj;
		[SerializeField]private GameObject m_UserNameTextObj;
		ITextComponent m_UserNameText;
		[SerializeField]private tk2dUIItem m_LogInBtn;
		Action m_OnRequestLogIn;

		public void Create(Action requestLogIn)
		{
			m_OnRequestLogIn = requestLogIn;
		}

		void Awake()
		{
			m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent> ();
			m_LogInBtn.OnClick += onClick;
		}

		void onClick()
		{
			if(!FacebookManager.instance.isLoggedIn())
			{
				m_OnRequestLogIn();
			}
		}

		public void UpdateState(bool connected, Player player)
		{
			if(connected)
			{
				// The request is asynchronous, so the state objects switch at once and the name
				// appears later. After an error reply, the earlier name text stays.
				Facebook.Unity.FB.API ("/me?fields=first_name", Facebook.Unity.HttpMethod.GET, (Facebook.Unity.IGraphResult _result) => {
					
					if(_result.Error == null)
					{
						string object_id = _result.ResultDictionary ["first_name"] as string;
						m_UserNameText.text = object_id;
					}
					
				});

				m_ConnectedStateObj.SetActive(true);
				m_NotConnectedStateObj.SetActive(false);

			}
			else
			{
				m_ConnectedStateObj.SetActive(false);
				m_NotConnectedStateObj.SetActive(true);
			}
		}
	}
}
