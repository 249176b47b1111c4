/*
 * Loads and instantiates the "bonus" prefab for machineTag when started, then starts that bonus
 * without instructions, using the configured denominator and win amount.
 */
using UnityEngine;

namespace MelriRia
{
  public class BonusInstantingComponent : MonoBehaviour
  {
    public string machineTag;
    public int win;
    public int LOWEST_BONUS_DENOMINATION;

    void Start()
    {
      GameObject freeSpinPrefab = ResourceManager.sharedManager.LoadPrefab("bonus", machineTag);
      GameObject freeSpin = GameObject.Instantiate(freeSpinPrefab) as GameObject;
      IBonus bonus = freeSpin.GetComponent<AbstractBonus>();
      Screen screen = freeSpin.GetComponent<Screen>();
      bonus.ShouldShowInstructions = false;
      bonus.SetResourceRequestTag(machineTag);
      bonus.SetBonusDenominator(LOWEST_BONUS_DENOMINATION);
      // The completion callback takes the bonus win amount but does nothing with it.
      bonus.StartBonus(win, delegate(int winAmount) { return; });
    }

    void Update()
    {

    }
  }
}
