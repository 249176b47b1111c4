/*
 * Schedules and cancels local Android notifications through AndroidNotifications, and can ask the
 * game server to send a Facebook notification. Each cancel method first clears all shown
 * notifications and then cancels specific IDs: CancelRegularCollectNotifications cancels 0 to 4,
 * and the coin store method cancels 5. SendNotification builds a notification with fixed icon
 * names and the app name as ticker and schedules it after the given delay.
 */
using UnityEngine;
using MelriRia;
using System;
using System.Collections.Generic;
using Area730.Notifications;

namespace MelriRia
{
	public class NotificationManager
	{
		static readonly int coinStoreCollectNotificationID = 5;

		private static ServerRequest.OnCompletion ctk;
		
		public static void ClearRecivedNotifications()
		{
		}
		
		public static void CancelCoinStoreCollectNotifications(){
            AndroidNotifications.clearAll();
            AndroidNotifications.cancelNotification(coinStoreCollectNotificationID);
		}
		public static void CancelSpecificNotification(int notificationID)
		{
			AndroidNotifications.clearAll();
			AndroidNotifications.cancelNotification(notificationID);
		}
		
		public static void CancelRegularCollectNotifications(Player player)
		{
			AndroidNotifications.clearAll();
			AndroidNotifications.cancelNotification(0);
			AndroidNotifications.cancelNotification(1);
			AndroidNotifications.cancelNotification(2);
			AndroidNotifications.cancelNotification(3);
			AndroidNotifications.cancelNotification(4);
		}
		
		public static void SendNotification(Player player, string title, string message, long delay, int notificationId)
		{
            NotificationBuilder newNotification = new NotificationBuilder(notificationId, title, message);
            newNotification.setTicker(GameConfig.data.APP_NAME);
            newNotification.setSmallIcon("notification_small");
            newNotification.setLargeIcon("notification_big");
            // The delay is scaled by 1000 before it is passed on, so 3600 becomes 3600000.
            newNotification.setDelay((long)(delay*1000));
            AndroidNotifications.scheduleNotification(newNotification.build());
		}
		
		/// <summary>
		/// Posts the player's Facebook ID, the text and the raw delay to sendfbnotification.php
		/// along with the standard player parameters; the reply is only logged.
		/// </summary>
		private static void SendFBNotification(Player player, string text, long delay, int notificationId){
			DateTime theDate = DateTime.Now;
			theDate = theDate.AddSeconds ((double)delay);
			
			// Curly apostrophes in the text are replaced with plain ones, and timeInterval carries
			// the delay as it was given.
			Dictionary<string,string> fieldsDictionary = new Dictionary<string, string>
			{
				{"notificationId",notificationId.ToString ()},
				{"fbAccessToken",string.Empty},
				{"fbId",player.getFacebookID()},
				{"text",text.Replace("’","'")},
				{"timeInterval",delay.ToString()},
			};
			
			ServerRequest r = Reporter.getStandardServerRequestWithParameters(player, fieldsDictionary);
			r.sendRequest ("sendfbnotification.php", delegate(ServerResponse www)
			                {
				LogManager.sharedManager.Log("sendfbnotification:"+www.text);
				JSONObject responseJSON = new JSONObject (www.text);
                return;
			});
		}
	}
}
