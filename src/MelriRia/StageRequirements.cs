/*
 * Serializable record of one stage: its name, the level and balance required, and the asset bundle
 * names it needs. StageOpener finds it by stageName.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
	[Serializable]
	public class StageRequirements {
		public string stageName;
		public int requiredLevel;
		public long requiredBalance;
		public List<string> requiredAssetBundles = new List<string>();
		public string[] requiredStreamingAssetBundles = new string[0];

		public List<string> getRequiredAssetBundles(){
			return requiredAssetBundles;
		}
	}
}
