/*
 * Destroys the animator's whole GameObject when the state it is attached to exits.
 */
using UnityEngine;

public class DestroyBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Object.Destroy(animator.gameObject);
    }
}
