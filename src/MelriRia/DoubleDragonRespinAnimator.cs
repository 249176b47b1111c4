using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Position of the double dragon on the reel, shared with the sticky symbol animator's lightning.
	/// </summary>
	public class DoubleDragonRespinAnimator : MonoBehaviour
	{
		public static Vector3 DRAGON_POSITION_ON_REEL = new Vector3(0f, 150f, 0f);
	}
}
