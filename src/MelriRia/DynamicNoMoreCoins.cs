/*
 * Fetches a server-defined set of coin packs and a banner image for the out-of-coins offer, keeps
 * them, and hands the image to a display callback on demand. pollServer sends a request and
 * validates the JSON. It replaces coinPacks, the sale ID, the coins-amount flag and the image URL
 * only when every listed pack parsed, then starts loading the image into noMoreCoinsTexture.
 * isReadyToDisplay gates loadDynamicNoMoreCoinsTexture, which serves the held texture or loads the
 * image again through CachingManager. Until a poll succeeds the offer is not ready, since
 * coinPacks starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class DynamicNoMoreCoins
    {
        private string imageURL = string.Empty;
        private Texture2D noMoreCoinsTexture;
        private List<CoinPackData> coinPacks = new List<CoinPackData>();
        private bool showCoinsAmountText;
        private string saleId = "N/A";

        /// <summary>
        /// True only when the image is either in CachingManager's cache or already held as a
        /// texture, and at least one pack has been accepted.
        /// </summary>
        public bool isReadyToDisplay
        {
            get
            {
                bool isTextureReady = CachingManager.instance.hasImageInCache(imageURL) || noMoreCoinsTexture != null;
                bool hasCoinPacks = coinPacks.Count > 0;
                return isTextureReady && hasCoinPacks; 
            }
        }

        /// <summary>
        /// When not ready, only an error is logged and neither onLoad nor onLoadFailed runs, so a
        /// caller waiting on a callback gets none. A held texture is passed back at once; otherwise
        /// the image is fetched by URL and the result passed on.
        /// </summary>
        public void loadDynamicNoMoreCoinsTexture(System.Action<Texture2D, string, bool> onLoad, System.Action onLoadFailed)
        {
            if (isReadyToDisplay)
            {
                if (noMoreCoinsTexture != null)
                {
                    onLoad(noMoreCoinsTexture, saleId, showCoinsAmountText);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,
                        //sender: 
                        this,
                        //onLoad:
                        (Texture2D texture, object sender) =>
                    { 
                        onLoad(texture, saleId, showCoinsAmountText);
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
                LogManager.sharedManager.LogError("DynamicNoMoreCoins is not ready to display!!");
            }
        }

        /// <summary>
        /// Returns the list object itself, so changes made by the caller affect this instance until
        /// the next successful poll swaps in a new list.
        /// </summary>
        public List<CoinPackData> getCoinPacks()
        {
            return coinPacks;
        }

        public void pollServer(IPlayer player)
        {
            ServerRequest serverRequest = Reporter.getStandardServerRequest(player);

            serverRequest.sendRequest("getdynamicnomorecoins.php", (ServerResponse www) =>
            {
                LogManager.instance.Log(www.text);
                JSONObject responseObj = new JSONObject(www.text);
                bool isValid = false;
                // A response that does not parse as JSON, or lacks a true success flag, a packs
                // array or an image string, leaves every stored value as it was and ends in the
                // validation-failure log.
                if (responseObj)
                {
                    bool isSuccess = false;
                    if (responseObj.hasFieldOfType("success", JSONObject.Type.BOOL))
                    {
                        JSONObject jsonSuccess = responseObj.GetField("success");
                        isSuccess = jsonSuccess.b;
                    }
                    
                    if (isSuccess && responseObj.hasFieldOfType("packs", JSONObject.Type.ARRAY) && responseObj.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject jsonPacks = responseObj.GetField("packs");
                        bool isPackValid = false;
                        List<CoinPackData> coinPacksFromServer = new List<CoinPackData>();


                        // Each pack needs coinPackTag, dollars, coins and freeCoins; a pack
                        // missing any of them, or whose tag the billing manager does not know, is
                        // skipped with continue.
                        for (int i = 0; i < jsonPacks.Count; ++i)
                        {
                            JSONObject jsonPack = jsonPacks[i];
                            string coinPackTag = string.Empty;
                            if (jsonPack.hasFieldOfType("coinPackTag", JSONObject.Type.STRING))
                            {
                                coinPackTag = jsonPack.GetField("coinPackTag").str;
                                //Check if the coin packs provided are valid
                                if (!BillingManager.sharedManager().hasItem(coinPackTag))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:coinPackTag does not exist");
                                continue;
                            }

                            double dollars = 0;
                            if (jsonPack.hasFieldOfType("dollars", JSONObject.Type.NUMBER))
                            {
                                dollars = jsonPack.GetField("dollars").f;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:dollars does not exist");
                                continue;
                            }

                            long coins = 0;
                            if (jsonPack.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                            {
                                coins = (long)jsonPack.GetField("coins").n;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:coins does not exist");
                                continue;
                            }

                            long freeCoins = 0;
                            if (jsonPack.hasFieldOfType("freeCoins", JSONObject.Type.NUMBER))
                            {
                                freeCoins = (long)jsonPack.GetField("freeCoins").n;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:freeCoins does not exist");
                                continue;
                            }

                            // premiumCoins is optional: when it is absent only an error is logged,
                            // and the pack is still built with zero premium coins.
                            int premiumCoins = 0;
                            if (jsonPack.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                            {
                                premiumCoins = (int)jsonPack.GetField("premiumCoins").n;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:premiumCoins does not exist");
                            }

                            CoinPackData coinPack = new CoinPackData(coinPackTag, dollars, coins, freeCoins, premiumCoins);
                            coinPacksFromServer.Add(coinPack);
                        }

                        // Any skipped pack makes the counts differ, so the whole response is
                        // rejected: five packs in the array with four accepted leave the previous
                        // packs and image in place.
                        if (coinPacksFromServer.Count == jsonPacks.Count)
                        {
                            isPackValid = true;
                        }

                        if (isPackValid)
                        {
                            JSONObject jsonImage = responseObj.GetField("image");
                            coinPacks = coinPacksFromServer;
                            // showCoinsAmountText and saleid are optional here; a missing one is
                            // only logged and the earlier value is kept.
                            if (responseObj.hasFieldOfType("showCoinsAmountText", JSONObject.Type.BOOL))
                            {
                                showCoinsAmountText = responseObj.GetField("showCoinsAmountText").b;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:show coins amount missing");
                            }

                            if (responseObj.hasFieldOfType("saleid", JSONObject.Type.STRING))
                            {
                                saleId = responseObj.GetField("saleid").str;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:saleid does not exist");
                            }
                            imageURL = jsonImage.str;

                            // isValid is set before the image loads, so the poll counts as a
                            // success even if the download later fails; coinPacks and imageURL are
                            // already replaced by then.
                            isValid = true;
                            CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,
                                // sender:
                                this,
                                // onLoad:
                                (Texture2D texture, object sender) =>
                                {
                                    // The texture is stored only when the sender handed back is
                                    // this instance; a failed load only logs.
                                    if (sender == this)
                                    {
                                        noMoreCoinsTexture = texture;
                                    }
                                },
                                // onFailure:
                                (object sender) =>
                                {
                                    if (sender == this)
                                    {
                                        LogManager.sharedManager.LogError("Could not load dynamic no more coins image");
                                    }
                                });
                        }
                    }
                }

                if (!isValid)
                {
                    LogManager.instance.LogError("Dynamic no more coins failed to pass validation");
                }
                else
                {
                    LogManager.instance.Log("Succesfully got dynamic no more coins");
                }
            }, (ServerResponse www) =>
            {
                // When the server gives no response, only a warning is logged, and the stored
                // packs, image and sale ID stay unchanged.
                LogManager.instance.LogWarnning("Dynamic no more coins couldn't get response from server");
            });
        }
    }
}
