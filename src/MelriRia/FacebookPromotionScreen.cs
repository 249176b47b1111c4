/*
 * A promotion popup that offers a coin reward for connecting to Facebook. Construct takes the
 * promotion data and the player, builds a sprite from the supplied texture, places the close
 * button and the connect hit area relative to the image size, wires the close handlers and reports
 * that the promotion was displayed. Start hooks the connect button to the login flow. A successful
 * login syncs prefs, reports the login and hands both reward amounts to onFacebookConnectDone
 * before closing; a failed login only reports the failure and leaves the popup open.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
    [RequireComponent ( typeof ( Screen ) )]
    public class FacebookPromotionScreen : MonoBehaviour,  IPromotionScreen
    {
	    private Screen myScreen;
	    public GameObject backgroundObject;

	    public tk2dUIItem button;
	    public GameObject closeButtonObject;
        public GameObject closeColliderObject;

        const string permissions = "email";
        private Player m_Player;

	    private IFacebookData facebookData;
	    long coinsAmount;
        long premiumCoinsAmount;

	    public Action<long, long> onFacebookConnectDone;

        void Start()
        {
    	    myScreen = GetComponent<Screen>();

            button.OnClick += onConnect;
        }

        /// <summary>
        /// Expects promotionData to be a FacebookPromotionData. The player serves both as the
        /// Facebook data for login and as the subject of the login report.
        /// </summary>
        public void Construct(Texture2D backgroundImage , IPromotionData promotionData, string placement, Player player)
        {
    		FacebookPromotionData data = promotionData as FacebookPromotionData;
        	coinsAmount = data.coins;
            premiumCoinsAmount = data.Premiumcoins;
            facebookData = player;
            m_Player = player;
        	//build the screen, setup buttons, animations and stuff
        	SpriteRenderer background = backgroundObject.GetComponent<SpriteRenderer>();
        	// With 1 pixel per unit and a centred pivot, the sprite's world size equals the
        	// texture's pixel size.
        	background.sprite = Sprite.Create(backgroundImage,new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f,0.5f), 1f, 0, SpriteMeshType.FullRect);
        	// Half the width and height added to the local position gives the top-right corner,
        	// and the close button sits 40 units in from it. For example, a 600x400 image at the
        	// origin gives a corner at (300,200) and a button at (260,160,-5). The halves use
        	// integer division, so odd sizes round down.
        	Vector3 bgPosition = background.transform.localPosition + new Vector3(backgroundImage.width/2, backgroundImage.height/2);
    		closeButtonObject.transform.localPosition = new Vector3(bgPosition.x - 40, bgPosition.y - 40, -5);

    		tk2dUIItem closeButtonSwipeItem = closeButtonObject.GetComponent<tk2dUIItem>();

    		closeButtonSwipeItem.OnClick += () => 
        	{
                onClose();
        	};  

            // Only the visible button is hidden; the close collider below still closes the popup.
            if(data.showCloseButton == false)
                closeButtonObject.SetActive(false);
        	
            tk2dUIItem closeColliderSwipeItem = closeColliderObject.GetComponent<tk2dUIItem>();

            closeColliderSwipeItem.OnClick += () => 
            {
                onClose();
            };  

            //background
        	Vector3 bottomBackgroundPosition = background.transform.position - new Vector3(0, backgroundImage.height * 0.5f);
        	
        	// The connect hit area is the bottom sixth of the image. For a 600-pixel-tall image,
        	// the strip is 100 tall, its centre is 50 above the bottom edge, and its collider
        	// spans the full width.
        	Vector3 buttonPosition = bottomBackgroundPosition + new Vector3(0, (backgroundImage.height/6) * 0.5f);
    		button.gameObject.transform.position = buttonPosition;
    		button.gameObject.GetComponent<BoxCollider>().size = new Vector3(backgroundImage.width, backgroundImage.height/6, 0.01f);

            var eventParameters = new Dictionary<string, string>()
    	    {
    	    	{ "coin_reward", coinsAmount.ToString() }
    	    };
            // The premium reward is added to the event only when it is positive.
            if (premiumCoinsAmount > 0)
            {
                eventParameters.Add("premium_coins_reward", premiumCoinsAmount.ToString());
            }

        	AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_PROMOTION_DISPLAYED", eventParameters);
        }

        public void Close()
        {
        	myScreen.Close();	
        }

        /// <summary>
        /// Reports the press, then requests the email and user_friends permissions. The failure
        /// callback reports the failure with the same placement and leaves the popup open.
        /// </summary>
        void onConnect()
        {
    	    var parameters = new System.Collections.Generic.Dictionary<string, string>()
            {
            	{ "placement", "promotion" }
            };

            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_PRESSED, parameters);
            
            var permissions = new List<string>();
            permissions.Add("email");
            permissions.Add("user_friends");
            FacebookManager.instance.login(facebookData, permissions, () => {
                onFacebookLoginSuccess();
            }
            , (result) => {
                parameters = new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "placement", "promotion" }
                };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_FAILED, parameters);
            });
        }

        /// <summary>
        /// The prefs sync, login report and reward hand-off happen only when a listener is set, but
        /// the popup closes either way.
        /// </summary>
        void onFacebookLoginSuccess()
        {
    		if(onFacebookConnectDone != null)
    		{
                AppEnvironment.instance.syncPlayerPrefs();

                FacebookManager.instance.reportFBLogin(m_Player, "promotion");
    			onFacebookConnectDone(coinsAmount, premiumCoinsAmount);
            }
             
    		Close();
        }
	    
        void onClose()
        {
            Close();
        }
    }
}
