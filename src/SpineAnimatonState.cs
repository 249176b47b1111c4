/*
 * On entering an animator state, sets the named Spine animation on track 0 of the animator's
 * SkeletonAnimation, and spawns a particle prefab if one is set.
 */
using UnityEngine;
using Spine.Unity;

public class SpineAnimatonState : StateMachineBehaviour
{
    public string name;
    public bool loop;
    public ParticleSystem particlePrefab;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<SkeletonAnimation>().state.SetAnimation(0, name, loop);
        if (particlePrefab != null)
        {
            // Spawned with no parent, at the prefab's own position.
            Instantiate(particlePrefab);
        }
    }
}
