/*
 * Spawns scored coins from a prefab at random positions while the vault timer runs.
 * VaultController calls BeginSpawn through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses
{
    public class VaultCoinsAndSackSpwaner : MonoBehaviour
    {
        int[] coinsScores = new int[] { 1, 2, 5, 10, 25 };
        public GameObject leftBound;
        public GameObject rightBound;
        Vector3 spawnPosition;
        public GameObject yBound;
        public GameObject coin;

        public static VaultCoinsAndSackSpwaner instance;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        /// <summary>
        /// Every half second, while VaultController.instance.time is above 0, creates 1 to 3
        /// copies. Each copy gets a random X between the two bounds, a random Y between yBound and
        /// this object, and a weighted score.
        /// </summary>
        private IEnumerator Spawn()
        {
            while (VaultController.instance.time > 0)
            {
                int rand = UnityEngine.Random.Range(1, 4);
                for (int i = 0; i < rand; i++)
                {
                    spawnPosition = new Vector3(UnityEngine.Random.Range(leftBound.transform.position.x, rightBound.transform.position.x), UnityEngine.Random.Range(yBound.transform.position.y, gameObject.transform.position.y), gameObject.transform.position.z);

                    GameObject coinCopy = (GameObject)Instantiate(coin, spawnPosition, Quaternion.identity);

                    VaultCoinController controller = coinCopy.GetComponent<VaultCoinController>();

                    int index = generateBiasedChoice();

                    controller.SetScore(coinsScores[index]);
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        public void BeginSpawn()
        {
            StartCoroutine(Spawn());
        }
        
        /// <summary>
        /// Draws a whole number from 0 to 100 (101 outcomes) and maps it to an index into
        /// coinsScores, so low scores are most common. For example, a draw of 20 gives index 1
        /// (score 2), and only draws 0 to 2 give index 4 (score 25).
        /// </summary>
        private int generateBiasedChoice()
        {
            int index = UnityEngine.Random.Range(0, 101);

            if (index > 40) //60
            {
                return 0;
            }

            if (index > 13) //27
            {
                return 1;
            }

            if (index > 6) //7
            {
                return 2;
            }

            if (index > 2) //4
            {
                return 3;
            }

            return 4; 
        }
    }
}
