/*
 * Shows the objects of a preset list one at a time, each with a short pop. Start hides every
 * listed object. Each addItemToBucket call activates the next object in list order, scales it up
 * to 1.15 and back to 1 with two steps of duration seconds each, and restarts the particle system.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Prime31.Transitions;

public class ItemSelectionBucket : MonoBehaviour 
{
	public List<GameObject> bucketItems;

    public ParticleSystem particleSystem;

    private int numberOfItemsInBuck;
    [SerializeField]
    private float duration = 0.5f;

	void Start () 
	{
	    foreach (var bucketItem in bucketItems)
	    {
	        bucketItem.SetActive(false);
	    }
	}
	
    public void addItemToBucket()
    {
        // The particles are stopped only from the second item on, so that Play below starts a
        // fresh burst for each new item.
        if (0 != numberOfItemsInBuck && particleSystem != null)
        {
            particleSystem.Stop();
        }

        bucketItems[numberOfItemsInBuck].SetActive(true);
        GoTweenChain tweenChain = new GoTweenChain();
        tweenChain.append(bucketItems[numberOfItemsInBuck].transform.scaleTo(duration, 1.15f));
        tweenChain.append(bucketItems[numberOfItemsInBuck].transform.scaleTo(duration, 1f));
        tweenChain.play();
        if (particleSystem != null)
        {
            particleSystem.Play();
        }
        // Callers must not call addItemToBucket more times than the list has items, because the
        // index would then run past the end of the list.
        numberOfItemsInBuck++;
    }
}
