/*
 * A serializable holder for one challenge's completion flag, symbol to collect, target and
 * accumulated count.
 */
using UnityEngine;

namespace MelriRia
{
	[System.Serializable]
	public class ChallengeProgressionData
	{
		#region public
		public bool				isChallengeComplete;
		public OddsData.SYMBOLS	symbolToCollect;
		public int				target;
		public int				accumulated;
		#endregion
	}
}
