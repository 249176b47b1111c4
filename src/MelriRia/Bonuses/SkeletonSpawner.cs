using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Puts the skeletons of the skeleton smash bonus in their holes: each skeleton is made from the
    /// prefab as a child of its hole, set to rise to the prefab's position in the hole, handed to
    /// itemGenerated and then started rising and ducking.
    /// </summary>
    public class SkeletonSpawner : MonoBehaviour
    {
        public System.Action<GameObject> itemGenerated;

        public List<HoleController> holes;
        public GameObject skeletonPrefab;
        public float timeToRiseOutOfGround = 1f;

        // One skeleton in each of the given holes; null means every hole.
        public void StartSpawn(List<int> holeIndices)
        {
            for (int i = 0; i < holes.Count; i++)
            {
                if (holeIndices == null || holeIndices.Contains(holes[i].holeIndex))
                {
                    SpawnItem(holes[i].holeIndex, skeletonPrefab.transform.localPosition);
                }
            }
        }

        public void SpawnItem(int holeIndex, Vector3 position)
        {
            HoleController hole = holes.Find(h => h.holeIndex == holeIndex);
            GameObject item = Instantiate(skeletonPrefab);
            item.transform.SetParent(hole.transform, false);
            SkeletonController skeleton = item.GetComponent<SkeletonController>();
            skeleton.SetupSkeleton(position, timeToRiseOutOfGround, holeIndex);
            if (itemGenerated != null)
            {
                itemGenerated(item);
            }
            skeleton.StartCoroutine(skeleton.RiseAndDuck());
        }
    }
}
