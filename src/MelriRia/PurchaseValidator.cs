/*
 * Asks the game server whether a store receipt is valid for a coin pack. validatePurchase sends
 * the player's standard report fields together with the pack tag, its total coins, its price and
 * the receipt, then reads the validpurchase flag from the reply.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class PurchaseValidator
    {
        public PurchaseValidator() { }

        public static void validatePurchase(Player player, CoinPackData pack, string reciept, Action onValidPurchase, Action onInvalidPurchase)
        {
            Dictionary<string, string> standardFields = Reporter.makeStandardReport(player);

            Dictionary<string, string> additionalFields = new Dictionary<string, string>();
            additionalFields.Add("packID", pack.coinPackTag);
            // totalCoins includes any applied discount, so the server is told the amount the
            // player receives rather than the base coins.
            additionalFields.Add("coins", pack.totalCoins.ToString());
            additionalFields.Add("dollars", pack.dollars.ToString());
            additionalFields.Add("reciept", reciept);

            ServerRequest request = ServerRequest.createRequest();
            request.addFields(standardFields);
            request.addFields(additionalFields);

            request.sendRequest("validatepurchase.php", (ServerResponse www) =>
            {
                UnityEngine.Debug.Log("validatepurchase: " + www.text);
                JSONObject serverResponse = new JSONObject(www.text);
                if (serverResponse)
                {
                    JSONObject success = serverResponse.GetField("validpurchase");
                    // A true flag calls onValidPurchase and false calls onInvalidPurchase; an
                    // unparsable reply or a missing flag calls neither, and no error callback is
                    // given to sendRequest.
                    if (success)
                    {
                        if (success.b)
                        {
                            if (onValidPurchase != null)
                            {
                                onValidPurchase();
                            }
                        }
                        else
                        {
                            if (onInvalidPurchase != null)
                            {
                                onInvalidPurchase();
                            }
                        }
                    }
                }
            });
        }
    }
}
