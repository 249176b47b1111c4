/*
 * Keeps one machine's jackpot in player preferences under a key built from the machine name. It
 * loads the stored value at construction and writes it back on every set.
 */
using UnityEngine;

namespace MelriRia
{
	public class MachineData : IMachineData {
	    public const long INITIAL_DEFAULT_JACKPOT = 1000000;
		public static readonly string JACKPOT_ENTRY_TAG = "jackpot";
		private long _Jackpot;
		private long _BronzeJackpot;
		private long _SilverJackpot;
		private long _GoldJackpot;
        private string machineName;
        public MachineData(string machineName)
        {
            this.machineName = machineName;
			// The default must be assigned before load(), which replaces it only when a stored
			// value exists, so a new machine starts at 1000000.
			this._Jackpot = INITIAL_DEFAULT_JACKPOT;
            load();
        }
		/* note:
		saved progressive jackpot here after within each machine we may need to save it regardless
		*/
		public long Jackpot
		{
			get { return _Jackpot; }
			// Each assignment is stored and flushed at once, so the saved value follows every
			// change.
			set { _Jackpot = value; save(); }
		}
		public bool hasJackpotBeenSet()
		{
			if (PlayerPreferencesWriter.HasKey(getKeyName(MachineData.JACKPOT_ENTRY_TAG)))
			{
				return true;
			}
			return false;
		}

		private void save()
		{
			PlayerPreferencesWriter.SetLong(getKeyName(MachineData.JACKPOT_ENTRY_TAG), _Jackpot);	
			PlayerPreferencesWriter.Save ();
		}
		private string getKeyName(string key)
		{
			// For example, machine "alpha" gives the key "alpha_jackpot", so two machines with the
			// same name share one stored jackpot.
			return machineName + "_" + key;
		}
		private void load()
		{
			if(PlayerPreferencesWriter.HasKey(getKeyName(MachineData.JACKPOT_ENTRY_TAG)))
			{
				this._Jackpot = PlayerPreferencesWriter.GetLong(getKeyName(MachineData.JACKPOT_ENTRY_TAG));
			}
			LogManager.sharedManager.Log("Machine " + machineName + " data loaded");
		}
	}
}
