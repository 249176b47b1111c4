using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The big wolf picture shown before the picking bonus; its layers are animated by the displayer.
	/// </summary>
	public class NightOfTheWolfBonusPicture : MonoBehaviour
	{
		public GameObject[] layers;

		public GameObject[] getLayers()
		{
			return layers;
		}
	}
}
