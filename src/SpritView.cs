/*
 * An entity view for a spirit that moves to its spawn point, faces its target and plays a sound
 * and an attack animation on each action, and plays death animations on death. When a Range
 * renderer is set, the range shape's "_Size" grows from 0 on Init and shrinks on death, both over
 * 0.6 s with an ease-out curve. The Action animator receives the same attack and death cues as
 * this object's own animator.
 */
using System;
using System.Collections;
using Coffee.UIExtensions;
using UnityEngine;

public class SpritView : EntityView
{
    public Config Config;
    public Animator Action;
    public SpriteRenderer Range;

    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view, e);

        view.Subscribe<SpawnEvent>(e.Name, OnSpawn);
        view.Subscribe<ActionEvent>(e.Name, OnAction);
        view.Subscribe<DeathEvent>(e.Name, OnDeath);

        if (Range)
        {
            // The spawn data must be a SpritSpawnData whenever Range is set.
            StartCoroutine(FadeInRange((e as SpritSpawnData).Range));
        }
    }

    IEnumerator FadeInRange(int range)
    {
        yield return UIAnimations.Ease(0, range, EasingFunction.Ease.EaseOutExpo, 0.6f, r => { Range.material.SetFloat("_Size", r); });
    }

    IEnumerator FadeOutRange()
    {
        // Starting from the current size lets a death during the fade-in shrink smoothly from
        // where it is.
        var first = Range.material.GetFloat("_Size");

        yield return UIAnimations.Ease(first, 0, EasingFunction.Ease.EaseOutExpo, 0.6f, r => { Range.material.SetFloat("_Size", r); });
    }

    private void OnSpawn(SpawnEvent e)
    {
        transform.localPosition = new Vector3(e.Position.x, e.Position.y);
    }

    private void OnAction(ActionEvent e)
    {
        var clip = Config.GetClip(e.Sound);
        // An action with no matching clip stays silent but still animates.
        if (clip != null)
        {
            var coroutine = clip.Play(GetComponent<AudioSource>());
            StartCoroutine(coroutine);
        }
        // A target at exactly the same x leaves the facing unchanged.
        if (e.Target.x > transform.localPosition.x) 
        {
			GetComponent<SpriteRenderer>().flipX = false;
        }
        if (e.Target.x < transform.localPosition.x)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }

        GetComponent<Animator>().SetTrigger("Attack");
        Action.SetTrigger("Attack");
    }

    private void OnDeath(DeathEvent e)
    {
        GetComponent<Animator>().SetTrigger("Death");
        Action.SetTrigger("Dead");

        if (Range)
        {
            StartCoroutine(FadeOutRange());
        }
    }
}
