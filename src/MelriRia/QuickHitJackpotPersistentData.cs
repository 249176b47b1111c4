/*
 * Holds the quick-hit jackpot values for levels three through nine of one machine at a time in
 * public fields, and persists them under keys formed from a level tag, an underscore and the
 * machine tag. initQuickHitJackpots fills the fields from the machine's configuration, load
 * replaces a field with its stored value only when that value is not lower, and save writes all
 * seven fields and flushes. Calling init and then load leaves each field at the larger of its
 * configured start and its stored value. The fields carry no machine tag of their own, so the
 * caller must pass the same tag to init, load and save.
 */
using UnityEngine;

namespace MelriRia
{
    public class QuickHitJackpotPersistentData : MonoBehaviour
    {
        /// <summary>
        /// Base keys; the machine tag suffix is appended on every read and write, and
        /// Player.hasQuickJackpotBeenSet builds the same keys.
        /// </summary>
        public static readonly string QUICK_HIT_JACKPOT_3_ENTRY_TAG = "quickHitJackpotThree";
        public static readonly string QUICK_HIT_JACKPOT_4_ENTRY_TAG = "quickHitJackpotFour";
        public static readonly string QUICK_HIT_JACKPOT_5_ENTRY_TAG = "quickHitJackpotFive";
        public static readonly string QUICK_HIT_JACKPOT_6_ENTRY_TAG = "quickHitJackpotSix";
        public static readonly string QUICK_HIT_JACKPOT_7_ENTRY_TAG = "quickHitJackpotSeven";
        public static readonly string QUICK_HIT_JACKPOT_8_ENTRY_TAG = "quickHitJackpotEight";
        public static readonly string QUICK_HIT_JACKPOT_9_ENTRY_TAG = "quickHitJackpotNine";

        /// <summary>
        /// In-memory values shared by save, load and init; they stay at zero until init or load
        /// sets them.
        /// </summary>
        public long quickHitJackpotThree = 0;
        public long quickHitJackpotFour = 0;
        public long quickHitJackpotFive = 0;
        public long quickHitJackpotSix = 0;
        public long quickHitJackpotSeven = 0;
        public long quickHitJackpotEight = 0;
        public long quickHitJackpotNine = 0;

        /// <summary>
        /// Writes all seven values, not just a changed one, then flushes at once, so every call
        /// rewrites the whole set for the machine.
        /// </summary>
        public void save(string MachineTag)
        {
            string machineTagSuffix = "_" + MachineTag;
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_3_ENTRY_TAG + machineTagSuffix, quickHitJackpotThree);
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_4_ENTRY_TAG + machineTagSuffix, quickHitJackpotFour);
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_5_ENTRY_TAG + machineTagSuffix, quickHitJackpotFive);
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_6_ENTRY_TAG + machineTagSuffix, quickHitJackpotSix);
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_7_ENTRY_TAG + machineTagSuffix, quickHitJackpotSeven);
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_8_ENTRY_TAG + machineTagSuffix, quickHitJackpotEight);
            PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_9_ENTRY_TAG + machineTagSuffix, quickHitJackpotNine);
            PlayerPreferencesWriter.Save();
        }

        public void load(string MachineTag)
        {

            string machineTagSuffix = "_" + MachineTag;

            // A missing key leaves the field as it was, so without a prior initQuickHitJackpots a
            // value left from an earlier machine stays.
            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_3_ENTRY_TAG + machineTagSuffix)) {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_3_ENTRY_TAG + machineTagSuffix);
                // Keeps the larger value: with a field of 5000, a stored 7200 gives 7200 and a
                // stored 3000 leaves 5000.
                if (jackpot < quickHitJackpotThree)
                {
                    jackpot = quickHitJackpotThree;
                }
                quickHitJackpotThree = jackpot;
            }

            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_4_ENTRY_TAG + machineTagSuffix))
            {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_4_ENTRY_TAG + machineTagSuffix);
                if (jackpot < quickHitJackpotFour)
                {
                    jackpot = quickHitJackpotFour;
                }
                quickHitJackpotFour = jackpot;
            }

            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_5_ENTRY_TAG + machineTagSuffix))
            {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_5_ENTRY_TAG + machineTagSuffix);
                if (jackpot < quickHitJackpotFive)
                {
                    jackpot = quickHitJackpotFive;
                }
                quickHitJackpotFive = jackpot;
            }

            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_6_ENTRY_TAG + machineTagSuffix))
            {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_6_ENTRY_TAG + machineTagSuffix);
                if (jackpot < quickHitJackpotSix)
                {
                    jackpot = quickHitJackpotSix;
                }
                quickHitJackpotSix = jackpot;
            }

            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_7_ENTRY_TAG + machineTagSuffix))
            {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_7_ENTRY_TAG + machineTagSuffix);
                if (jackpot < quickHitJackpotSeven)
                {
                    jackpot = quickHitJackpotSeven;
                }
                quickHitJackpotSeven = jackpot;
            }

            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_8_ENTRY_TAG + machineTagSuffix))
            {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_8_ENTRY_TAG + machineTagSuffix);
                if (jackpot < quickHitJackpotEight)
                {
                    jackpot = quickHitJackpotEight;
                }
                quickHitJackpotEight = jackpot;
            }

            if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_9_ENTRY_TAG + machineTagSuffix))
            {

                long jackpot = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_9_ENTRY_TAG + machineTagSuffix);
                if (jackpot < quickHitJackpotNine)
                {
                    jackpot = quickHitJackpotNine;
                }
                quickHitJackpotNine = jackpot;
            }
        }

        /// <summary>
        /// Types outside levels three to nine are ignored, a repeated type overwrites the earlier
        /// entry, and nothing is saved until save is called.
        /// </summary>
        public void initQuickHitJackpots(MachineSettings machineSettings)
        {
            foreach (QuickHitJackpotParams jp in machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots)
            {
                switch (jp.jackpotType)
                {
                    case eJackpotType.QUICK_HIT_JACKPOT_3:
                        quickHitJackpotThree = jp.initialJackpot;
                        break;
                    case eJackpotType.QUICK_HIT_JACKPOT_4:
                        quickHitJackpotFour = jp.initialJackpot;
                        break;
                    case eJackpotType.QUICK_HIT_JACKPOT_5:
                        quickHitJackpotFive = jp.initialJackpot;
                        break;
                    case eJackpotType.QUICK_HIT_JACKPOT_6:
                        quickHitJackpotSix = jp.initialJackpot;
                        break;
                    case eJackpotType.QUICK_HIT_JACKPOT_7:
                        quickHitJackpotSeven = jp.initialJackpot;
                        break;
                    case eJackpotType.QUICK_HIT_JACKPOT_8:
                        quickHitJackpotEight = jp.initialJackpot;
                        break;
                    case eJackpotType.QUICK_HIT_JACKPOT_9:
                        quickHitJackpotNine = jp.initialJackpot;
                        break;
                }
            }
        }
    }
}
