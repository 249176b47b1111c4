/*
 * Popup that takes title and description text and is shown with a callback named for its closing.
 */
using System;
namespace MelriRia {
    public interface IDownloadFailedPopup {
        void Show(Action onPopupClose);
        void SetText(string titleText, string descriptionText);
    }
}
