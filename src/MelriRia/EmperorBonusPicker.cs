/*
 * Stands in for a bonus: on Awake it loads and instantiates one of two bonus prefabs chosen at
 * random. StartBonus forwards to that bonus, then destroys this picker.
 */
using UnityEngine;

namespace MelriRia
{
	public class EmperorBonusPicker : AbstractBonus
	{
		private AbstractBonus mBonus;

		private static readonly string[] BONUSE_PREFAB_NAMES = new[] {"bonus_gameshow", "bonus_fishing"};

		void Awake()
		{
			// Random.Range with integer arguments excludes the upper bound, so the index is 0 or
			// 1.
			var randomBonusPrefab =
				ResourceManager.sharedManager.LoadPrefab(
					BONUSE_PREFAB_NAMES[Random.Range(0, BONUSE_PREFAB_NAMES.Length)], resourceRequestTag);

			var instance = Instantiate(randomBonusPrefab);
			mBonus = instance.GetComponent<AbstractBonus>();
		}

		public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
		{
			mBonus.StartBonus(scoreAmount, onBonusEnd);
			Destroy(gameObject);
		}
	}
}
