/*
 * Deactivates, rather than destroys, the animator's GameObject when the attached state exits.
 */
using UnityEngine;

public class DisableBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
