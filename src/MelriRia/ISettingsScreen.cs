/*
 * Settings screen built from a resource tag, device ID and player; hasWhatsNewButton defaults to
 * true, and OnCloseAction can only be set.
 */
using System;

namespace MelriRia {
    public interface ISettingsScreen {
        Action OnCloseAction { set; }
        void Construct(string resourceRequestTag, string device_id, IPlayer player, bool hasWhatsNewButton = true);
        void onClose();
        Action onMoreCoins { get; set; }
    }
}
