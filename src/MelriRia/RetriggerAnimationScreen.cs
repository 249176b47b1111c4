using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The "+N free spins" animation shown over the free-spins counter on a retrigger; it removes
	/// itself after displayDuration seconds.
	/// </summary>
	public class RetriggerAnimationScreen : MonoBehaviour
	{
		public GameObject freeSpinsTextObject;
		public float displayDuration = 2f;

		private int freeSpins;

		public static void Consturct(int freeSpins, GameObject target, string resourceRequestTag)
		{
			GameObject retriggerPrefab = ResourceManager.sharedManager.LoadPrefab("RetriggerAnimationScreen", resourceRequestTag);
			GameObject retriggerObject = (GameObject)Instantiate(retriggerPrefab);
			retriggerObject.transform.parent = target.transform;
			retriggerObject.transform.position = target.transform.position;
			retriggerObject.GetComponent<RetriggerAnimationScreen>().freeSpins = freeSpins;
		}

		IEnumerator Start()
		{
			((ITextComponent)freeSpinsTextObject.GetComponent(typeof(ITextComponent))).text = "+" + freeSpins;
			yield return new WaitForSeconds(displayDuration);
			Destroy(gameObject);
		}
	}
}
