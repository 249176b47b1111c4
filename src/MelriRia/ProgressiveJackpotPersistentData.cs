/*
 * Keeps bronze, silver and gold progressive jackpot values per machine in preferences, under keys
 * formed from a tier tag, an underscore and the machine tag. initJackpots records each machine's
 * configured starting values in memory, and each load method returns the stored value when its key
 * exists or the recorded starting value otherwise. The save methods write through
 * PlayerPreferencesWriter without flushing and set isDirty, which Player.saveDirty reads to decide
 * on a flush and then clears. For one machine tag, values under the bare tier keys are copied into
 * tagged keys before starting values are recorded.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ProgressiveJackpotPersistentData
    {
        public static readonly string BRONZE_JACKPOT_ENTRY_TAG = "bronzejackpot";
        public static readonly string SILVER_JACKPOT_ENTRY_TAG = "silverjackpot";
        public static readonly string GOLD_JACKPOT_ENTRY_TAG = "goldjackpot";

        /// <summary>
        /// The only machine tag for which values under the bare tier keys are copied into tagged
        /// keys.
        /// </summary>
        public static readonly string BACKWARDS_COMPATIBILITY_PANDA_ARABIAN_SLOTS = "arabianpandaslots";

        /// <summary>
        /// Set by every save method and cleared by Player.saveDirty after it decides whether to
        /// flush.
        /// </summary>
        public bool isDirty = false;

        /// <summary>
        /// Starting values per machine tag, filled by initJackpots; they live only in memory and
        /// are used when no stored key exists.
        /// </summary>
        private Dictionary<string, long> initialBronzeJackpots = new Dictionary<string, long>();
        private Dictionary<string, long> initialSilverJackpots = new Dictionary<string, long>();
        private Dictionary<string, long> initialGoldJackpots = new Dictionary<string, long>();

        public void initJackpots(MachineSettings machineSettings)
        {
            // Migration runs first so that a copied value is already stored, and the load methods
            // prefer it over the configured start.
            runBackwardsCompatibility(machineSettings);

            foreach (ProgressiveJackpotParams jp in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
            {
                switch (jp.jackpotType)
                {
                    case eJackpotType.BRONZE:
                        // Dictionary.Add throws on a duplicate key, so this check lets
                        // initJackpots run again for a machine and keeps the first value.
                        if (!(initialBronzeJackpots.ContainsKey(machineSettings.MACHINE_TAG)))
                        {
                            initialBronzeJackpots.Add(machineSettings.MACHINE_TAG, jp.initialJackpot);
                        }
                        break;
                    case eJackpotType.SILVER:
                        if (!(initialSilverJackpots.ContainsKey(machineSettings.MACHINE_TAG)))
                        {
                            initialSilverJackpots.Add(machineSettings.MACHINE_TAG, jp.initialJackpot);
                        }
                        break;
                    case eJackpotType.GOLD:
                        if (!(initialGoldJackpots.ContainsKey(machineSettings.MACHINE_TAG)))
                        {
                            initialGoldJackpots.Add(machineSettings.MACHINE_TAG, jp.initialJackpot);
                        }
                        break;
                }              
            }
        }

        private void runBackwardsCompatibility(MachineSettings machineSettings)
        {
            string machineTagSuffix = "_" + machineSettings.MACHINE_TAG;

            // ******************* Back compatibility for PlayerPrefs that refer to a specific machine *********************
            if (machineSettings.MACHINE_TAG == BACKWARDS_COMPATIBILITY_PANDA_ARABIAN_SLOTS)
            {
                // Copies only when the tagged key is missing and the bare key exists; after one
                // copy the tagged key exists, so later calls skip it, and the bare key is left in
                // place.
                if (!PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG + machineTagSuffix) && PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG))
                {
                    saveBronzeJackpot(machineSettings.MACHINE_TAG, PlayerPreferencesWriter.GetLong(BRONZE_JACKPOT_ENTRY_TAG));
                }

                if (!PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG + machineTagSuffix) && PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG))
                {
                    saveSilverJackpot(machineSettings.MACHINE_TAG, PlayerPreferencesWriter.GetLong(SILVER_JACKPOT_ENTRY_TAG));
                }

                if (!PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG + machineTagSuffix) && PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG))
                {
                    saveGoldJackpot(machineSettings.MACHINE_TAG, PlayerPreferencesWriter.GetLong(GOLD_JACKPOT_ENTRY_TAG));
                }
            }
            // ******************* ********************************************************* *********************
        }

        public long loadBronzeJackpot(string machineTag)
        {
            string machineTagSuffix = "_" + machineTag;

            bool machineTagKeyExists = PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG + machineTagSuffix);

            // The stored value wins; with no stored key and no initJackpots call for this tag, the
            // dictionary indexer throws KeyNotFoundException.
            if (!machineTagKeyExists)
            {
                return initialBronzeJackpots[machineTag];
            }
            else
            {
                return PlayerPreferencesWriter.GetLong(BRONZE_JACKPOT_ENTRY_TAG + machineTagSuffix);
            }
        }

        public long loadSilverJackpot(string machineTag)
        {
            string machineTagSuffix = "_" + machineTag;

            bool machineTagKeyExists = PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG + machineTagSuffix);

            if (!machineTagKeyExists)
            {
                return initialSilverJackpots[machineTag];
            }
            else
            {
                return PlayerPreferencesWriter.GetLong(SILVER_JACKPOT_ENTRY_TAG + machineTagSuffix);
            }
        }

        public long loadGoldJackpot(string machineTag)
        {
            string machineTagSuffix = "_" + machineTag;

            bool machineTagKeyExists = PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG + machineTagSuffix);

            if (!machineTagKeyExists)
            {
                return initialGoldJackpots[machineTag];
            }
            else
            {
                return PlayerPreferencesWriter.GetLong(GOLD_JACKPOT_ENTRY_TAG + machineTagSuffix);
            }
        }

        public void saveBronzeJackpot(string machineTag, long newJackpotValue)
        {
            string machineTagSuffix = "_" + machineTag;

            // Writes without flushing; isDirty signals that a flush is still pending.
            PlayerPreferencesWriter.SetLong(BRONZE_JACKPOT_ENTRY_TAG + machineTagSuffix, newJackpotValue);
            isDirty = true;
        }

        public void saveSilverJackpot(string machineTag, long newJackpotValue)
        {
            string machineTagSuffix = "_" + machineTag;

            PlayerPreferencesWriter.SetLong(SILVER_JACKPOT_ENTRY_TAG + machineTagSuffix, newJackpotValue);
            isDirty = true;
        }

        public void saveGoldJackpot(string machineTag, long newJackpotValue)
        {
            string machineTagSuffix = "_" + machineTag;

            PlayerPreferencesWriter.SetLong(GOLD_JACKPOT_ENTRY_TAG + machineTagSuffix, newJackpotValue);
            isDirty = true;
        }
    }
}
