using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Joins the push-notification service: it starts OneSignal with the app's keys, tags the
    /// device with the player's device id and turns the subscription on or off with the player's
    /// notification setting ("enabled" or "disabled").
    /// </summary>
    public class OneSignalHelper : MonoBehaviour
    {
        public const string ENABLED = "enabled";

        void Awake()
        {
            if (!string.IsNullOrEmpty(GameConfig.data.ONE_SIGNAL_APP_ID))
            {
                OneSignal.StartInit(GameConfig.data.ONE_SIGNAL_APP_ID, GameConfig.data.ONE_SIGNAL_GOOGLE_PROJECT_NUMBER).EndInit();
                OneSignal.IdsAvailable(handleIdsAvailable);
            }
        }

        public void setDeviceID(string deviceId)
        {
            OneSignal.SendTag("device_id", deviceId);
        }

        public void setNotificationState(string state)
        {
            OneSignal.SendTag("notifications", state);
            OneSignal.SetSubscription(state == ENABLED);
        }

        private void handleIdsAvailable(string playerId, string pushToken)
        {
            LogManager.sharedManager.Log("OneSignal player id " + playerId + (pushToken == null ? ", no push token" : ", push token " + pushToken));
        }
    }
}
