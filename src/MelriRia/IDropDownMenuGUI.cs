/*
 * Drop-down menu contract with a settable Action for each menu entry, an inbox count setter and a
 * read-only override flag for the settings button.
 */
using System;

namespace MelriRia {
    public interface IDropDownMenuGUI {
        /// <summary>
        /// These are plain properties, not events, so assigning one replaces any earlier handler.
        /// </summary>
        Action onSettingsScreenOpen { get; set; }
        Action onContactScreenOpen { get; set; }
        Action onFanPageClick { get; set; }
        Action onFacebookConnectClick { get; set; }
        Action onInboxClick { get; set; }
        void setInboxCount(int inboxCount);
        bool hasOverrideSettingsButton { get; }
    }
}
