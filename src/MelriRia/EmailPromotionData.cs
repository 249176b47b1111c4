/*
 * Loads and serves an email promotion: a coin amount, a premium coin amount and a banner image,
 * with EmailPromotionScreen named as its prefab. loadData checks the server JSON and stores the
 * pack amounts. It then loads the image via CachingManager and calls onSuccess with this object
 * only after the texture arrives. isReadyToDisplay then requires an image URL, the image cached or
 * held, and nonzero coins; loadPromotionTexture hands the image to the screen.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class EmailPromotionData : IPromotionData
    {
        private string imageURL;
        public Texture2D emailPromotionTexture;
        public long coins;
        public long Premiumcoins { get; set; }
        public string saleId = "N/A";

        private string m_promotionType = "email_promotion";
        private string m_prefabName = "EmailPromotionScreen";
        private string m_promotionName = "Email Promotion";

        public bool isReadyToDisplay
        {
            get
            {
                // imageURL is null until loadData reaches its image step, so the null test comes
                // first and keeps hasImageInCache from being asked about a null URL.
                bool isTextureReady = imageURL != null && (CachingManager.instance.hasImageInCache(imageURL) || emailPromotionTexture != null);
                // Zero coins counts as not ready even when the image is present, so a pack that
                // grants only premium coins is never reported ready.
                bool hasCoins = coins != 0;
                return isTextureReady && hasCoins; 
            }
        }

        public string[] visualIndicationTags
        {
            get
            {
                return null;
            }
        }

        public string promotionType{
            get { return m_promotionType; }
        }

        public string prefabName{
            get { return m_prefabName; }
        }

        public string promotionName{
            get { return m_promotionName; }
        }

        /// <summary>
        /// If not ready, only an error is logged and neither callback runs. Otherwise a held
        /// texture is returned at once, or the image is loaded by URL and a failure goes to
        /// onLoadFailed.
        /// </summary>
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            if (isReadyToDisplay)
            {
                if (emailPromotionTexture != null)
                {
                    onLoad(emailPromotionTexture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,
                        //sender: 
                        this,
                        //onLoad:
                        (Texture2D texture, object sender) =>
                    { 
                        onLoad(texture);
                    },
                        //onFailure:
                        (object sender) =>
                    {
                        onLoadFailed();
                    });
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Email Promotion is not ready to display!!");
            }
        }

        /// <summary>
        /// onFailure can run in two ways: at once when the JSON is missing, unsuccessful or
        /// incomplete, or later from the image load if the download fails. onSuccess runs only from
        /// the image load.
        /// </summary>
        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            bool isValid = true;
            if (data)
            {
                bool isSuccess = false;
                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject jsonSuccess = data.GetField("success");
                    isSuccess = jsonSuccess.b;
                }
                if (isSuccess)
                {                    
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && 
                        data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject pack = data.GetField("pack");
                        if (pack.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                        {
                            // coins and premiumCoins are stored as soon as each parses, even if
                            // the other is missing and the call then fails, so a failed call can
                            // leave new amounts behind.
                            coins = (int)pack.GetField("coins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("Email promotion: coins does not exist");
                            isValid = false;
                        }
                        if (pack.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                        {
                            Premiumcoins = (int)pack.GetField("premiumCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("Email promotion: coins does not exist");
                            isValid = false; 
                        }
                    }
                    else
                    {
                        isValid = false;
                    }

                    // Reached only when the pack and image field checks above passed.
                    if (!isValid)
                    {
                        // Returning here keeps the end of the method from calling onFailure a
                        // second time for the same failure.
                        if (onFailure != null)
                        {
                            onFailure();
                        }
                        return;
                    }
                    JSONObject image = data.GetField("image");
                    // imageURL is set only here, after validation, which is what first lets
                    // isReadyToDisplay pass its null check.
                    imageURL = image.str;
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,
                        // sender:
                        this,
                        // onLoad:
                        (Texture2D texture, object sender) =>
                        {
                            // Only a callback whose sender is this instance stores the texture and
                            // reports success; the cast back to EmailPromotionData relies on that
                            // sender being this object.
                            if (sender == this)
                            {
                                emailPromotionTexture = texture;
                                if (onSuccess != null)
                                {
                                    onSuccess((EmailPromotionData)sender, placement);
                                }
                            }
                        },
                        // onFailure:
                        (object sender) =>
                        {
                            if (sender == this)
                            {
                                LogManager.sharedManager.LogError("Could not load email promotion image");
                                if (onFailure != null)
                                {
                                    onFailure();
                                }
                            }
                        });
                }
                else
                {
                    isValid = false;
                }
            }
            else
            {
                isValid = false;
            }

            // Reaching here with isValid true means only that the image load was started; success
            // reaches the caller later from the image callback.
            if (isValid)
            {
                LogManager.instance.Log("Succesfully got email promotion");
            }
            else if (onFailure != null)
            {
                onFailure();
            }
        }
    }
}
