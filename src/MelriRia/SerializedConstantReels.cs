/*
 * Turns serialized constant reel definitions from machine settings into jagged string arrays,
 * keeping one set for normal spins and one for free spins.
 */
namespace MelriRia {
	public class SerializedConstantReels : IConstantReel {

		private string[][] defualtReels;
		private string[][] scatterReels;

		public SerializedConstantReels (MachineSettings settings)
		{
			// Entry 0 becomes the normal set whatever its type. Free spins reuse that set unless a
			// later FREESPINS entry exists, and only the first such entry counts.
			defualtReels = BuildReelsArray (settings.data.constantReels [0]);
			scatterReels = defualtReels;
			for (int i = 1; i < settings.data.constantReels.Length; i++) {
				if (settings.data.constantReels [i].type == ConstantReelsDefiniton.ConstantReelsDefinitonType.FREESPINS) {
					scatterReels = BuildReelsArray (settings.data.constantReels [i]);
					break;
				}
			}
		}

		public static string[][] BuildReelsArray (ConstantReelsDefiniton def)
		{
			string[][] result = new string[def.reels.Length][];
			for (int i = 0; i < def.reels.Length; i++) {
				result [i] = new string[def.reels [i].symbols.Length];
				for (int k = 0; k < def.reels [i].symbols.Length; k++) {
					result [i] [k] = def.reels [i].symbols [k];
				}
			}
			return result;
		}

		/// <summary>
		/// Both getters return the stored array itself, so changes made by callers persist in this
		/// object.
		/// </summary>
		public string[][] getScatterConstantReelsDefinitions ()
		{
			return scatterReels;
		}

		public string[][] getConstantReelsDefinitions ()
		{
			return defualtReels;
		}
	}
}
