/*
 * Animates a stadium athlete sprite. Init applies the athlete's look and runs them over 1.5
 * seconds to a local-space goal, where they sit down. MoveTo walks them at a constant Speed to a
 * world-space point and hands back a Task<int> that is resolved with 0 when the walk ends, so
 * callers can wait on the move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StadiumAthlete : MonoBehaviour
{
    public float Speed;

    public void Init(Athlete athlete, Vector3 goal)
    {
        GetComponent<HairMover>().Init(athlete);
        StartCoroutine(RunRoutine(goal));
    }

    IEnumerator RunRoutine(Vector3 goal)
    {
        // Faces left, with the sprite flipped, when the goal lies to the left.
        GetComponent<SpriteRenderer>().flipX = goal.x < transform.localPosition.x;
        GetComponent<Animator>().SetBool("Move", true);
        
        yield return UIAnimations.Ease(transform.localPosition, goal, EasingFunction.Ease.Linear, 1.5f, 
            (p) => transform.localPosition = p);

        GetComponent<Animator>().SetBool("Move", false);
        GetComponent<Animator>().SetBool("Sit", true);
    }

    public Task<int> MoveTo(Vector2 pos)
    {
        var task = new Task<int>();
        StartCoroutine(MoveRoutine(pos, task));
        return task;
    }

    IEnumerator MoveRoutine(Vector2 pos, Task<int> task)
    {
        // Duration scales with distance, so 30 units at Speed 60 take 0.5 seconds; a zero distance
        // skips the loop and resolves at once.
        var now = transform.position;
        var dist = Vector2.Distance(now, pos);
        var duration = dist / Speed;
        var t = 0f;

        GetComponent<Animator>().SetBool("Move", true);
        GetComponent<SpriteRenderer>().flipX = pos.x < now.x;

        while (t < duration)
        {
            var point = t / duration;
            transform.position = Vector2.Lerp(now, pos, point);
            yield return null;
            t += Time.deltaTime;
        }

        GetComponent<Animator>().SetBool("Move", false);
        task.Resolve(0);
    }
}
