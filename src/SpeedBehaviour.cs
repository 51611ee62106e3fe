/*
 * Scales the attached state to fill the parent ChampionView's ActionPlayingTime. On entry, the
 * Animator, the view's EffectRunner and each SubAnimator get speed = clip length / time, so a
 * 2-second clip with time 0.5 plays at 4x. On exit all return to speed 1. Without a ChampionView
 * in the parents, entry changes nothing and exit resets only the Animator.
 */
using UnityEngine;

public class SpeedBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var view = animator.GetComponentInParent<ChampionView>();
        if (!view) return;

        var time = view.ActionPlayingTime;

        animator.speed = stateInfo.length / time;
        view.EffectRunner.speed = stateInfo.length / time;
        foreach (var it in view.SubAnimators) {
            it.speed = stateInfo.length / time;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 1;
        var view = animator.GetComponentInParent<ChampionView>();
        if (!view) return;

        view.EffectRunner.speed = 1;
        foreach (var it in view.SubAnimators) {
            it.speed = 1;
        }
    }
}
