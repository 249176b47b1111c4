using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The preview shown on a Panda machine before play: any of its buttons closes it.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class PandaPreviewScreen : MonoBehaviour
	{
		void Awake()
		{
			foreach (PandaPreviewScreenButton button in GetComponentsInChildren<PandaPreviewScreenButton>(true))
			{
				button.onPress += pressed => GetComponent<Screen>().Close();
			}
		}
	}
}
