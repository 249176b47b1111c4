/*
 * Represents a news-stand promotion whose tap opens an external URL through Tools.openUrl and logs
 * a PNS_ACTION analytics event. loadData reads the image URL, target URL and promo id from JSON,
 * and loadPromotionTexture serves the image from memory or through the caching manager, keeping
 * what it fetched. SetItem and OnDestroy do nothing, since this promotion tracks no on-screen item
 * and subscribes to no events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using SlotsCore.SlotsLib;

namespace MelriRia
{
public class PNSURLPromotion : IPNSPromotionData, IPromotionData
{
    public PNSURLPromotion()
    {
    }

    #region IPromotionData

    public Texture2D texture { get; set; }
    public string imgurl { get; set; }
    /// <summary>
    /// onClick has only a getter returning openUrl, so it cannot be replaced and is never null.
    /// </summary>
    public Action onClick { get { return openUrl; } }
    #endregion

    #region IPNPromotionData
    /// <summary>
    /// Stays null until loadData finds a string url field; openUrl passes it on unchanged.
    /// </summary>
    string m_URL;
    string m_PromoId = "N/A";
    public string promoID { get { return m_PromoId; } }

    private void openUrl()
    {
        Tools.openUrl(m_URL);
        // Unlike the open-machine promotion, this event carries no stage_entered entry.
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("PNS_ACTION", new Dictionary<string, string>() {
                { "saleid", m_PromoId},
                { "type", promotionType }
            });
    }

    #region derived_from_IPNSPromotionData
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            // With no image URL, neither callback runs and only an error is logged.
            if (imgurl != null)
            {
                if (texture != null)
                {
                    onLoad(texture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(imgurl, this, (_texture, sender) =>
                    {
                        // Keeps the loaded texture so the next call returns it at once without
                        // going through the cache.
                        texture = _texture;
                        onLoad(_texture);
                    }, (sender) =>
                    {
                        onLoadFailed();
                    });
                }
            }
            else
            {
                LogManager.sharedManager.LogError(promotionName + " is not ready to display!!");
            }
        }

        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            bool success = true;
            if (data)
            {
                // Each missing field clears success but the remaining fields are still read; the
                // outcome is only written to the log.
                if (data.hasFieldOfType("imgurl", JSONObject.Type.STRING))
                    imgurl = data.GetField("imgurl").str;
                else
                    success = false;
                if (data.hasFieldOfType("url", JSONObject.Type.STRING))
                    m_URL = data.GetField("url").str;
                else
                    success = false;
                if (data.hasFieldOfType("promoid", JSONObject.Type.STRING))
                    m_PromoId = data.GetField("promoid").str;
                else
                    success = false;
            }
            else
            {
                success = false;
            }
            if (!success)
            {
                LogManager.instance.LogError(promotionType + ": failed to pass validation");
            }
            else
            {
                LogManager.instance.Log("Succesfully got " + promotionType);
            }
        }

        public bool isReadyToDisplay
        {
            get
            {
                // For example, imgurl set and the image cached but not yet loaded returns true, so
                // display can start before the texture is in memory.
                bool retVal = (imgurl != null && (CachingManager.instance.hasImageInCache(imgurl) || texture != null));
                return retVal;
            }
        }

        public string promotionType
        {
            get
            {
                // Appears in the validation log lines and as the analytics type.
                return "pns_open_url";
            }
        }

        public string prefabName
        {
            get
            {
                return null;
            }
        }

        public string promotionName
        {
            get
            {
                return "Panda News Stand Open Url Promotion";
            }
        }
        #endregion
        public string[] visualIndicationTags
        {
            get
            {
                return null;
            }
        }


        #endregion

        #region derived_from_IPromotionData

        public void SetItem(GameObject item)
        {
            //NOTHING
        }

        #endregion


        public void OnDestroy()
        {
            // nothing
        }
    }
}
