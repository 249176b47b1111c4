/*
 * Shows the Facebook connection state. UpdateState switches the connected and not-connected
 * objects and the reward ribbon. When connected, it fills in the name and picture from the cached
 * details, and fetches them first if none are cached. The login button calls the callback from
 * Create only while not logged in, so Create must run before the first click.
 */
using UnityEngine;

namespace MelriRia
{
    public class WonderlandFBGuiComponent : MonoBehaviour
    {
        [SerializeField] private GameObject m_ConnectedStateObj;
        [SerializeField] private GameObject m_NotConnectedStateObj;
        [SerializeField] private GameObject m_UserNameTextObj;
        [SerializeField] private Renderer m_UserPicture;
        [SerializeField] private tk2dUIItem m_LogInBtn;
        [SerializeField] private GameObject m_FBRewardRibbon;

        private ITextComponent m_UserNameText;
        private ITextComponent m_RewardText;

        private System.Action m_OnRequestLogIn;

        public void Create(System.Action requestLogIn)
        {
            m_OnRequestLogIn = requestLogIn;
        }

        private void Awake()
        {
            m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
            m_LogInBtn.OnClick += onClick;
        }

        private void onClick()
        {
            if (!FacebookManager.instance.isLoggedIn())
            {
                // The callback is not null-checked, so Create must have supplied one.
                m_OnRequestLogIn();
            }
        }

        /// <summary>
        /// The name goes into the text and the picture URL is read from the cached details. The
        /// texture arrives later in the callback, and the this != null check there skips it if the
        /// component has been destroyed by then.
        /// </summary>
        private void setUserDetails(string name, string imgUrl)
        {
            if (m_UserNameText != null && this != null)
            {
                m_UserNameText.text = name;
            }

            object _sender = new object();
            CachingManager.instance.LoadImageFromCacheOrWeb(
                FacebookManager.instance.cachedFaceBookDetails.profilePicUrl, _sender,
                (_tex, _sender2) =>
                {
                    if (m_UserPicture != null && this != null)
                    {
                        // The texture is written to the material's _ScrollTex slot, not its main
                        // texture.
                        m_UserPicture.material.SetTexture("_ScrollTex", _tex);
                    }
                }, (object _obj) =>
                {
                });
        }

        public void UpdateState(bool connected, Player player)
        {
            if (connected)
            {
                if (FacebookManager.instance.cachedFaceBookDetails == null)
                {
                    // The details are fetched once, and the callback then reads them back from the
                    // cache.
                    FacebookManager.instance.getFacebookDetails(player, (_data) =>
                       {
                           setUserDetails(FacebookManager.instance.cachedFaceBookDetails.fullName,
                               FacebookManager.instance.cachedFaceBookDetails.profilePicUrl);
                       }, null, null);
                }
                else
                {
                    setUserDetails(FacebookManager.instance.cachedFaceBookDetails.fullName,
                        FacebookManager.instance.cachedFaceBookDetails.profilePicUrl);
                }
            }

            // The reward ribbon is shown only when the player is disconnected now and has never
            // connected before.
            bool shouldShowReward = !connected && !player.didConnectToFB();
            m_ConnectedStateObj.SetActive(connected);
            m_FBRewardRibbon.SetActive(shouldShowReward);
            m_NotConnectedStateObj.SetActive(!connected);
        }
    }
}
