// Stand-in for UnityEngine.StateMachineBehaviour (Unity engine), written from the calls in src/.
// Script hooks on animator states; with no animation playing, nothing calls them.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
