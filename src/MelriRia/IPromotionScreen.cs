/*
 * Promotion screen built from a background texture, promotion data, placement and player, with an
 * explicit Close.
 */
using UnityEngine;

namespace MelriRia {
    public interface IPromotionScreen {
        void Construct(Texture2D backgroundImage, IPromotionData promotionData, string placement, Player player);
        void Close();
    }
}
