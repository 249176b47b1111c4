/*
 * Shows a video promotion with a coin or gem reward, reports when it is shown and when it is
 * clicked, and passes each click to a caller-set onClick handler. Awake wires the button and hides
 * both reward displays. Construct then supplies the player, the promotion data and the image.
 * Start reports the shown event and reveals one reward, and Close shuts the screen and resets the
 * data's pending state. Construct must run before Start, because both Start and reportEvent read
 * m_Data.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class VideoPromoScreen : MonoBehaviour, IPromotionScreen
    {
        private Player m_Player;
        private Screen m_Screen;
        private VideoPromoData m_Data;
        public Action<VideoPromoScreen, long, int> onClick;

        [SerializeField]
        private SpriteRenderer m_PromoImageRenderer;
        [SerializeField]
        private tk2dUIItem m_VideoBtn;
        [SerializeField]
        private GameObject m_CoinsTextObject;
        private ITextComponent m_CoinsText;
        [SerializeField]
        private GameObject m_CoinsSprite;

        [SerializeField]
        private GameObject m_GemsTextObject;
        private ITextComponent m_GemsText;
        [SerializeField]
        private GameObject m_GemsSprite;

        private long m_CoinReward;
        private int m_GemReward;

        #region Private Details

        /// <summary>
        /// Awake replaces this with a new GUID string, so every event from one screen instance
        /// carries the same id and each instance gets a different one.
        /// </summary>
        private string m_InstanceId = "N/A";

        #endregion

        #region Unity Functions

        private void Awake()
        {
            m_Screen = GetComponent<Screen>();
            m_VideoBtn.OnClick += onVideoClick;
            m_CoinsText = m_CoinsTextObject.GetComponent<ITextComponent>();
            m_GemsText = m_GemsTextObject.GetComponent<ITextComponent>();
            m_GemsTextObject.SetActive(false);
            m_CoinsTextObject.SetActive(false);
            m_GemsSprite.SetActive(false);
            m_CoinsSprite.SetActive(false);
            m_InstanceId = Guid.NewGuid().ToString();
        }

        private void Start()
        {
            reportEvent(Reporter.VIDEO_PROMO_ACTION_SHOWN);

            // With dynamic text only one reward is shown, and a zero coin reward selects gems. For
            // example, CoinsReward 0 and GemsReward 50 shows the gem text and sprite with 50. Any
            // nonzero coin reward shows the coins instead, even if gems are also set.
            if (m_Data.UseDynamicText)
            {
                if (m_CoinReward == 0)
                {
                    m_GemsTextObject.SetActive(true);
                    m_GemsText.text = Tools.getNumericFormatString(m_GemReward);
                    m_GemsSprite.SetActive(true);
                    m_CoinsTextObject.SetActive(false);
                }
                else
                {
                    m_CoinsTextObject.SetActive(true);
                    m_CoinsText.text = Tools.getNumericFormatString(m_CoinReward);
                    m_CoinsSprite.SetActive(true);
                    m_GemsTextObject.SetActive(false);
                }

            }
        }

        #endregion

        #region Engine
        private void onVideoClick()
        {
            reportEvent(Reporter.VIDEO_PROMO_ACTION_CLICKED);
            // onClick is invoked without a null check, so the caller must assign it before the
            // button can be clicked.
            onClick(this, m_CoinReward, m_GemReward);

		}
        #endregion

        #region public interface
        public void Construct(Texture2D backgroundImage, IPromotionData promotionData, string placement, Player player)
		{
			m_Player = player;
			// The as cast gives null for any IPromotionData that is not VideoPromoData, and the
			// next line dereferences it, so only VideoPromoData works here.
			m_Data = promotionData as VideoPromoData;
			m_CoinReward = m_Data.CoinsReward;
            // After the rewards are copied, the background texture is turned into a sprite pivoted
            // at its centre, at one pixel per unit, covering the whole texture.
            m_GemReward = m_Data.GemsReward;

            // load promotion image.				
            m_PromoImageRenderer.sprite = Sprite.Create(backgroundImage,
                new Rect(0, 0, backgroundImage.width, backgroundImage.height),
                new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
		}

		public void Close()
		{
			m_Screen.Close();
			m_Data.ResetPendingData();
		}
        #endregion

        private void reportEvent(string action)
        {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(action, new System.Collections.Generic.Dictionary<string, string>
            {
                {"saleid", m_Data.SaleId},
                {"placement", m_Data.Placement },
                {"type", m_Data.promotionType },
                {"instance_id",m_InstanceId }
            });
        }
    }
}
