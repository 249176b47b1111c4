/*
 * Builds string dictionaries of report fields. makeStandardReport supplies the app, platform and
 * player fields, and makeStandardReportWithParameters lays caller fields over them. makeSpinReport
 * and both server-request builders go through that same merge, so each kind of report carries the
 * same base fields. Each call returns a new dictionary, and no state is kept between calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Builds the standard fields every server request and analytics event carries (app, device and
	/// player state). A null player gives the app and device fields only, since events are reported
	/// before the player exists.
	/// </summary>
	public static class Reporter
	{
		/// <summary>
		/// Event names kept as readonly strings; the class itself never reads them.
		/// </summary>
		public static readonly string REPORT_FREE_COINS_VIDEO_SEEN = "FREE_COINS_VIDEO_SEEN";
		public static readonly string REPORT_FREE_COINS_VIDEO_PRESSED = "FREE_COINS_VIDEO_PRESSED";
		public static readonly string REPORT_FREE_COINS_VIDEO_FAILED = "FREE_COINS_VIDEO_FAILED";
		public static readonly string REPORT_FACEBOOK_CONNECT_REWARD_PRESSED = "FACEBOOK_CONNECT_REWARD_PRESSED";
		public static readonly string REPORT_FACEBOOK_CONNECT_REWARD_SUCCESS = "FACEBOOK_CONNECT_REWARD_SUCCESS";
		public static readonly string REPORT_FACEBOOK_CONNECT_REWARD_FAILED = "FACEBOOK_CONNECT_REWARD_FAILED";
		public static readonly string MACHINE_PROMO_ACTION_SHOWN = "MACHINE_PROMO_SHOWN";
		public static readonly string MACHINE_PROMO_ACTION_CLICKED = "MACHINE_PROMO_CLICKED";
		public static readonly string MACHINE_PROMO_ACTION_OPEN_STAGE = "MACHINE_PROMO_OPEN_STAGE";
		public static readonly string VIDEO_PROMO_ACTION_SHOWN = "VIDEO_PROMO_SHOWN";
		public static readonly string VIDEO_PROMO_ACTION_CLICKED = "VIDEO_PROMO_CLICKED";

		public static Dictionary<string, string> makeStandardReport(IPlayer player)
		{
			var report = new Dictionary<string, string>();
			// Without a loaded config, the app_id and app_version keys are left out entirely. With
			// a null player as well, the report then holds only "platform".
			IGameConfig config = GameConfig.data;
			if (config != null)
			{
				report["app_id"] = config.APP_ID;
				report["app_version"] = config.APP_VERSION;
			}
			// Set on every call, using the name of Unity's RuntimePlatform enum value.
			report["platform"] = Application.platform.ToString();
			if (player != null)
			{
				report["device_id"] = player.getDeviceId();
				// A null Facebook ID is stored as an empty string, so "fbid" is present whenever a
				// player is given.
				report["fbid"] = player.getFacebookID() ?? string.Empty;
				report["balance"] = player.getBalance().ToString();
				report["premium_balance"] = player.getPremiumBalance().ToString();
				report["level"] = player.getLevel().ToString();
				report["score"] = player.getScore().ToString();
				report["event_counter"] = player.getEventCounter().ToString();
			}
			return report;
		}

		/// <summary>
		/// The caller's parameters win over standard fields of the same name.
		/// </summary>
		public static Dictionary<string, string> makeStandardReportWithParameters(IPlayer player, Dictionary<string, string> parameters)
		{
			Dictionary<string, string> report = makeStandardReport(player);
			// A null parameters dictionary returns the standard report unchanged.
			if (parameters != null)
			{
				foreach (KeyValuePair<string, string> parameter in parameters)
				{
					// The indexer overwrites existing keys. For example, passing {"level","5"}
					// replaces the player's level field with "5".
					report[parameter.Key] = parameter.Value;
				}
			}
			return report;
		}

		public static Dictionary<string, string> makeSpinReport(IPlayer player, long winAmount, int lines, long totalBet, string oddsId, string spinTag, long originalBet)
		{
			// The six spin fields go in as parameters, so they also override any standard field of
			// the same name. A null oddsId or spinTag is stored as a null value.
			return makeStandardReportWithParameters(player, new Dictionary<string, string>
			{
				{"win_amount", winAmount.ToString()},
				{"lines", lines.ToString()},
				{"total_bet", totalBet.ToString()},
				{"odds_id", oddsId},
				{"spin_tag", spinTag},
				{"original_bet", originalBet.ToString()}
			});
		}

		public static ServerRequest getStandardServerRequest(IPlayer player)
		{
			// Passes null parameters, so the request carries only the standard fields.
			return getStandardServerRequestWithParameters(player, null);
		}

		public static ServerRequest getStandardServerRequestWithParameters(IPlayer player, Dictionary<string, string> parameters)
		{
			ServerRequest request = ServerRequest.createRequest();
			// The fields are merged before being added, so the request receives one flat set with
			// caller values already applied.
			request.addFields(makeStandardReportWithParameters(player, parameters));
			return request;
		}
	}
}
