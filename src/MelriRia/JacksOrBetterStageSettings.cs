/*
 * Lists the resources a stage of this kind needs by overriding the base stage-setting lists:
 * twelve prefab names and one sound, with empty text-asset, extra-prefab and scene lists. Each
 * getter builds a new list on every read, so a caller changing the returned list does not affect
 * later reads.
 */
using System.Collections.Generic;

namespace MelriRia
{

	public class JacksOrBetterStageSettings : AbstractStageSetting
	{
		public bool hasSpecialLobbySettingsScreen = false;

		public override List<string> requiredPrefabs
		{
			get
			{
				List<string> list = new List<string>()
				{
					"LoadingScreen",
					"MoreGamesScreen",
					"SalePromoScreen",
					"InterstitialScreen",
					"Dialog",
					"FPSCounter",
					"Alert",
					"CoinStoreScreen",
					"HorizontalOffersCoinStoreScreen",
					"OneClickCoinStoreScreen",
					"SpecialGiftScreen",
					"DynamicNoMoreCoins"
				};
				return (list);
			}
		}

		public override List<string> requiredSounds
		{
			get
			{
				List<string> list = new List<string>()
				{
					"spin_sound"
				};
				return (list);
			}
		}

		public override List<string> requiredTextAssets
		{
			get
			{
				List<string> list = new List<string>()
				{
				};
				return (list);
			}
		}
		
		public override List<string> extraPrefabs
		{
			get
			{
				List<string> list = new List<string>()
				{
				};
				return (list);
			}
		}

		public override List<string> requiredScenes
		{
			get
			{
				List<string> list = new List<string>()
				{
				};
				return (list);
			}
		}
	}

}
