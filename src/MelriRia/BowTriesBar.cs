/*
 * Shows remaining tries by turning on the first N tries objects and turning off the rest, with N
 * clamped between zero and the array length.
 */
using UnityEngine;

namespace MelriRia
{
    public class BowTriesBar : MonoBehaviour
    {
        public GameObject[] triesObjects;

        public void SetTries(int tries)
        {
            //clamp tries
            tries = Mathf.Clamp(tries, 0, triesObjects.Length);

            //fill in tries
            for (int i = 0; i < tries; i++)
                triesObjects[i].SetActive(true);

            //cleanup rest
            for (int i = tries; i < triesObjects.Length; i++)
                triesObjects[i].SetActive(false);
        }
    }
}
