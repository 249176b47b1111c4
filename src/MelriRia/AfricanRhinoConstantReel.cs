namespace MelriRia {
	/// <summary>
	/// Fixed strips of the african rhino machine, one per reel; its free-spin strips hold more
	/// wilds and scatters. New arrays on every call, so edits by the generator do not stick.
	/// </summary>
	public class AfricanRhinoConstantReel : IConstantReel {
		private const string REEL = "NORMAL_1 NORMAL_4 NORMAL_2 NORMAL_7 WILD NORMAL_3 NORMAL_5 NORMAL_1 SCATTER NORMAL_6 NORMAL_2 NORMAL_8 NORMAL_3 NORMAL_4 NORMAL_1 NORMAL_5 NORMAL_2 NORMAL_6 NORMAL_3 NORMAL_7";
		private const string SCATTER_REEL = "NORMAL_1 WILD NORMAL_2 NORMAL_5 SCATTER NORMAL_3 WILD NORMAL_4 NORMAL_6 NORMAL_1 SCATTER NORMAL_7 NORMAL_2 WILD NORMAL_8 NORMAL_3";

		public AfricanRhinoConstantReel() {
		}

		public string[][] getConstantReelsDefinitions() {
			return build(REEL);
		}

		public string[][] getScatterConstantReelsDefinitions() {
			return build(SCATTER_REEL);
		}

		// Five reels, each the strip turned by three more stops than the one before.
		private static string[][] build(string strip) {
			string[] symbols = strip.Split(' ');
			string[][] reels = new string[5][];
			for (int reel = 0; reel < reels.Length; reel++) {
				reels[reel] = new string[symbols.Length];
				for (int i = 0; i < symbols.Length; i++) {
					reels[reel][i] = symbols[(i + reel * 3) % symbols.Length];
				}
			}
			return reels;
		}
	}
}
