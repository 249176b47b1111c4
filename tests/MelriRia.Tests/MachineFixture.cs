using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace MelriRia.Tests
{
	// A shipped machine's settings as Machine.Awake has them, and what Machine.Start builds around them.
	public static class MachineFixture
	{
		// The settings prefab: a MachineSettings component with its tag and its tables (the prefab's
		// part, shipped in the same MachineSettings.xml), then the code's own Deserialize and Awake.
		public static MachineSettings Settings(string tag)
		{
			if (ResourceManager.sharedManager == null)
				new GameObject("ResourceManager").AddComponent<ResourceManager>();
			TextAsset xml = Resources.Load<TextAsset>(tag + "/MachineSettings");
			var tables = (MachineSettings)new XmlSerializer(typeof(MachineSettings), new XmlRootAttribute("MachineSettingsData")).Deserialize(new StringReader(xml.text));
			MachineSettings settings = new GameObject(MachineSettings.PREFAB_NAME).AddComponent<MachineSettings>();
			settings.MACHINE_TAG = tag;
			settings.payTableData = tables.payTableData;
			settings.symbolOddsTable = tables.symbolOddsTable;
			settings.freeSpinSymbolOddsTable = tables.freeSpinSymbolOddsTable;
			settings.symbolOddsTables = tables.symbolOddsTables;
			settings.Deserialize();
			settings.Awake();
			return settings;
		}

		// The scene's GameConfig, woken with the lists Unity's serializer gives it (empty: no ads, no asset bundles).
		public static GameConfig SceneConfig(int startingBalance = 0)
		{
			var configObject = new GameObject("GameConfig");
			configObject.SetActive(false);
			GameConfig config = configObject.AddComponent<GameConfig>();
			config.startingBalance = startingBalance;
			config.android_admob_configuration = new List<AdMobPlacementConfiguration>();
			config.androidAdcolonyConfiguration = new List<AdColonyPlacementConfiguration>();
			config.FBAudience_configuartion = new List<FBAudiencePlacementConfiguration>();
			config.AssetBundles = new List<AssetBundleConfiguration>();
			config.stageRequirements = new List<StageRequirements>();
			configObject.SetActive(true);
			return config;
		}

		// The scene's GameConfig and the app settings a Player and the level bar read.
		public static Player Player(int startingBalance)
		{
			SceneConfig(startingBalance);
			AppSettingsManager.Init();
			return new Player();
		}

		// A result set from rows given top to bottom, each "A B C D E" (one item per reel).
		public static ResultSet Grid(MachineSettings settings, params string[] rows)
		{
			string[][] reels = new string[rows[0].Split(' ').Length][];
			for (int reel = 0; reel < reels.Length; reel++)
				reels[reel] = rows.Select(row => row.Split(' ')[reel]).ToArray();
			ResultSet resultSet = new ResultSet(settings.HEIGHT_CONFIGURATION, settings.GetMachineTableDimensions());
			resultSet.setActualAndVisibleSymbols(reels);
			return resultSet;
		}

		// The calculator as SpinService's constructor builds it.
		public static SpinResultsCalcualtor Calculator(MachineSettings settings)
		{
			return new SpinResultsCalcualtor(new PayTable(settings, false), settings.LOWEST_BONUS_DENOMINATION, settings.BONUS_CONFIGURATION,
				settings.GetMachineTableDimensions(), settings.MACHINE_TABLE_TYPE, settings.data.limitToOneSpecialSymbolPerReel,
				settings.data.useContinousSpecialSymbolWin, settings.data.calculateTallSpecialSymbolsAsSingleSymbol, settings.HEIGHT_CONFIGURATION,
				settings.data.scatterBuildupConfiguration.buildUpSymbol, settings.data.symbolsForContinuousWin, settings.CALCULATION_TYPE, settings.CURRENCY_TYPE);
		}
	}
}
