using UnityEngine;

namespace MelriRia
{
	// The preview shown on a Panda machine before play: any of its buttons closes it.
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
