/*
 * Drives a Facebook panel that switches between connected and not-connected views. UpdateState
 * shows one view, and the not-connected view has two variants, chosen by whether the player
 * connected before. When connected, it asks the Graph API for the first name and the profile
 * picture URL. The picture is then loaded through CachingManager into the renderer's "_ScrollTex"
 * texture. The login button calls the action given to Create only while not logged in, so Create
 * must run before any tap.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using System.Collections.Generic;

namespace MelriRia {
	public class CleopatraFBGuiComponent : MonoBehaviour {

		[SerializeField]
		private GameObject m_ConnectedStateObj;
		[SerializeField]
		private GameObject m_NotConnectedObj;
		[SerializeField]
		private GameObject m_UserNameTextObj;

		private ITextComponent m_UserNameText;

		[SerializeField]
		private GameObject m_NotConnectedRewardStateObj;
		[SerializeField]
		private GameObject m_NotConnectedStateObj;
		[SerializeField]
		private Renderer m_UserPicture;
		[SerializeField]
		private tk2dUIItem m_LogInBtn;

		private Action m_OnRequestLogIn;

		public void Create(Action requestLogIn) {
			m_OnRequestLogIn = requestLogIn;
		}

		private void Awake() {
			m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
			m_LogInBtn.OnClick += onClick;
		}

		private void onClick() {
			if (!FacebookManager.instance.isLoggedIn()){
				// Taps while already logged in do nothing.
				m_OnRequestLogIn();
			}
		}

		public void UpdateState(bool connected, Player player)
		{
			this.m_NotConnectedObj.SetActive (!connected);
			this.m_ConnectedStateObj.SetActive (connected);
			// Disconnected after a past connection shows the plain not-connected state. Every
			// other case, including connected, activates the reward variant.
			if (player.didConnectToFB() && !connected)
			{
				m_NotConnectedStateObj.SetActive (true);
				m_NotConnectedRewardStateObj.SetActive (false);
			}
			else
			{
				m_NotConnectedRewardStateObj.SetActive (true);
				m_NotConnectedStateObj.SetActive (false);
			}
			if (connected)
			{
				
				FB.API("/me?fields=first_name", HttpMethod.GET, delegate(IGraphResult _result) {
					// On error the name text keeps its previous value.
					if(_result.Error == null) {
						string userName = _result.ResultDictionary["first_name"] as string;
						m_UserNameText.text = userName;
					}
				});
				
				// redirect=0 makes the API return JSON with data.url instead of the image itself.
				FB.API("/me/picture?type=square&type=normal&redirect=0", HttpMethod.GET, delegate(IGraphResult _result) {
					if(_result.Error == null) {

						// A fresh object is used as the sender passed to the loader.
						object picSender = new object();

						// Reads data.url from the response. The cast throws if "data" is not a
						// string-keyed dictionary.
						string urlString = ((Dictionary<string, object>)_result.ResultDictionary["data"])["url"].ToString();
						CachingManager.instance.LoadImageFromCacheOrWeb(urlString, picSender , delegate(Texture2D _tex, object _sender) {
							// Load failures are ignored and leave the current texture in place.
							m_UserPicture.material.SetTexture("_ScrollTex", _tex);
						},
						delegate(object _obj) {
							//nothing to do when fail
						});                   
					}
				}); 
			}
		}

	}
}
