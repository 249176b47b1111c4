/*
 * Represents a news-stand promotion that, when tapped, asks the lobby GUI to open one slot machine
 * and logs the action to analytics. loadData fills the image URL, promo id and machine name from
 * JSON, and loadPromotionTexture serves the image from memory or through the caching manager. The
 * constructor subscribes to the GUI's download progress and completion events. SetItem must supply
 * the on-screen item before progress can place a download overlay on it. While that overlay shows
 * progress the item's swipe is locked, and a completion event for the same machine releases the
 * lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia { 
public class PNSOpenMachinePromotion : IPNSPromotionData, IPromotionData
{
    private PandaSlotsLobbyGUI gui;
    private SwipeAnimationComponent animationComponent;
    private PandaNewsStandItem myItem;

    private GameObject downloadLayerPrefab;
    private PandaSlotsLobbyStageDownloadLayer stageDownloadLayer;

    /// <summary>
    /// Stays "N/A" until loadData finds a string promoid field; it is sent as saleid in analytics.
    /// </summary>
    private string m_PromoId = "N/A";

    public PNSOpenMachinePromotion(PandaSlotsLobbyGUI gui, SwipeAnimationComponent animationComponent, GameObject downloadLayerPrefab)
    {
        this.gui = gui;
        this.animationComponent = animationComponent;
        // onClick is bound at construction, and the handler reads machineToLoad at tap time, so a
        // tap uses whatever loadData last stored.
        this.onClick = OnPromotionItemClick;
        // Both subscriptions keep this object referenced from the GUI until OnDestroy removes
        // them.
        gui.OnDownloadProgressChange += Gui_OnProgressChange;
        gui.OnDownloadComplete += Gui_OnDownloadComplete;
        this.downloadLayerPrefab = downloadLayerPrefab;
    }

    #region IPromotionData
        public Texture2D texture { get; set; }
        public string imgurl { get; set; }
        public Action onClick { get; set; }
        #endregion

        public string promoID { get { return m_PromoId; } }

        /// <summary>
        /// Set only by loadData from the JSON machine field; both download handlers ignore events
        /// for any other machine name.
        /// </summary>
        public string machineToLoad { get; private set; }

        /// <summary>
        /// Must be called before downloads report progress, otherwise Gui_OnProgressChange creates
        /// no overlay because myItem is null.
        /// </summary>
        public void SetItem(GameObject item)
        {
            myItem = item.GetComponent<PandaNewsStandItem>();
        }

        private void Gui_OnDownloadComplete(string machineName, bool isDownloadComplete)
        {
            // Events for other machines, or events that arrive before any overlay exists, are
            // ignored, so only an overlay this object created is finished and unlocked.
            if (machineName != machineToLoad || stageDownloadLayer == null)
                return;
            stageDownloadLayer.FinishDownloadSequence();
            myItem.lockOnSwipe = false;
        }

        private void Gui_OnProgressChange(string machineName, float progress)
        {
            if (machineName == machineToLoad)
            {
                // The overlay is created lazily on the first positive progress for this machine,
                // so a progress of 0 shows nothing; once created it is reused for later updates.
                if (stageDownloadLayer == null && myItem != null && 0 < progress)
                {
                    GameObject downloadLayerObject = GameObject.Instantiate(downloadLayerPrefab);
                    // Assigning transform.parent keeps the world transform, so the next line
                    // resets the position relative to the item.
                    downloadLayerObject.transform.parent = myItem.transform;
                    downloadLayerObject.transform.localPosition = Vector3.zero + new Vector3(0, 0, -1.01f);
                    stageDownloadLayer = downloadLayerObject.GetComponent<PandaSlotsLobbyStageDownloadLayer>();
                }
                if (stageDownloadLayer != null)
                {
                    // Swiping stays locked while the overlay shows progress; only a matching
                    // completion event unlocks it.
                    myItem.lockOnSwipe = true;
                    stageDownloadLayer.SetProgress(progress);
                }
            }
        }

        private void OnPromotionItemClick()
        {
            // Hands the machine to the GUI first, then logs PNS_ACTION with the promo id, the
            // fixed type string and the machine name.
            gui.OnMachinePress(machineToLoad);
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("PNS_ACTION", new Dictionary<string, string>() { 
                { "saleid", m_PromoId},
                { "type", promotionType },
                { "stage_entered", machineToLoad }
            });
        }

    #region derived_from_IPNSPromotionData
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            // Without an image URL neither onLoad nor onLoadFailed is called; only an error is
            // logged.
            if (imgurl != null)
            {
                if (texture != null)
                {
                    onLoad(texture);
                }
                else
                {
                    // The fetched texture is kept on this object, so later calls return it
                    // synchronously from the branch above.
                    CachingManager.instance.LoadImageFromCacheOrWeb(imgurl, this, (_texture, sender) =>
                    {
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
                // Each of the three string fields is checked separately; a missing one clears
                // success but the others are still read, and the outcome is only logged.
                if (data.hasFieldOfType("imgurl", JSONObject.Type.STRING))
                    imgurl = data.GetField("imgurl").str;
                else
                    success = false;
                if (data.hasFieldOfType("promoid", JSONObject.Type.STRING))
                    m_PromoId = data.GetField("promoid").str;
                else
                    success = false;
                if (data.hasFieldOfType("machine", JSONObject.Type.STRING))
                    machineToLoad = data.GetField("machine").str;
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
                // Ready once a URL exists and its image is either cached or already held in
                // memory; for example, imgurl set but the image never fetched gives false.
                bool retVal = (imgurl != null && (CachingManager.instance.hasImageInCache(imgurl) || texture != null));
                return retVal;
            }
        }

        public string promotionType
        {
            get
            {
                // Used in the validation log lines and as the analytics type value.
                return "pns_open_machine";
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
				return "Panda News Stand Open Machine Promotion";
			}
		}
    #endregion

    #region derived_from_IPromotionData

        public string[] visualIndicationTags
        {
            get
            {
                return null;
            }
        }
    #endregion

    /// <summary>
    /// The class is not a MonoBehaviour, so Unity does not call this; it has to be called
    /// explicitly to detach from the GUI events.
    /// </summary>
    public void OnDestroy()
    {
        gui.OnDownloadProgressChange -= Gui_OnProgressChange;
        gui.OnDownloadComplete -= Gui_OnDownloadComplete;
    }
}
}
