/*
 * On entering the attached state, resets the Animator's XDir float parameter to 0; leaving the
 * state does nothing.
 */
using UnityEngine;

public class EndActionBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat("XDir", 0);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
