// Stand-in for the Unity engine's StateMachineBehaviour: a script attached to an Animator state, told when the state is entered.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
