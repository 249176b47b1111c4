using System.Collections.Generic;
using MelriRia;

/// <summary>
/// Odds of a machine. It starts from the machine's own tables (symbolOddsTable, the free-spin
/// table when used, and the named symbolOddsTables) and its default sack odds, and replaces them
/// with the odds the server sends when polled (getodds.php). A side experience whose odds parser
/// names a table (getOddsIdentifier) gets that table while it asks for it; each parser also gets
/// the server's settings of its type.
/// </summary>
public class OddService : IOddsService {
	public const string DEFAULT_ODDS = "default";
	public const string FREE_SPINS_ODDS = "free_spins";
	private const string REQUEST_URL = "getodds.php";

	private MachineSettings machineSettings;
	private Dictionary<string, OddsTypeData> tables = new Dictionary<string, OddsTypeData>();
	private List<ISideExperienceOdds> parsers = new List<ISideExperienceOdds>();
	private List<JSONObject> sideExperienceOdds = new List<JSONObject>();
	private FlyingSackData sackOdds;
	private string oddsId;
	private int spinsSincePoll;

	public OddService(MachineSettings machineSettings) {
		this.machineSettings = machineSettings;
		oddsId = machineSettings.MACHINE_TAG + "_local";
		sackOdds = new FlyingSackData(machineSettings.data.flyingSackOdds);
		int reels = machineSettings.GetMachineTableDimensions().numOfColumns;
		addTable(DEFAULT_ODDS, machineSettings.symbolOddsTable, reels);
		if (machineSettings.freeSpinSymbolOddsTable != null && machineSettings.freeSpinSymbolOddsTable.useSymbolOddsTable) {
			addTable(FREE_SPINS_ODDS, machineSettings.freeSpinSymbolOddsTable, reels);
		}
		if (machineSettings.symbolOddsTables != null) {
			foreach (SymbolOddsTableData table in machineSettings.symbolOddsTables) {
				if (table != null && !string.IsNullOrEmpty(table.symbolOddsIdentifier)) {
					addTable(table.symbolOddsIdentifier, table, reels);
				}
			}
		}
	}

	// One OddsData per reel from a per-reel table, plus its added items.
	private void addTable(string identifier, SymbolOddsTableData table, int reels) {
		OddsTypeData oddsType = new OddsTypeData();
		oddsType.identifier = identifier;
		for (int reel = 0; reel < reels; reel++) {
			OddsData odds = new OddsData();
			if (table != null) {
				foreach (SymbolOddsPerReel row in table.table) {
					if (row != null && reel < row.odds.Length) {
						odds.setOddForSymbol(row.symbol, row.odds[reel]);
					}
				}
				foreach (CustomSymbolOddsPerReel row in table.tableAddedOdds) {
					if (reel < row.odds.Length) {
						odds.setOddsForSymbol(row.symbol, row.itemName, row.odds[reel]);
					}
				}
			}
			oddsType.Odds.Add(odds);
		}
		tables[identifier] = oddsType;
	}

	// The table a side experience asks for, else the free-spin table on a free spin, else the
	// default table.
	public OddsTypeData getCurrentOdds(SpinCounters spinCounters, bool isFreeSpin) {
		foreach (ISideExperienceOdds parser in parsers) {
			string identifier = parser.getOddsIdentifier();
			if (identifier != null && tables.ContainsKey(identifier)) {
				return tables[identifier];
			}
		}
		if (isFreeSpin && tables.ContainsKey(FREE_SPINS_ODDS)) {
			return tables[FREE_SPINS_ODDS];
		}
		return tables[DEFAULT_ODDS];
	}

	public FlyingSackData getSackOdds() {
		return sackOdds;
	}

	public string getOddsId() {
		return oddsId;
	}

	// A parser added after the server odds arrived is given them at once.
	public void addSideExperienceParser(ISideExperienceOdds parser) {
		if (parser == null || parsers.Contains(parser)) {
			return;
		}
		parsers.Add(parser);
		parseSideExperienceOdds(parser);
	}

	public void IncrementSpin() {
		spinsSincePoll++;
	}

	// Asks the server for this machine's odds; the answer replaces the tables and settings it
	// holds. A failed or unsuccessful answer keeps the current odds.
	public void pollOdds(IPlayer player, int lines) {
		ServerRequest request = Reporter.getStandardServerRequest(player);
		request.addField("machine", machineSettings.MACHINE_TAG);
		request.addField("lines", lines);
		request.addField("spins", spinsSincePoll);
		spinsSincePoll = 0;
		request.sendRequest(REQUEST_URL, (ServerResponse response) => {
			parseOdds(response.text);
		}, (ServerResponse response) => {
			LogManager.sharedManager.LogWarnning("Could not poll odds: " + response.error);
		});
	}

	// {"success":true, "odds_id":"...", "odds":[{"identifier":"default", "reels":[{"NORMAL_1":30,
	// ...}, ...]}], "flying_sack":{"probability":120, "minIntervalBetweenSacks":40,
	// "diamond_probability":1200, "diamond_minIntervalBetweenSacks":40},
	// "side_experiences":[{"type":"COIN_RAIN", ...}]}; every part but success is optional.
	private void parseOdds(string text) {
		JSONObject json = new JSONObject(text);
		if (!json.IsObject || !json.HasField("success") || !json.GetField("success").b) {
			LogManager.sharedManager.LogWarnning("Odds not updated: " + text);
			return;
		}
		if (json.HasField("odds_id")) {
			oddsId = json.GetField("odds_id").str;
		}
		if (json.HasField("odds") && json.GetField("odds").IsArray) {
			foreach (JSONObject table in json.GetField("odds").list) {
				parseTable(table);
			}
		}
		if (json.HasField("flying_sack")) {
			JSONObject sack = json.GetField("flying_sack");
			sackOdds.probability = readInt(sack, "probability", sackOdds.probability);
			sackOdds.minIntervalBetweenSacks = readInt(sack, "minIntervalBetweenSacks", sackOdds.minIntervalBetweenSacks);
			sackOdds.diamond_probability = readInt(sack, "diamond_probability", sackOdds.diamond_probability);
			sackOdds.diamond_minIntervalBetweenSacks = readInt(sack, "diamond_minIntervalBetweenSacks", sackOdds.diamond_minIntervalBetweenSacks);
		}
		if (json.HasField("side_experiences") && json.GetField("side_experiences").IsArray) {
			sideExperienceOdds = json.GetField("side_experiences").list;
			foreach (ISideExperienceOdds parser in parsers) {
				parseSideExperienceOdds(parser);
			}
		}
	}

	private void parseTable(JSONObject table) {
		if (!table.HasField("identifier") || !table.HasField("reels")) {
			return;
		}
		OddsTypeData oddsType = new OddsTypeData();
		oddsType.identifier = table.GetField("identifier").str;
		foreach (JSONObject reel in table.GetField("reels").list) {
			OddsData odds = new OddsData();
			for (int i = 0; reel.IsObject && i < reel.keys.Count; i++) {
				string itemIdentifier = reel.keys[i];
				odds.setOddsForSymbol(ResultSet.getSymbolType(machineSettings.HEIGHT_CONFIGURATION, itemIdentifier), itemIdentifier, (int)reel[i].n);
			}
			oddsType.Odds.Add(odds);
		}
		tables[oddsType.identifier] = oddsType;
	}

	private void parseSideExperienceOdds(ISideExperienceOdds parser) {
		foreach (JSONObject odds in sideExperienceOdds) {
			if (odds.HasField("type") && odds.GetField("type").str == parser.getOddsUniqueName()) {
				parser.Parse(odds);
			}
		}
	}

	private static int readInt(JSONObject json, string field, int current) {
		return json.HasField(field) && json.GetField(field).IsNumber ? (int)json.GetField(field).n : current;
	}
}
