/*
 * On state entry, sets Blend to 0 or 1 at random, since Unity's integer Random.Range excludes its
 * maximum.
 */
using UnityEngine;

public class RandomBlendBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat("Blend", Random.Range(0, 2));
    }
}
