/*
 * Promotion data loaded from a JSON object for a placement, reporting success with a promotion and
 * a string or failure through callbacks; its texture loads with success and failure callbacks too.
 * It also exposes readiness, type, prefab and name strings and indication tags.
 */
using System;
using UnityEngine;

namespace MelriRia {
    public interface IPromotionData {
        void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed);
        void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure);
        bool isReadyToDisplay{ get; }
        string promotionType { get; }
        string prefabName { get; }
        string promotionName { get; }
        string[] visualIndicationTags { get; }
    }
}
