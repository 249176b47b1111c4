/*
 * Promotion data extended with an item object, click callback, texture, image URL string,
 * promotion ID and a destroy hook.
 */
using System;
using UnityEngine;


namespace MelriRia {
    public interface IPNSPromotionData : IPromotionData {
        void SetItem(GameObject item);
        Action onClick { get; }
        Texture2D texture { get; }
        string imgurl { get; }
        string promoID { get; }
        void OnDestroy();
    }
}
